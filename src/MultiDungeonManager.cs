using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{
    #region MonsterData
    private void onMonsterSendData(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsobject, ResultCode rCode)
    {
        if (!IsDungeonPlaying)
            return;

        Sfs2X.Util.ByteArray bytearray = sfsobject.GetByteArray("1");
        byte protocolID = bytearray.ReadByte();
#if !MAKECSV
        Constants.Log("[멀티 던전] protocolID : " + protocolID);
#endif
        if (protocolID == 1)
        {
#if !MAKECSV            
            Multi.Object.SpawnMonsterWaveData waveData = new Multi.Object.SpawnMonsterWaveData();
            waveData.protocol = protocolID;
            waveData.count = (byte)bytearray.ReadByte();
            waveData.spawnMonsterDatas = new Multi.Object.SpawnMonsterData[waveData.count];
            for (int i = 0; i < waveData.count; i++)
            {
                waveData.spawnMonsterDatas[i] = new Multi.Object.SpawnMonsterData();
                waveData.spawnMonsterDatas[i].aggroCID = (int)bytearray.ReadInt();
                waveData.spawnMonsterDatas[i].size = (byte)bytearray.ReadByte();
                waveData.spawnMonsterDatas[i].monsterIndexs = new short[waveData.spawnMonsterDatas[i].size];
                for (int j = 0; j < waveData.spawnMonsterDatas[i].size; j++)
                {
                    waveData.spawnMonsterDatas[i].monsterIndexs[j] = (short)bytearray.ReadShort();
                }
            }

            spawnMonsterWaveDatas.Add(waveData);

            if (OnSpawnMonster != null)
                OnSpawnMonster(waveData);
#endif
        }
        else if (protocolID == (byte)PROTOCOL_ID.PROTOCOL_ID_MONSTER_CREATE_DATA)
        {
            int monsterCount = (int)bytearray.ReadByte();
#if !MAKECSV
            Constants.Log("onMonsterSendData.count:", monsterCount);
#endif
            var zoneInfo = missionDataInfo.GetCurrentZoneInfoData();
            for (int i = 0; i < monsterCount; i++)
            {
                int aggroCID = (int)bytearray.ReadInt();                //어그로대상 CID
                short monsterTotalIndex = (short)bytearray.ReadShort(); //서버에서 내리는 Index
                short spawnEnemyIndex = (short)bytearray.ReadShort();   //스폰아이디
                byte enemyIndex = (byte)bytearray.ReadByte();           //각 존별로 가지는 몬스따 인덱스
                int MonsterTypeData = (int)bytearray.ReadInt();
                short monsterType = (short)(MonsterTypeData / 1000);
                short monsterLevel = (short)(MonsterTypeData % 1000);
                short monsterAIIndex = (short)bytearray.ReadShort();
#if !MAKECSV
                Constants.Log("monsterTotalIndex:" + monsterTotalIndex);
                Constants.Log("SpawnEnemyPrefabs.ChildCount:" + StageEnemySpawnManager.Instance.SpawnEnemyPrefabs.childCount);
                Constants.Log("monsterIndex:" + spawnEnemyIndex);
                Constants.Log("monsterLocal:" + enemyIndex);
                Constants.Log("EnemyPosition.transform:" + StageEnemySpawnManager.Instance.GetEnemyPosition(enemyIndex));
#endif
                GameObject mMonsterObj = Instantiate(StageEnemySpawnManager.Instance.SpawnEnemyPrefabs.GetChild(spawnEnemyIndex - 1).GetChild(0).gameObject, StageEnemySpawnManager.Instance.GetEnemyPosition(enemyIndex).position, Quaternion.identity) as GameObject;
                GameObject NewObj = mMonsterObj.transform.GetChild(0).gameObject;
                EnemyManager.Instance.AddEnemy(NewObj, true);
                AI mAI = NewObj.GetComponent<AI>();
                CharacterController characterController = NewObj.GetComponent<CharacterController>();
                EnemyObjectData objectData = EnemyManager.Instance.GetEnemy(NewObj);
#if !MAKECSV
                Constants.Log("CharacterControl : " + characterController);
                Constants.Log("EnemyObjectData : " + objectData);
#endif
                AddMonsterAIList(aggroCID, monsterTotalIndex, objectData.m_Transform);
                AddMonsterTransform(monsterTotalIndex, objectData.m_Transform);

                if (monsterAIIndex != 0)
                {
                    if (monsterType > -1)
                    {
                        Constants.StatusEnum.E_Monster monsterTypeEnum = monsterType.ToEnum<Constants.StatusEnum.E_Monster>();
                        objectData.SetMonsterType(monsterTypeEnum);
                    }

                    Script.Data.Stage.MonsterAIData LUAData = Script.Data.Manager.StageDataManager.Instance.GetManageAIData(monsterAIIndex);
                    objectData.SetMonsterAIData(LUAData);

                    if (monsterLevel > 0)
                    {
                        objectData.SetLevel(monsterLevel);
                    }
                }

                objectData.StartInit();
                mAI.Area1Distance = 20;
                mAI.Cognizance = 21;
                Transform aggroTransform = GetPlayerAndMultiTransform(aggroCID);
                if (aggroTransform == null)
                {
                    aggroTransform = CharacterManager.Instance.PlayerTransform;
                }

                if (aggroTransform != null)
                {
                    mAI.FirstTarget = aggroTransform;
                }
            }
        }
        else if (protocolID == (byte)PROTOCOL_ID.RAID_BOSS_PATTERN_COUNT_TILE)
        {
            int patternID = bytearray.ReadInt();

#if !MAKECSV
            Constants.Log("[레이드] 패턴 ID: " + patternID);
#endif

            Script.Data.DNData.RaidBossPatternData patternData = Script.Data.Manager.StageDataManager.Instance.GetRaidBossPatternData(patternID);

            int raidResultType = bytearray.ReadInt();

            short patternType = bytearray.ReadShort();
            
#if !MAKECSV
            Constants.Log("[레이드] 타일 타입: " + patternType + " (" + (patternType == 1 ? "랜덤" : (patternType == 2 ? "선택" : "선택 + 랜덤")) + ")");
#endif

            if ((patternType == 1) || (patternType == 2) || (patternType == 3))
            {
                // 선택 패턴
                List<short> selectTileNumberList = selectTile(bytearray, patternData);

                if (selectTileNumberList.Count > 0)
                {
#if !MAKECSV
                    Constants.Log("[레이드] 선택공격 이펙트 발동");
#endif

                    // 선택 공격을 우선적으로 발동한다
                    RaidManager.Instance.SetPreEffect(patternData, 0, selectTileNumberList, true);
                }

                // 랜덤 패턴
                int raidPatternDamage = bytearray.ReadInt();

                byte randomTileCount = bytearray.ReadByte();

                if (randomTileCount > 0)
                {
#if !MAKECSV
                    Constants.Log("[레이드] 랜덤공격 이펙트 발동");
#endif

                    List<List<short>> randomTileNumberListList = new List<List<short>>();

                    for (int i = 0; i < randomTileCount; i++)
                    {
                        short randomTileNumberCount = bytearray.ReadShort();

                        // 각 인덱스는 객체 재사용을 위한 것이다
                        randomTileNumberListList.Add(new List<short>());

                        for (int j = 0; j < randomTileNumberCount; j++)
                        {
                            randomTileNumberListList[i].Add(bytearray.ReadShort());
                        }
                    }

                    // 선택 공격이 전혀 없는 경우 최초 1회만 0 배열 생성한 후 건너뛴다
                    RaidManager.Instance.SetRandomPreEffect(patternData, raidPatternDamage, randomTileNumberListList, (selectTileNumberList.Count == 0));                    
                }
            }
            else if (patternType == 0)
            {
                // 레이드 보스가 회복을 한다면 attackType 데이터를 읽는다
                // 주의: 인덱스 번호 0번은 BasicAttack 0, 1번은 P1_스킬명, 2번은 P2_스킬명 을 의미한다
                // 따라서 BasicAttack을 나타낼 경우 255 값을 사용한다
                attackType = bytearray.ReadByte();
            }
        }
        else if (protocolID == (byte)PROTOCOL_ID.RAID_BOSS_DAMAGE_REAPPER)
        {
            int raidAttackCount = bytearray.ReadInt();
#if !MAKECSV
            Constants.Log("[레이드] 패턴 ID: " + raidAttackCount);
#endif

            Script.Data.DNData.RaidBossPatternData raidPatternData = Script.Data.Manager.StageDataManager.Instance.GetRaidBossPatternData(raidAttackCount);

            byte attackPersonCount = bytearray.ReadByte();
            Constants.Log("[레이드] 보스 타격, 타격 인원수: " + attackPersonCount);

            if (attackPersonCount > 0)
            {
                for (int i = 0; i < attackPersonCount; i++)
                {
                    int raidAttackCID = bytearray.ReadInt();
                    int raidAttackDamageReapper = bytearray.ReadInt();
                    Multi.Object.eDamageCondition raidAttackConditionBit = (Multi.Object.eDamageCondition)bytearray.ReadShort();
#if !MAKECSV
                    Constants.Log("[레이드] 보스 타격, 타격 cid: " + raidAttackCID + ", 타격 대미지: " + raidAttackDamageReapper + ", 상태이상: " + raidAttackConditionBit);
#endif

                    Transform multiTransform = GetPlayerAndMultiTransform(raidAttackCID);
                    if (multiTransform != null)
                    {
#if !MAKECSV
                        Constants.Log("[레이드] 보스 타격, 플레이어 피격");
#endif
                        processPlayerDamage(multiTransform, null, new List<int>() { raidAttackDamageReapper }, new Multi.Object.AttackInfo(0.2f, 2.3f, 25, 3, 0, 0, 1), raidAttackConditionBit, raidAttackCID, 0);
                    }
                    else
                    {
                        Constants.LogError("[레이드] 보스 타격, 플레이어 피격: 해당하는 플레이어가 없음 (cid: " + raidAttackCID + ")");
                    }
                }
            }
        }
        else if (protocolID == (byte)PROTOCOL_ID.RAID_BOSS_CORE_TIMEOUT_DAMAGE_REAPPER)
        {
            short coreMonsterIndex = bytearray.ReadShort();

#if !MAKECSV
            Constants.Log("[레이드] 코어 타임아웃 폭발, 코어 인덱스: " + coreMonsterIndex);
#endif

            Transform coreTransform = null;

            coreTransform = GetMonsterTransformByIndex(coreMonsterIndex);
            if (coreTransform != null)
            {
                coreTransform.GetComponent<RaidCoreAnimation>().Hide();
                RemoveMonsterByIndex(coreMonsterIndex);
            }

            byte attackPersonCount = bytearray.ReadByte();

            // 코어 폭발 이펙트 실행
            RaidManager.Instance.CoreBoom();
            
#if !MAKECSV
            Constants.Log("[레이드] 코어 타임아웃 폭발로 인한 플레이어 타격, 타격 인원수: " + attackPersonCount);
#endif

            if (attackPersonCount > 0)
            {
                for (int i = 0; i < attackPersonCount; i++)
                {
                    int coreAttackCID = bytearray.ReadInt();
                    int coreAttackDamage = bytearray.ReadInt();
                    Multi.Object.eDamageCondition coreAttackConditionBit = (Multi.Object.eDamageCondition)bytearray.ReadShort();
#if !MAKECSV
                    Constants.Log("[레이드] 코어 타임아웃 폭발로 인한 플레이어 타격, 타격 cid: " + coreAttackCID + ", 타격 대미지: " + coreAttackDamage + ", 상태이상: " + coreAttackConditionBit);
#endif

                    Transform multiTransform = GetPlayerAndMultiTransform(coreAttackCID);
                    if (multiTransform != null)
                    {
#if !MAKECSV
                        Constants.Log("[레이드] 코어 타임아웃 폭발로 인한 플레이어 타격, 플레이어 피격");
#endif
                        processPlayerDamage(multiTransform, null, new List<int>() { coreAttackDamage }, new Multi.Object.AttackInfo(0.2f, 2.3f, 25, 3, 0, 0, 1), coreAttackConditionBit, coreAttackCID, 0);
                    }
                    else
                    {
                        Constants.Log("[레이드] 코어 타임아웃 폭발로 인한 플레이어 타격, 플레이어 피격: 해당하는 플레이어가 없음 (cid: " + coreAttackCID + ")");
                    }
                }
            }
        }
        else if (protocolID == (byte)PROTOCOL_ID.RAID_CORE_SELECT_TILE)
        {
            int patternResultNumber = bytearray.ReadInt();

            int raidPatternID = bytearray.ReadInt();

#if !MAKECSV
            Constants.Log("[레이드] 패턴 ID: " + raidPatternID);
#endif

            Script.Data.DNData.RaidBossPatternData patternData = Script.Data.Manager.StageDataManager.Instance.GetRaidBossPatternData(raidPatternID);

            short selectTileNumber = bytearray.ReadShort();
            
            // 자동 타일 선택이므로 개수를 의미하는 byteArray는 사용하지 않겠다

            byte buffType = bytearray.ReadByte();

            // 코어가 선택한 타일 적용
            RaidManager.Instance.SetCoreEffect(patternData, selectTileNumber, patternResultNumber, buffType);

#if !MAKECSV
            Constants.Log("[레이드] 코어 발동, 선택된 타일 번호: " + selectTileNumber + ", 코어 인덱스: " + patternResultNumber + ", 코어 버프 타입: " + buffType);
#endif
        }
        else if (protocolID == (byte)PROTOCOL_ID.BOSS_HEAL_PLUS_HP)
        {
            int iPlusHP = bytearray.ReadInt();

            int iCurHP = bytearray.ReadInt();
#if !MAKECSV
            Constants.Log("[레이드] 보스 회복, iPlusHP: " + iPlusHP + ", iCurHP: " + iCurHP + ", attackType: " + attackType);
#endif

            RaidManager.Instance.BossHeal(iPlusHP, iCurHP, attackType);
        }
        else if (protocolID == (byte)PROTOCOL_ID.RAID_CORE_BUFF_BOSS_HEAL_PLUS_HP)
        {
            int iPlusHP = bytearray.ReadInt();

            int iCurHP = bytearray.ReadInt();
#if !MAKECSV
            Constants.Log("[레이드] 코어 버프 보스 회복, iPlusHP: " + iPlusHP + ", iCurHP: " + iCurHP + "attackType: " + attackType);
#endif

            RaidManager.Instance.BossHeal(iPlusHP, iCurHP, attackType);
        }
    }

    private List<short> selectTile(Sfs2X.Util.ByteArray byteArray, Script.Data.DNData.RaidBossPatternData patternData)
    {
        short selectCount = byteArray.ReadShort();
        List<short> numberList = new List<short>(selectCount);
#if !MAKECSV
        Constants.Log("[레이드] 선택 타일 갯수: " + selectCount);
#endif

        for (int i = 0; i < selectCount; ++i)
        {
            numberList.Add(byteArray.ReadShort()); // 몇 번 타일인지
        }

        return numberList;
    }

    /// <summary>
    /// 레이드 보스가 플레이어에 의한 코어 데미지를 받았을 시
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="sfsObject"></param>
    /// <param name="rCode"></param>
    private void onRaidCoreBossDamage(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            int iDamage = sfsObject.GetInt("1");
            int iCurHP = sfsObject.GetInt("2");
            int iMaxHP = sfsObject.GetInt("3");

            RaidManager.Instance.BossCoreDamage(iCurHP, iMaxHP);
        }
    }

    private void onRaidDungeonEnd(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.CompletedFirstRaid);
            SendOutDungeonDaily();

            CameraEffect.PlayRaidClearEvent();

            // 레이드 종료 시 버프가 걸려 있는 것이 있다면 모두 제거 처리한다
            RaidManager.Instance.RemoveCoreBuffAll();
        }
    }

    private void resetSpawnMonsterWaveData()
    {
        if (spawnMonsterWaveDatas == null || spawnMonsterWaveDatas.Count == 0)
            return;

        for (int i = 0; i < spawnMonsterWaveDatas.Count; ++i)
        {
            for (int j = 0; j < spawnMonsterWaveDatas[i].count; ++j)
            {
                spawnMonsterWaveDatas[i].spawnMonsterDatas[j] = null;
            }
            spawnMonsterWaveDatas[i] = null;
        }
        spawnMonsterWaveDatas.Clear();
    }
