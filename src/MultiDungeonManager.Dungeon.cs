/*
 * Sends and receives the network traffic for combat in a multiplayer dungeon, a raid, a mission
 * dungeon or PvP. Local chain-combo hits are collected per attack ID in ballAttackMonsterDamageDic
 * and flushed by a 0.7 second coroutine. Monster hits on players are queued in playerDamageDics
 * and flushed by a 0.4 second coroutine. Incoming chain-combo, skill, damage-over-time and trap
 * packets are decoded from ByteArrays in a fixed field order, and each hit is sent to a monster, a
 * raid monster or a PvP character. calcPlayerAttackDamage chooses targets by squared distance and
 * forward angle, and it can also report a mission trap hit to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Script.Data;
using Script.GameSystem.Job;
using Script.Data.Skill;
using Multi.Object;
using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using Script.GameSystem.Manager;
using Script.Data.Manager;

public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{
    //다른 던전 참여한 유저가 공격한 것
    private void SendDungeonBallAttackDamage()
    {
        // Does nothing outside a running dungeon or when no hits are queued, so an idle tick sends
        // no packets.
        if(IsDungeonPlaying == false || ballAttackMonsterDamageDic.Count == 0)
        {
            return;
        }

        // In PvP the acting character is the active tag character and not the saved character, so
        // both the ID and the transform are swapped.
        int     _CID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        Transform _transform = playerTransfrom;
            
        if (DGType == DungeonType.PvP)
        {
            _CID = ActivePlayerPvPTagCharInfo.CharIndex;
            _transform = getTransfromPlayerCID(ActivePlayerPvPTagCharInfo.CharIndex);
        }

        // The keys are copied into a new list because entries are removed from the dictionary
        // inside the loop, which is not allowed while enumerating the live key collection.
        foreach (int _attackID in new List<int>(ballAttackMonsterDamageDic.Keys))
        {
            ByteArray _buf = new ByteArray();
            // Header is int CID, int attack ID, byte key (always 0 here), then four floats:
            // direction (0 here), x, z and y, in that order. The monster IDs follow as shorts.
            writeDungeonRoomAttack(_buf, _CID, _attackID, 0, 0, _transform.localPosition.x, _transform.localPosition.z, _transform.localPosition.y);
            writeDungeonRoomDamage(_buf, ballAttackMonsterDamageDic[_attackID].ToArray());

            SFSObject _sendObj = SFSObject.NewInstance();
            _sendObj.PutByteArray("1", _buf);

            Protocol.REQUEST_DUNGEONROOM_ATTACK.Send(_sendObj);

            //리스트 비우기
            ballAttackMonsterDamageDic[_attackID].Clear();
            // Each attack ID goes out as its own request and is then dropped, so a hit is sent at
            // most once.
            ballAttackMonsterDamageDic.Remove(_attackID);
        }
    }

    //체인콤보중 다른 몬스터를 때릴 기회를 줬으니 쿨타임 0.7초
    IEnumerator checkSendDungeonBallAttackDamage()
    {
        // Runs for as long as the coroutine is kept alive, flushing the combo hits gathered during
        // the last 0.7 seconds.
        while (true)
        {
            yield return new WaitForSeconds(0.7f);
            if(ballAttackMonsterDamageDic.Count == 0)
            {
                continue;
            }
            SendDungeonBallAttackDamage();
            // Normally the send has already emptied the dictionary. If the dungeon is not playing,
            // the send returns early and this reset throws away the collected hits so they do not
            // pile up.
            resetPlayerBallAttack();
        }
    }

    /// <summary>
    /// Records that an attack hit a monster, creating the list on first use. A monster already
    /// listed under the same attack ID is not added again, so a combo that hits the same monster
    /// twice reports it once.
    /// </summary>
    private void AddPlayerBallAttack(int attackID, short monsterID)
    {
        if (!ballAttackMonsterDamageDic.ContainsKey(attackID))
        {
            ballAttackMonsterDamageDic.Add(attackID, new List<short>());
        }

        if (!ballAttackMonsterDamageDic[attackID].Contains(monsterID))
        {
            ballAttackMonsterDamageDic[attackID].Add(monsterID);
        }
    }

    //던전 클라이언트에 체인콤보로 때린몬스터들 다 보냇으니까 다시 정리
    private void resetPlayerBallAttack()
    {
        // Only the lists are cleared inside the loop and the dictionary itself is not changed, so
        // enumerating Keys directly is allowed here.
        foreach (int attackID in ballAttackMonsterDamageDic.Keys)
        {
            ballAttackMonsterDamageDic[attackID].Clear(); 
        }
        ballAttackMonsterDamageDic.Clear();
    }

    /// <summary>
    /// Writes the fixed 25-byte attack header: two ints, one byte and four floats. The reader must
    /// take the fields in exactly this order.
    /// </summary>
    public void writeDungeonRoomAttack(ByteArray byteArray, int atkCID, int attackID, byte attackKey, float atkDrs, float atkX, float atkZ, float atkY)
    {
        byteArray.WriteInt(atkCID);
        byteArray.WriteInt(attackID);
        byteArray.WriteByte(attackKey);
        byteArray.WriteFloat(atkDrs);
        byteArray.WriteFloat(atkX);
        byteArray.WriteFloat(atkZ);
        byteArray.WriteFloat(atkY);
    }

    private void writeDungeonRoomDamage(ByteArray byteArray, short[] damages)
    {
        // A null array writes nothing, which leaves a packet that holds only the header.
        if (damages == null)
        {
            return;
        }

        for (int i = 0; i < damages.Length; ++i)
        {
            byteArray.WriteShort(damages[i]);
        }
    }

    /// <summary>
    /// Decodes a chain-combo attack: int attacker CID, int signed attack key, the combo byte with
    /// four floats, then 8-byte hit records until the buffer ends.
    /// </summary>
    private void onChainComboAttack(ByteArray byteArray)
    {
        int _atkCID = byteArray.ReadInt();
        Transform mtrans = null;
        int _attackKey = byteArray.ReadInt();
        // A positive key marks an attack whose motion should be replayed on the remote character.
        // The absolute value is the attack ID in both cases.
        bool isRecalcuAttack = _attackKey > 0;
        int attackID = System.Math.Abs(_attackKey);
       
        AttackInfo _attackData = CharAttackInfoDataManager.Instance.GetCharAttackInfoData(attackID, 1);

        // The attack ID packs three parts. For example, 2035 gives job 2, cell (2035 % 1000) / 10
        // = 3 and key 2035 % 10 = 5.
        byte _jobIndex = (byte)(attackID / 1000);
        short _cellIndex = (short)(attackID % 1000 / 10);
        byte _keyIndex = (byte)(attackID % 10);

        BaseJob.E_Job tJobCode = Constants.ToEnum<BaseJob.E_Job>(_jobIndex);
        List<ComboContent> comboList;
        int circleCount;
        ChainComboManager.Instance.GetComboList(out comboList, out circleCount, tJobCode);

        // Cell and key are 1-based, hence the -1. A zero or out-of-range part would index outside
        // the combo list.
        ComboKey currentAttack = comboList[_cellIndex - 1].keyList[_keyIndex - 1];
        //아래공격
        bool isDownAttack = currentAttack.isDownAttack;
        float plusSpeed = currentAttack.plusSpeed;

        int _CID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        if (DGType == DungeonType.PvP)
        {
            _CID = ActivePlayerPvPTagCharInfo.CharIndex;
        }

        // The local client already played its own attack, so it does not read the combo byte and
        // four floats. It skips them instead: 13 + 4 = 17 bytes, the same 1 + 4×4 bytes the other
        // branch reads.
        if (_atkCID == _CID)
        {
            int num = 13;
            num += 4;
            byteArray.Position += num;
            //PvP의 경우 데이터가 캐릭터 생성보다 먼저 올수 있다.
            if(DGType == DungeonType.PvP)
            {
                // A PvP attacker with the local CID may be a tag partner that is not the main
                // player character, so its transform comes from the multi-character table. If that
                // character does not exist yet, the whole packet is dropped.
                if (PlayerPvPTagCharInfo.CharIndex == _CID)
                {
                    mtrans = playerTransfrom;
                }
                else
                {

                    MultiCharacter playerMultiChar = GetMultiCharacterData(_CID);
                    if (playerMultiChar == null)
                    {
                        return;
                    }
                    FriendData friendPlayerData = playerMultiChar.FriendData;
                    if (friendPlayerData == null)
                    {
                        return;
                    }
                    mtrans = playerMultiChar.mMulti.transform;
                }
            }
            else
            {
                mtrans = playerTransfrom;
            }
        }
        else
        {
            byte combo        = byteArray.ReadByte();

            float drs   = byteArray.ReadFloat();
            float x     = byteArray.ReadFloat();
            float z     = byteArray.ReadFloat();
            float atkY = 0;
            
            atkY = byteArray.ReadFloat();
            
            // An attacker with no character or no FriendData drops the packet, including all of
            // its hit records.
            MultiCharacter mc = GetMultiCharacterData(_atkCID);
            if (mc == null)
            {
                return;
            }

            FriendData friend = mc.FriendData;
            if (friend == null)
            {
                return;
            }

            mtrans = mc.mMulti.transform;
            
            // Only a replay-flagged attack drives the remote character's animation. Otherwise only
            // its transform is used as the damage source.
            if (isRecalcuAttack)
            {
                mc.mMulti.OnChainComboAttakEvent(drs, x, atkY, z, combo, _keyIndex, (byte)_cellIndex);
            }
        }

        // A packet with no hit records ends here.
        if (byteArray.Position == byteArray.Length)
        {
            return;
        }

        // Each record is short target UID, int damage and short condition flags. In PvP the UID is
        // a character index and not a monster index.
        while (byteArray.Position != byteArray.Length)
        {
            short _monsterUID   = byteArray.ReadShort();
            int _damage  = byteArray.ReadInt();
            short _flag  = byteArray.ReadShort();

            if(DGType == DungeonType.PvP)
            {
                eDamageCondition _cond = Constants.ToEnum<Multi.Object.eDamageCondition>(_flag);

                Transform pvpTm = null;
                // The local player's own tag character uses the scene player transform. Other
                // characters missing from the table are skipped, and the rest of the records are
                // still processed.
                if (_monsterUID == PlayerPvPTagCharInfo.CharIndex)
                {
                    pvpTm = CharacterManager.Instance.PlayerTransform;
                }
                else
                {
                    var playerMultiChar = GetMultiCharacterData(_monsterUID);
                    if (playerMultiChar == null || playerMultiChar.FriendData == null)
                    {
                        continue;
                    }
                    pvpTm = playerMultiChar.FriendData.transform;
                }
                
                processPlayerDamage(pvpTm, mtrans, new List<int>() { _damage }, _attackData, _cond, _monsterUID);
            }
            else
            {
                eDamageCondition cond = Constants.ToEnum<eDamageCondition>(_flag);

                // Monsters no longer present, for example ones already removed after death, are
                // skipped.
                Transform tm = GetMonsterTransformByIndex(_monsterUID);
                if (tm == null)
                {
                    continue;
                }
                processMonsterDamage(tm, _atkCID, mtrans, new List<int>() { _damage }, _attackData, cond, isDownAttack, plusSpeed, _monsterUID);
            }

        }
    }

    /// <summary>
    /// Applies one hit to a normal monster. Each condition bit in eCondition is split into its own
    /// bool argument for EnemyAttack.MultiDamage. A transform without EnemyAttack is treated as a
    /// raid monster.
    /// </summary>
    private void processMonsterDamage(Transform trans, int atkCID, Transform attackTrans, List<int> damageList, AttackInfo attackData, eDamageCondition eCondition, bool isDownAttack, float plusSpeed, short monsterIndex, float totalTime = 0f)
    {
        EnemyAttack enemy = trans.GetComponent<EnemyAttack>();
        if (enemy == null)
        {
            processRaidMonsterDamage(trans, atkCID, attackTrans, damageList, attackData, eCondition, monsterIndex, totalTime);
            return;
        }

        // The attacker's local position serves as the drop position, with zero when there is no
        // attacker transform. With no AttackInfo the damage has no delay.
        Vector3 _dropPos = attackTrans != null ? attackTrans.localPosition : Vector3.zero;
        float _damageDelay = attackData != null ? attackData.damageDelay : 0;
        enemy.MultiDamage(attackTrans, atkCID, damageList, _damageDelay, (eCondition & eDamageCondition.Critical) != 0, _dropPos, (eCondition & eDamageCondition.Blow) != 0, isDownAttack, (eCondition & eDamageCondition.Stun) != 0, (eCondition & eDamageCondition.Frozen) != 0, (eCondition & eDamageCondition.Burn) != 0, (eCondition & eDamageCondition.Slow) != 0, (eCondition & eDamageCondition.Dead) != 0, (eCondition & eDamageCondition.Deaded) != 0, plusSpeed, 1f, true, 0, totalTime);
        // A Dead or Deaded flag takes the monster out of the AI list and the monster table, so
        // later packets for that index find no transform and are skipped.
        if ((eCondition & eDamageCondition.Dead) != 0 || (eCondition & eDamageCondition.Deaded) != 0)
        {
            RemoveMonsterAIList(monsterIndex);
            RemoveMonsterByIndex(monsterIndex);
        }
    }

    /// <summary>
    /// Fallback for monsters whose DamageAbleObjectBase implements IRaidMultiDamage. Anything else
    /// only logs an error and takes no damage. It uses the same death removal as the normal path.
    /// </summary>
    private void processRaidMonsterDamage(Transform trans, int atkCID, Transform attackTrans, List<int> damageList, AttackInfo attackData, eDamageCondition eCondition, short monsterIndex, float totalTime = 0f)
    {
        DamageAbleObjectBase enemy = trans.GetComponent<DamageAbleObjectBase>();
        var raidDmgAble = enemy as IRaidMultiDamage;
        if(raidDmgAble == null)
        {
            Constants.LogError("MonsterDamage Process Error");
            return;
        }

        Vector3 _dropPos = attackTrans != null ? attackTrans.localPosition : Vector3.zero;
        float _damageDelay = attackData != null ? attackData.damageDelay : 0;
        raidDmgAble.MultiDamage(attackTrans, atkCID, damageList, _damageDelay, (eCondition & eDamageCondition.Critical) != 0,  (eCondition & eDamageCondition.Dead) != 0, (eCondition & eDamageCondition.Deaded) != 0, 1f, 0, totalTime);
        if ((eCondition & eDamageCondition.Dead) != 0 || (eCondition & eDamageCondition.Deaded) != 0)
        {
            RemoveMonsterAIList(monsterIndex);
            RemoveMonsterByIndex(monsterIndex);
        }
    }

    /// <summary>
    /// Decodes a skill attack. The header is int CID, int signed skill key, byte combo and four
    /// floats (direction, x, z, y). After it comes an optional update byte and the targets. sHP and
    /// sMP are applied to the attacker before the hits.
    /// </summary>
    void onSkillAttack(ByteArray byteArray, int sHP, int sMP)
    {
        int _atkCID = byteArray.ReadInt();
        Transform mtrans = null;
        int _attackKey = byteArray.ReadInt();
        bool _isRecalcuAttack = _attackKey > 0;
        int  _skillID = System.Math.Abs(_attackKey);

        // Skills never use the downward-attack or extra-speed values that chain combos read from
        // the combo table, so they stay fixed at false and 0.
        bool _isDownAttack = false;
        float _plusSpeed = 0f;
        AttackInfo _attackData = CharAttackInfoDataManager.Instance.GetCharAttackInfoData(_skillID, 1);

        byte _combo = byteArray.ReadByte();

        float atkDrs = byteArray.ReadFloat();
        float x = byteArray.ReadFloat();
        float z = byteArray.ReadFloat();
		float atkY = 0f;
       
        atkY = byteArray.ReadFloat();
        

        int _CID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        if (DGType == DungeonType.PvP)
        {
            _CID = ActivePlayerPvPTagCharInfo.CharIndex;
        }

        // The attacker's transform is resolved as in onChainComboAttack. Unlike that method, the
        // header floats have already been read here, so no bytes need skipping.
        if (_atkCID == _CID)
        {
            if (DGType == DungeonType.PvP)
            {
                if (PlayerPvPTagCharInfo.CharIndex == _atkCID)
                {
                    mtrans = playerTransfrom;
                }
                else
                {
                    MultiCharacter _attacker = GetMultiCharacterData(_atkCID);
                    if (_attacker == null)
                    {
                        return;
                    }
                    FriendData friend = _attacker.FriendData;
                    if (friend == null)
                    {
                        return;
                    }
                    mtrans = _attacker.FriendData.transform;
                }
            }
            else
            {
                mtrans = playerTransfrom;
            }
        }
        else
        {
            MultiCharacter _attacker = GetMultiCharacterData(_atkCID);
            if (_attacker == null)
            {
                return;
            }

            FriendData friend = _attacker.FriendData;
            if (friend == null)
            {
                return;
            }

            mtrans = _attacker.mMulti.transform;
           
        }

        if(mtrans == null)
        {
            return;
        }
        PlayerHealth health = mtrans.GetComponent<PlayerHealth>();
        // Only positive restore amounts are applied. Zero or negative values leave health and mana
        // unchanged.
        if (sHP > 0)
        {
            health.AdjustCurrentHealth(sHP, null, true, false, true);
        }
        if (sMP > 0)
        {
            health.AdjustCurrentMana(sMP, false);
        }
        
        SkillAnimation animation = mtrans.GetComponent<SkillAnimation>();

        int index;
        // Looks up the skill on the attacker's SkillAnimation. When it is not found, the setting
        // data stays null and both icon checks stay false.
        ActiveSkillInfoData _SkillData = animation.GetActiveSkillNum(_skillID, out index);
        SkillSettingData _skillSettingData = null;

        bool straightAttack = false;
        bool isGatherSkill = false;
        if (_SkillData != null)
        {
            _skillSettingData = NonCreateSingleton<SkillManager>.Instance.GetSkillSettingData(_SkillData.Skill.Icon);
            // The icon names decide special handling: an icon containing "Acv_07" is replayed
            // locally, and the two listed icons pull the hit targets together afterwards.
            straightAttack = _SkillData.Skill.Icon.Contains("Acv_07");
            isGatherSkill = _SkillData.Skill.Icon.Equals("Thi_Acv_08") || _SkillData.Skill.Icon.Equals("Fig_Acv_04");
        }

        if(_isRecalcuAttack)
        {
            // For the local attacker, a replay is only carried out for the straight-attack skill.
            // Any other skill just logs.
            if (_atkCID == _CID)
            {
                if (straightAttack)
                {
                    animation.skillAttack(_SkillData, index, _skillSettingData, true, false);
                }
                else
                {
                    Constants.Log("onSkillAttack ERROR!!");
                }
            }
            else
            {
                // A remote character already in a skill is not restarted. It is only moved to the
                // packet's x and z, keeping its own height.
                if (animation.IsSkillActive == false)
                {
                    animation.GetComponent<PlayerMulti>().OnSkillAttackEvent(atkDrs, x, atkY, z, _skillID);
                }
                else
                {
                    mtrans.localPosition = new Vector3(x, mtrans.localPosition.y, z);
                }
            }
        }

        if (byteArray.Position == byteArray.Length)
        {
            return;
        }

        // Update byte 2 carries only an int barrier amount, which is added to the attacker's
        // barrier and ends the packet. Bytes 0 and 1 introduce a byte count of target records.
        byte _updateBit = byteArray.ReadByte();
        if(_updateBit == 2)
        {
            int _backBarrior = byteArray.ReadInt();
            PlayerHealth _playerHealth = mtrans.GetComponent<PlayerHealth>();
            _playerHealth.BarrierHealth += _backBarrior;
            return;
        }
        byte _count = byteArray.ReadByte();
        List<int> intList = new List<int>();
        List<Transform> monTransList = new List<Transform>();
        for (int i = 0; i < _count; ++i)
        {
            short _monsterUID = byteArray.ReadShort();
            short _flag = byteArray.ReadShort();

            // Update byte 0 means one int damage per target. Byte 1 means a byte hit count
            // followed by that many ints. Any other value reads no damage values.
            int _hitcount = 0;
            if(_updateBit == 0)
            {
                _hitcount = 1;
            }else if(_updateBit == 1)
            {
                _hitcount = byteArray.ReadByte();
            }
            // The same list instance is cleared and refilled for each target.
            intList.Clear();
            for (int j = 0; j < _hitcount; ++j)
            {
                intList.Add(byteArray.ReadInt());
            }

            if (DGType == DungeonType.PvP)
            {
                eDamageCondition _cond = Constants.ToEnum<Multi.Object.eDamageCondition>(_flag);

                Transform pvpTm = null;
                if (_monsterUID == PlayerPvPTagCharInfo.CharIndex)
                {
                    pvpTm = CharacterManager.Instance.PlayerTransform;
                }
                else
                {
                    var playerMultiChar = GetMultiCharacterData(_monsterUID);
                    if (playerMultiChar == null || playerMultiChar.FriendData == null)
                    {
                        continue;
                    }
                    pvpTm = playerMultiChar.FriendData.transform;
                }
                
                // The skill's active time is passed as totalTime, with 0 when no setting data was
                // found, so the damage can be spread over the skill's duration.
                processPlayerDamage(pvpTm, mtrans, intList, _attackData, _cond, _monsterUID, _skillSettingData != null ? _skillSettingData.SkillActiveTime : 0f);
                // Only targets that were actually found are collected, for the gather effect at
                // the end.
                monTransList.Add(pvpTm);
            }
            else
            {
                eDamageCondition cond = Constants.ToEnum<eDamageCondition>(_flag);

                Transform tm = GetMonsterTransformByIndex(_monsterUID);
                if (tm == null)
                {
                    continue;
                }
                processMonsterDamage(tm, _atkCID, mtrans, intList, _attackData, cond, _isDownAttack, _plusSpeed, _monsterUID, _skillSettingData != null ? _skillSettingData.SkillActiveTime : 0f);
                monTransList.Add(tm);
            }
        }

        // A gather skill is only detected when _SkillData was found, so _skillSettingData is set
        // whenever this branch runs.
        if (isGatherSkill)
        {
            PlayerAnimation _playerAnimation = mtrans.GetComponent<PlayerAnimation>();
            if (_playerAnimation == null)
            {
                Constants.LogError("PlayerAnimation 이 존재하지 않습니다.");
                return;
            }

            _playerAnimation.DrawGatherEnemy(_skillSettingData.SkillActiveTime, monTransList);
        }
    }
   
    //몬스터 겹치는것 회피
    void onMonsterAttackDodge(SFSObject sfsobject)
    {
        // Each record is 20 bytes: short monster UID, short player index and four floats (x, z,
        // direction, y). The count comes from a leading byte.
        ByteArray byteArray = sfsobject.GetByteArray("2s");

        int num = byteArray.ReadByte();
        for (int ii = 0; ii < num; ii++)
        {
            short _monsterUID = byteArray.ReadShort();
            short _playerIndex = byteArray.ReadShort();

            float x = byteArray.ReadFloat();
            float z = byteArray.ReadFloat();
            float atkDrs = 0f;
            atkDrs = byteArray.ReadFloat();

            float atkY = byteArray.ReadFloat();

            Transform mtrans = GetMonsterTransformByIndex(_monsterUID);
            if (mtrans == null)
            {
                continue;
            }

            EnemyAttack mai = mtrans.GetComponent<EnemyAttack>();
        }
    }

    /// <summary>
    /// Applies server-side damage over time. Each record is 15 bytes: byte type, int, int, short
    /// flag and int damage, so a 45-byte array holds 3 records.
    /// </summary>
    void onMonsterDotDamage(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (sfsobject.ContainsKey("1") == false)
        {
            return;
        }

        ByteArray _byteArrayAtk = sfsobject.GetByteArray("1");

        //type(byte) + cid(int) + cid(int) + flag(short) + damage(int)
        int _numberData = _byteArrayAtk.Length / 15;
        for (int ii = 0; ii < _numberData; ++ii)
        {
            int _damageType = _byteArrayAtk.ReadByte();
            int _damageUID = _byteArrayAtk.ReadInt();
            int _attackUID = _byteArrayAtk.ReadInt();
            short _flag = _byteArrayAtk.ReadShort();
            int _damage = _byteArrayAtk.ReadInt();

            // For type 2, the transform from the first int is used as the attacker and the one
            // from the second int as the damaged player.
            if (_damageType == 2) // 플레이어
            {
                Transform _attackTrans = getTransfromPlayerCID(_damageUID);
                Transform _damagedTrans = getTransfromPlayerCID(_attackUID);

                eDamageCondition cond = Constants.ToEnum<eDamageCondition>(_flag);
                processPlayerDamage(_damagedTrans, _attackTrans, new List<int>(){_damage}, new AttackInfo(0.2f, 2.3f, 25f, 3, 0f, 0, 1f), cond, _attackUID);
            }
            else //몬스터
            {
                // 레이드의 경우 서버에서 몬스터의 DOT 게임시간이 모두 끝난상태에 패킷을 보내는 경우가 있기 때문에 방어코드 추가
                if (DGType == DungeonType.Raid && _attackUID == 0)
                {
                    continue;
                }


                // For monsters, the second int is narrowed to a short monster index. The damaged
                // transform is also passed as the attacker transform, with no AttackInfo, so there
                // is no delay.
                Transform _damagedtrans = GetMonsterTransformByIndex((short)_attackUID);
                eDamageCondition cond = Constants.ToEnum<eDamageCondition>(_flag);

                if (_damagedtrans == null)
                {
                    continue;
                }
                processMonsterDamage(_damagedtrans, _damageUID,_damagedtrans, new List<int>() { _damage },null, cond, false, 0, (short)_attackUID);

            }
        }
    }

    void onResultSKillWaitTime(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
    }

    /// <summary>
    /// Reports to the server that the local attack reached the given mission trap. The result comes
    /// back through onMissionNewtworkDamageTrap.
    /// </summary>
    public void SendMissionNewtworkDamageTrap(short trapIndex)
    {
        SFSObject _sendObj = SFSObject.NewInstance();
        _sendObj.PutShort("1", trapIndex);
        Protocol.MISSION_NEWTWORK_DAMAGETRAP.Send(_sendObj);
    }

    void onMissionNewtworkDamageTrap(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if(sfsObject.ContainsKey("1"))
        {
            // Replies that arrive after the mission dungeon has stopped are ignored.
            if (IsMissionDungeonPlaying == false)
            {
                //해당 미션 던전이 끝나거나 아닌데 패킷이 왔네 즉 한바퀴 다 돌았네
                return;
            }

            ByteArray _byteArrayAtk = sfsObject.GetByteArray("1");
            // The payload is short trap index, byte species and byte active flag.
            short _trapIndex = _byteArrayAtk.ReadShort();
            byte _species = _byteArrayAtk.ReadByte();
            byte _isActive = _byteArrayAtk.ReadByte();
            Constants.Log("TrapDamage:", _trapIndex);
            MissionZoneInfo zoneInfo = missionDataInfo.GetCurrentZoneInfoData();
            if(zoneInfo != null)
            {
                MissionTrapGO trap = zoneInfo.GetTrapInfoGO(_trapIndex);
                if(trap.transform != null)
                {
                    // Damage is applied only while the trap can still be hit. The second argument
                    // is true when the active flag is 1 or the species is below 1.
                    if (trap.IsAbleHitCount())
                    {
                        ObstacleHitpoint hit = trap.transform.GetComponent<ObstacleHitpoint>();
                        hit.MultiDamage(_species, _isActive == 1 || _species < 1);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 서버에서 패킷이 옴 던전안에 몬스터의 데미지를 해당 데이터 공격자의위치를 계산해서 맞을지말지 결정해라
    /// </summary>
    private short[] calcDungeonMonstersDamage(Transform trans, AttackInfo attackData)
    {
        // A built-in fallback AttackInfo is used when none is given. Its minDistance, maxDistance,
        // forwardAngle and damageCount then decide the range, cone and target cap.
        AttackInfo _checkCalc = attackData != null ? attackData : new AttackInfo(0.2f, 2.3f, 25f, 3, 0f, 0, 1f);

        List<short> alist = calcPlayerAttackDamage(trans, _checkCalc.minDistance, _checkCalc.maxDistance, _checkCalc.forwardAngle, _checkCalc.damageCount);

        return alist.ToArray();
    }


    //해당 스킬인덱스 -> 서버에서 준 몬스터인덱스 -> 몬스터 트랜스폼
    private List<short> calcPlayerAttackDamage(Transform myTransform, float attackMinDistance = 0.1f, float attackMaxDistance = 0.2f, float forward_angle = 25, int damageMax = 3)
    {
        // Returns the indices of up to damageMax targets inside the range and ahead within
        // forward_angle degrees. They are monster indices, or character indices in PvP. A
        // damageMax of 0 or below never equals the count, so there is then no cap.
        List<short> _checkDatas = new List<short>();
        //멀티변수 시간 거리 즉 0.2  2.3f 등
        float distanceRad;
        Vector3 forwardVec;
        //최소와 최대는 각각 해당 값의 제곱값을 한다 (루트 연산값 줄일려고) 곱해서 나오면 맞는겨 ㅇㅇ
        float min_distance_rad = attackMinDistance * attackMinDistance;
        float max_distance_rad = attackMaxDistance * attackMaxDistance;
        // A zero maximum range can hit nothing, so it returns an empty list before any trap check.
        if (max_distance_rad == 0) return _checkDatas;

        if (DGType == DungeonType.PvP)
        {
            // In PvP the candidates are the active tag characters returned for the attacker's
            // MainCid. The local player uses the scene transform, and others need an entry with
            // FriendData in multiCharDatas.
            int _attackCid = GetPlayerAndMultiCID(myTransform);
            PvPTagCharInfo _attackPlayerTagInfo = GetPvPTagCharInfoforCIndex(_attackCid);

            List<PvPTagCharInfo> pInfos = GetPvPTagCharInfoActiveOthersforMainCid(_attackPlayerTagInfo.MainCid);
            foreach (PvPTagCharInfo charInfo in pInfos)
            {
                if (charInfo.IsActive == false)
                {
                    continue;
                }
                Transform pl = null;
                if (charInfo.CharIndex == PlayerPvPTagCharInfo.CharIndex)
                {
                    pl = CharacterManager.Instance.PlayerTransform;
                }
                else
                {
                    if (multiCharDatas.ContainsKey(charInfo.CharIndex) == false)
                    {
                        continue;
                    }
                    if (multiCharDatas[charInfo.CharIndex].FriendData == null)
                    {
                        continue;
                    }
                    pl = multiCharDatas[charInfo.CharIndex].FriendData.transform;
                }

                // PvP checks use full 3D positions for both distance and angle, so height
                // difference counts here.
                distanceRad = (pl.position - myTransform.position).sqrMagnitude;
                if (distanceRad >= min_distance_rad && distanceRad <= max_distance_rad)
                {
                    forwardVec = (pl.position - myTransform.position).normalized;
                    if (Vector3.Angle(forwardVec, myTransform.forward) < forward_angle)
                    {
                        _checkDatas.Add(charInfo.CharIndex);
                        if (damageMax == _checkDatas.Count)
                        {
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // Every monster has several probe transforms, and the first probe inside range and
            // cone adds that monster once and moves on to the next monster.
            foreach (short i in monsterDics.Keys)
            {
                if (monsterDics[i] == null)
                {
                    continue;
                }
                //아까처럼 각각 몬스터 트랜스폼으로 체크해보자. 최대 100개니
                float _attackMaxDistance = attackMaxDistance;
                min_distance_rad = attackMinDistance * attackMinDistance;
                max_distance_rad = _attackMaxDistance * _attackMaxDistance;

                bool isBreak = false;

                for (int ii = 0; ii < monsterDics[i].DistanceCheckTFList.Count; ++ii)
                {
                    Transform tempMonTrans = monsterDics[i].DistanceCheckTFList[ii];

                    if (tempMonTrans == null)
                    {
                        continue;
                    }

                    distanceRad = (tempMonTrans.position - myTransform.position).sqrMagnitude;
                    // The maximum range grows by the probe's x scale. For example, scale 1.5 with
                    // range 2.3 gives 3.8, so a squared limit of 14.44. Larger monsters can
                    // therefore be hit from farther away.
                    max_distance_rad = (tempMonTrans.localScale.x + _attackMaxDistance) * (tempMonTrans.localScale.x + _attackMaxDistance);
                    Constants.Log("[멀티 공격] 공격거리 Min: ", attackMinDistance, ", ", min_distance_rad, ", Max: ", attackMaxDistance, ", ",   max_distance_rad, ", 보정 Max: ", (tempMonTrans.localScale.x + _attackMaxDistance), ", 기준: ", distanceRad);
                    if (distanceRad >= min_distance_rad && distanceRad <= max_distance_rad)
                    {
                        Vector3 monPos = tempMonTrans.position;
                        //높이는 무시하고 거리를 구함
                        Vector3 monPosForHeight = new Vector3(monPos.x, 0f, tempMonTrans.position.z);
                        Vector3 myPosForHeight = new Vector3(myTransform.position.x, 0f, myTransform.position.z);
                        
                        // Heights are flattened to 0 so that a monster above or below the attacker
                        // is still judged by horizontal direction only.
                        forwardVec = (monPosForHeight - myPosForHeight).normalized;
                        
                        Constants.Log("[멀티 공격] 공격 각도: ", Vector3.Angle(forwardVec, myTransform.forward), ", 기준: ", forward_angle);
                        if (Vector3.Angle(forwardVec, myTransform.forward) < forward_angle)
                        {
                            _checkDatas.Add(i);
                            // Reaching the cap sets isBreak so that the outer loop stops too. The
                            // inner break alone would only end this monster's probe loop.
                            if (damageMax == _checkDatas.Count)
                            {
                                isBreak = true;
                            }
                            break;
                        }
                    }
                }
                if (isBreak)
                {
                    break;
                }
            }
        }

        //미션 던전일시 트랩이 공격 범위 안에 있다면
        if (IsMissionDungeonPlaying)
        {
            MissionZoneInfo zoneInfo = missionDataInfo.GetCurrentZoneInfoData();
            if(zoneInfo != null)
            {
                foreach(MissionTrapGO trapinfo in zoneInfo.trapInfoList)
                {
                    if(trapinfo.transform == null || trapinfo.IsAbleHitCount() == false)
                    {
                        continue;
                    }
                    distanceRad = (trapinfo.transform.position - myTransform.position).sqrMagnitude; 
                    if (distanceRad >= min_distance_rad && distanceRad <= max_distance_rad)
                    {
                        forwardVec = (trapinfo.transform.position - myTransform.position).normalized;
                        if (Vector3.Angle(forwardVec, myTransform.forward) < forward_angle)
                        {
                            SendMissionNewtworkDamageTrap(trapinfo.Index);
                            break;
                        }
                    }
                }
            }
        }


        return _checkDatas;
    }

    /// <summary>
    /// Counts the queued monster-hit records across all player keys, skipping key 0.
    /// </summary>
    int getTotalCountPlayerDamage()
    {
        int total = 0;

        foreach (int i in playerDamageDics.Keys)
        {
            if (i == 0)
            {
                continue;
            }

            foreach (MonsterAttackData data in playerDamageDics[i])
            {
                total++;
            }
        }

        return total;
    }

    /// <summary>
    /// Clears each list before emptying the dictionary. A null or empty dictionary is left as it
    /// is.
    /// </summary>
    private void removePlayerDamageDics()
    {
        if (playerDamageDics == null || playerDamageDics.Count == 0)
        {
            return;
        }

        foreach (int i in playerDamageDics.Keys)
        {
            playerDamageDics[i].Clear();
        }

        playerDamageDics.Clear();
    }

    /// <summary>
    /// Queues one monster hit on a player, with the monster's index, position (x, z, y) and Y
    /// rotation. It does nothing outside a running dungeon, and also when the monster or player
    /// lookup returns -1.
    /// </summary>
    public void AddPlayerNormalDamage(Transform monster, Transform targetPlayer, short attactID = 0 /*0 or packet.attackId*/)
    {
        if(this.IsDungeonPlaying == false)
        {
            return;
            
        }
        short monsterIndex = GetMonsterIndexByTransform(monster);
        if (monsterIndex == -1)
        {
            return;
        }
        int cid = GetPlayerAndMultiCID(targetPlayer);
        
        if (cid == -1)
        {
            return;
        }
        // Creates the list for a player the first time that player is hit, so multiple hits on the
        // same player add up under one CID.
        if (playerDamageDics.ContainsKey(cid) == false)
        {
            playerDamageDics.Add(cid, new List<MonsterAttackData>());
        }

        MonsterAttackData _damageInfo = new MonsterAttackData();
        _damageInfo.monsterIndex = monsterIndex;
        _damageInfo.monsterAttackID = attactID;

        _damageInfo.positionX = monster.position.x;
        _damageInfo.positionZ = monster.position.z;
        _damageInfo.positionY = monster.position.y;
        _damageInfo.rotateY = monster.eulerAngles.y;

        playerDamageDics[cid].Add(_damageInfo);
    }

    IEnumerator SendDungeonPlayerDamage()
    {
        // The playing check runs before the wait, so the first flush happens right away. Once the
        // dungeon stops, the coroutine ends and does not resume by itself.
        while (true)
        {
            if (this.IsDungeonPlaying == false)
            {
                yield break;
            }
            if(playerDamageDics.Count > 0)
            {
                this.SendPlayerNormalDamage();
            }

            yield return new WaitForSeconds(0.4f);
        }
    }
}