#endregion

    #region PvPTagMatch

    #region ByteData_Get

    public void SendConsumeCashItemPvP(bool isItemAttack, bool isItemDefence, bool isItemHP)
    {
#if !MAKECSV
        Constants.Log("SendConsumeCashItemPvP!!!!");
#endif
        Sfs2X.Entities.Data.SFSObject sendObject = Sfs2X.Entities.Data.SFSObject.NewInstance();

        sendObject.PutInt("1", isItemAttack ? 1 : 0);
        sendObject.PutInt("2", isItemDefence ? 1 : 0);
        sendObject.PutInt("3", isItemHP ? 1 : 0);

        Protocol.REQUEST_CONSUME_CASHITEM_PVP.Send(sendObject);
    }
    private void onRequestConsumeCashItemPvP(bool _success, Sfs2X.Entities.Data.SFSObject _data, ResultCode _code)
    {
        if (_success)
        {
            DGState = DungeonState.DungeonSceanLoadReadyEnd;
            
            SaveDataManager.Instance.SaveData.Dia = _data.GetInt("1");
        }
        else
        {
            Script.UI.MessageBox.MessageBoxUIManager.ShowOK(_code.Message);
        }

        if (OnTagMatchReadyFinished != null)
        {
            OnTagMatchReadyFinished(_success);
        }
    }

    private void onResultDungeonLoadPvP(bool _success, Sfs2X.Entities.Data.SFSObject _data, ResultCode _code)
    {
        if (_data.ContainsKey("1"))
        {
            Sfs2X.Entities.Data.ISFSArray playerInfo = _data.GetSFSArray("1");

            foreach(Sfs2X.Entities.Data.SFSObject item in playerInfo)
            {
                int roomIndex = item.GetInt("1");
                int cid = item.GetInt("2");
                int hp = item.GetInt("3");

                Multi.Object.MultiCharacter mc = GetMultiCharacterData(cid);
                if (mc == null)
                {
                    Constants.LogError("ERROR!!! onResultDungeonLoadPvP");
                    continue;
                }

                mc.HP = hp;
            }
            CreateMultiPlayerGoAllPvPTagMatch();

            SetMultiCharacterDontDestroyOnLoad();
            DGState = DungeonState.DungeonSceanLoadStart;
        }
    }

    /// <summary>
    /// 태그매치 전용
    /// </summary>
    public void SendChoiseRandItemPvPTagMatch()
    {
        Protocol.REQUEST_CHOICE_RANDOMITEM.Send();
    }
    private void onChoiseRandItemPvPTagMatch(bool _success, Sfs2X.Entities.Data.SFSObject _data, ResultCode _code)
    {
        if (_success)
        {
            int nCID = _data.GetInt("1");
            int nItemIndex = _data.GetInt("2");
            int nItemCount = _data.GetInt("3");
            short nKillCnt = _data.GetShort("4");
            short nNextItemCnt = _data.GetShort("5");
        }
        else
        {
            Script.UI.MessageBox.MessageBoxUIManager.ShowOK(_code.Message);
        }
    }
    
    public void SendDungeonRoomEndPvPTagMatch()
    {
        Protocol.REQUEST_DUNGEONROOM_END_PVP.Send();
    }

    private void onSendDungeonRoomEndPvPTagMatch(bool _success, Sfs2X.Entities.Data.SFSObject _data, ResultCode _code)
    {
        if (OnTagMatchOutRoom != null)
            OnTagMatchOutRoom(_code, _data);

        StartCoroutine(DungeonPvPTagMatchEnd(_data, _code));
    }

    private IEnumerator DungeonPvPTagMatchEnd(Sfs2X.Entities.Data.SFSObject _data, ResultCode _code)
    {
        List<Multi.Object.PvPTagCharInfo> activeInfos = GetPvPTagCharInfoActives();
        PlayerHealth health = null;

        bool loopBreak = false;
        int timeCount = 0;
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if (activeInfos.Count < 2)
            {
                break;
            }

            if (_code == ResultCode.RESULT_PVP_DRAW)
            {
                break;
            }

            if (timeCount++ > RESULT_LIMIT_TIME)
            {
                break;
            }

            if (IsDungeonPlay_GiveUp)
            {
                break;
            }

            foreach (Multi.Object.PvPTagCharInfo item in activeInfos)
            {
                if (PlayerPvPTagCharInfo != null && item.CharIndex == PlayerPvPTagCharInfo.CharIndex)
                {
                    health = CharacterManager.Instance.m_PlayerHealth;
                }
                else
                {
                    Multi.Object.MultiCharacter multiChar = GetMultiCharacterData(item.CharIndex);
                    if (multiChar == null)
                    {
                        loopBreak = true;
                        break;
                    }
                    health = multiChar.mMultiHealth;
                }

                if ((health == null) || (health.IsDie))
                {
                    loopBreak = true;
                    break;
                }
            }

            if (loopBreak)
            {
                break;
            }
        }

        yield return new WaitForSeconds(1.2f);

        if (DGState != DungeonState.None)
        {
            DGState = DungeonState.DungeonPlayingEnd;
        }

        if (DGType == DungeonType.PvP)
        {
            if (ActivePlayerPvPTagCharInfo.CharIndex != PlayerPvPTagCharInfo.CharIndex)
            {
                Transform activedMultiTrans = getTransfromPlayerCID(ActivePlayerPvPTagCharInfo.CharIndex);
                Transform activeMultiTrans = getTransfromPlayerCID(PlayerPvPTagCharInfo.CharIndex);

                Transform tempTrans = activedMultiTrans;
                activeMultiTrans.parent = tempTrans;
                activeMultiTrans.localPosition = new Vector3(0, 0.02f, 0);
                activeMultiTrans.localRotation = Quaternion.identity;
                activeMultiTrans.parent = tempTrans.parent;

                activedMultiTrans.position = new Vector3(-5000, -5000, -5000);
                activedMultiTrans.localRotation = Quaternion.identity;

                mPlayerFllowCamera.Target = CharacterManager.Instance.PlayerTransform;
            }
        }
        
        if (OnTagMatchOutRoomDelay != null)
            OnTagMatchOutRoomDelay(_code, _data);
    }

    #endregion

    #region CharacterMove & Ready
    public bool SendDungeonMoveData(List<PlayerMulti.DMultiMoveData> moves, Transform trans)
    {
        if (!IsDungeonPlaying || moves.Count == 0)
            return false;

        bool isMoveStop = false;

        int[] movePosition = new int[moves.Count * 3];
        int pIndex = 0;
        for (int i = 0; i < moves.Count; ++i)
        {
            pIndex = i * 3;
            movePosition[pIndex] = moves[i].movePosition[0];
            movePosition[pIndex + 1] = moves[i].movePosition[1];
            movePosition[pIndex + 2] = moves[i].movePosition[2];

            if (moves[i].IsMoveStop)
                isMoveStop = true;
        }

        int cid = -1;
        if (trans == CharacterManager.Instance.PlayerTransform)
        {
            if (DGType == DungeonType.PvP)
                cid = PlayerPvPTagCharInfo.CharIndex;
            else  // playMulti 저장
                cid = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        }
        else
        {
            cid = getCIDPlayerTransform(trans);
        }

        if (isMoveStop)
            moveCounter = 0;

        Sfs2X.Entities.Data.SFSObject sendObject = Sfs2X.Entities.Data.SFSObject.NewInstance();

        sendObject.PutInt("1", cid);
        sendObject.PutIntArray("2", movePosition);
        sendObject.PutByte("3", moveCounter);
        
        moveCounter++;
        if (moveCounter > 100)
            moveCounter = 1;

        Protocol.REQUEST_DUNGEONROOM_MOVE_USER.Send(sendObject);
        return true;
    }
    private void onDungeonRoomMoveUser(bool _success, Sfs2X.Entities.Data.SFSObject _data, ResultCode _code)
    {
        int cid = _data.GetInt("1");

        Multi.Object.MultiCharacter multiCharacter = GetMultiCharacterData(cid);

        if (multiCharacter == null)
            return;

        if (multiCharacter.mMulti == null)
            return;

        byte recMoveCounter = _data.GetByte("3");

        // 패킷이 갈수록 짧고, (잘못된 패킷)
        // 패킷 Counter Sync가 5개 이상 차이나면, 패킷 무시
        if (((recMoveCounter <= multiCharacter.recMovePacketCounter) && (recMoveCounter > 1))
            || ((Mathf.Abs(multiCharacter.recMovePacketCounter - recMoveCounter) > 5) && (recMoveCounter > 1)))
            return;
            
        multiCharacter.recMovePacketCounter = recMoveCounter;

        int[] movePostion = _data.GetIntArray("2");
        bool isStopPosition = (multiCharacter.recMovePacketCounter == 0) ? true : false;

        if (movePostion != null)
        {
            List<PlayerMulti.DMultiMoveData> moves = new List<PlayerMulti.DMultiMoveData>();

            for (int i = 0; i < movePostion.Length; i += 3)
            {
                moves.Add(new PlayerMulti.DMultiMoveData(new float[] { movePostion[i] / 1000f, movePostion[i + 1] / 1000f, movePostion[i + 2] / 1000f }, (((i + 2) == (movePostion.Length - 1)) ? isStopPosition : false)));
            }

            multiCharacter.mMulti.SetMultiMoves(moves);
        }
    }

    private IEnumerator checkCharacterMoveCorrection()
    {
        yield return null;
    }
    #endregion

    #region ChainCombo & Skill
    public int GetAttackIDChainCombo(Script.GameSystem.Job.BaseJob.E_Job mClass, int comboIndex, int comboNumber)
    {
        int attackID = (int)mClass * 1000; // class
        attackID += (short)comboNumber * 10; // combo
        attackID += (byte)comboIndex; // index

        return attackID;
    }

    public void SendChainComboAttack(float dirY, byte attackKey, int comboIndex, int comboNumber, Script.GameSystem.Job.BaseJob.E_Job eClass)
    {
        if (!IsDungeonPlaying)
            return;

        int attackID = GetAttackIDChainCombo(eClass, comboIndex, comboNumber);
        SendChainComboAttack(attackID, dirY, attackKey);
    }

    public void SendChainComboAttack(int attackID, float dirY = 0, byte attackKey = 0, Transform damageTransform = null)
    {
        if (!IsDungeonPlaying)
            return;

        Transform trans = playerTransfrom;
        if (DGType == DungeonType.PvP)
        {
            trans = getTransfromPlayerCID(ActivePlayerPvPTagCharInfo.CharIndex);
        }

        if (DGType == DungeonType.Mission)
        {
            if (missionDataInfo.IsComplete)
            {
                ResultBox _resultBox = GameObject.FindObjectOfType<ResultBox>();
                if (_resultBox != null)
                {
                    _resultBox.Damage(null, null, 0, 0);
                }
            }
        }

        short[] _Ids = null;
        if (attackID > 0)
        {
            Multi.Object.AttackInfo attackInfo = Script.Data.Manager.CharAttackInfoDataManager.Instance.GetCharAttackInfoData(attackID, 1);
            _Ids = calcDungeonMonstersDamage(trans, attackInfo);
        }
        else
        {
            if (DGType == DungeonType.PvP)
            {
                short MultiCID = (short)GetPlayerAndMultiCID(damageTransform);
                SendPvPBallAttackDamageDirect(ActivePlayerPvPTagCharInfo.CharIndex, attackID, MultiCID);
                return;
            }
            else if (DGType == DungeonType.Raid)
            {
                short _monsterIndex = GetMonsterIndexByTransform(damageTransform);
                if (_monsterIndex == -1)
                    return;

                SendDungeonBallAttackDamageDirect(attackID, _monsterIndex);
                return;
            }
            else
            {
                short _monsterIndex = GetMonsterIndexByTransform(damageTransform);
                if (_monsterIndex == -1)
                    return;

                AddPlayerBallAttack(attackID, _monsterIndex);
            }
            return;
        }

        Sfs2X.Util.ByteArray bytearray = new Sfs2X.Util.ByteArray();

        int cid = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        if (DGType == DungeonType.PvP)
            cid = ActivePlayerPvPTagCharInfo.CharIndex;

        writeDungeonRoomAttack(bytearray, cid, attackID, attackKey, dirY, trans.localPosition.x, trans.localPosition.z, trans.localPosition.y);

        writeDungeonRoomDamage(bytearray, _Ids);

        Sfs2X.Entities.Data.SFSObject sendObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
        if (DGType == DungeonType.PvP)
            sendObject.PutByteArray("3", bytearray);
        else
            sendObject.PutByteArray("1", bytearray);

        Protocol.REQUEST_DUNGEONROOM_ATTACK.Send(sendObject);
    }

    public void SendSkillAttack(int skillNum, int skillLevel, float dirY = 0, byte attackKey = 0, Transform damageTransform = null)
    {
        if (!IsDungeonPlaying)
            return;

        Transform trans = playerTransfrom;
        if (DGType == DungeonType.PvP)
        {
            trans = getTransfromPlayerCID(ActivePlayerPvPTagCharInfo.CharIndex);
        }

        int attackID = skillNum;

        short[] _Ids = null;

        if (attackID > 0)
        {
            Multi.Object.AttackInfo attackInfo = Script.Data.Manager.CharAttackInfoDataManager.Instance.GetCharAttackInfoData(attackID, skillLevel);
            _Ids = calcDungeonMonstersDamage(trans, attackInfo);
        }
        else
        {
            if (DGType == DungeonType.PvP)
            {
                short MultiCID = (short)GetPlayerAndMultiCID(damageTransform);
                SendPvPBallAttackDamageDirect(ActivePlayerPvPTagCharInfo.CharIndex, skillNum, MultiCID);
                return;
            }
            else if (DGType == DungeonType.Raid)
            {
                short _monsterIndex = GetMonsterIndexByTransform(damageTransform);
                if (_monsterIndex == -1)
                    return;

                SendDungeonBallAttackDamageDirect(skillNum, _monsterIndex);
                return;
            }
            else
            {
                short _monsterIndex = GetMonsterIndexByTransform(damageTransform);
                if (_monsterIndex == -1)
                    return;

                AddPlayerBallAttack(skillNum, _monsterIndex);
            }
            return;
        }

        Sfs2X.Util.ByteArray bytearray = new Sfs2X.Util.ByteArray();

        int cid = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        if (DGType == DungeonType.PvP)
            cid = ActivePlayerPvPTagCharInfo.CharIndex;

        writeDungeonRoomAttack(bytearray, cid, skillNum, attackKey, dirY, trans.localPosition.x, trans.localPosition.z, trans.localPosition.y);

        writeDungeonRoomDamage(bytearray, _Ids);

        Sfs2X.Entities.Data.SFSObject sendObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
        if (DGType == DungeonType.PvP)
            sendObject.PutByteArray("3", bytearray);
        else
            sendObject.PutByteArray("1", bytearray);

        Protocol.REQUEST_DUNGEONROOM_ATTACK.Send(sendObject);
    }

    private void SendPvPBallAttackDamageDirect(int attackCid, int attackID, short damageIndex)
    {
        if (!IsDungeonPlaying)
            return;

        Sfs2X.Util.ByteArray bytearray = new Sfs2X.Util.ByteArray();

        writeDungeonRoomAttack(bytearray, attackCid, attackID, 0, 0f, 0f, 0f, 0f);

        writeDungeonRoomDamage(bytearray, new short[] { (short)damageIndex });

        Sfs2X.Entities.Data.SFSObject sendObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
        if (DGType == DungeonType.PvP)
            sendObject.PutByteArray("3", bytearray);
        else
            sendObject.PutByteArray("1", bytearray);

        Protocol.REQUEST_DUNGEONROOM_ATTACK.Send(sendObject);
    }

    private void SendDungeonBallAttackDamageDirect(int attackID, short damageIndex)
    {
        if (!IsDungeonPlaying)
            return;

        int cid = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        Transform trans = playerTransfrom;
        if (DGType == DungeonType.PvP)
        {
            cid = ActivePlayerPvPTagCharInfo.CharIndex;
            trans = getTransfromPlayerCID(ActivePlayerPvPTagCharInfo.CharIndex);
        }

        Sfs2X.Util.ByteArray bytearray = new Sfs2X.Util.ByteArray();

        writeDungeonRoomAttack(bytearray, cid, attackID, 0, 0f, trans.localPosition.x, trans.localPosition.z, trans.localPosition.y);

        writeDungeonRoomDamage(bytearray, new short[] { damageIndex });

        Sfs2X.Entities.Data.SFSObject sendObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
        sendObject.PutByteArray("1", bytearray);

        Protocol.REQUEST_DUNGEONROOM_ATTACK.Send(sendObject);
    }
    #endregion
    #endregion
}
