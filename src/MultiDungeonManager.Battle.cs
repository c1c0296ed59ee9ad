/*
 * Carries the combat traffic of a multiplayer dungeon between this client and the server over
 * SmartFox objects, mostly as packed ByteArrays whose field order the sender and receiver must
 * match exactly. Outgoing methods gather local events, such as queued player hits, monster skills,
 * dashes, break-falls, chat and monster target choices, and send them on Protocol requests.
 * Incoming handlers read the same layouts back, move monsters and players to the reported
 * positions, and route damage through processPlayerDamage. Most paths stop early unless
 * IsDungeonPlaying is true. Monster target changes are buffered in monsterSendTargetDics and
 * flushed on a 3.5 second timer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Script.UI.Base;
using Script.UI.Control;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using Multi.Object;

public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{
    #region 플레이어 Normal Damage

    /// <summary>
    /// Packs every queued monster hit from playerDamageDics into one ByteArray under key "2" and
    /// then empties the queue, so each hit is sent once. Layout: a byte for the number of keys
    /// other than 0, a byte flag for whether key 0 is present, a short total from
    /// getTotalCountPlayerDamage, then for each key its int cid, a byte count, and 20 bytes per
    /// hit.
    /// </summary>
    public void SendPlayerNormalDamage()
    {
        if(!IsDungeonPlaying)
            return;

        var byteArray = new ByteArray();
        // hasZero is 1 when key 0 is queued, else 0; for keys {0, 101, 205} the first two header
        // bytes are 2 and 1.
        var hasZero = (byte)(playerDamageDics.ContainsKey(0) ? 1 : 0);

        byteArray.WriteByte((byte)(playerDamageDics.Count - hasZero));     //dictionary Count       
        byteArray.WriteByte(hasZero);  // zero num

        // The total is cast to short, so the header can only represent totals up to 32767.
        var totalCount = (short)getTotalCountPlayerDamage();           
        byteArray.WriteShort((short)totalCount);    //total monster attack count

        foreach (var cid in playerDamageDics.Keys)
        {
            byteArray.WriteInt(cid);                    //player cid
            // The per-player count is a single byte, so this layout can describe at most 255 hits
            // for one player.
            byteArray.WriteByte((byte)playerDamageDics[cid].Count); //player Damage count 

            foreach (var mad in playerDamageDics[cid])
            {
                // Coordinates go out in x, z, y order followed by the Y rotation; receivers read
                // them back in that same order.
                byteArray.WriteShort(mad.monsterIndex);
                byteArray.WriteShort((short)mad.monsterAttackID);
                byteArray.WriteFloat(mad.positionX);
                byteArray.WriteFloat(mad.positionZ);
                byteArray.WriteFloat(mad.positionY);
                byteArray.WriteFloat(mad.rotateY);
            }
        }
        // The queue is emptied after the buffer is built and before the send.
        removePlayerDamageDics();
        

        var sfsobject = SFSObject.NewInstance();
        sfsobject.PutByteArray("2", byteArray);
        Protocol.REQUEST_DUNGEONROOM_ATTACK.Send(sfsobject);
    }


    /// <summary>
    /// Reads the server's reply to a normal attack from key "2". Each record holds the fields
    /// SendPlayerNormalDamage wrote plus an int damage value and a short condition mask. Every
    /// field is read before any null check, because skipping a record without reading it would
    /// shift every later read.
    /// </summary>
    void onMonsterAttackDamage(SFSObject sfsobject)
    {
        var byteArray = sfsobject.GetByteArray("2");

        // numCID is used as the loop count of player blocks; hasZero and count are read only so
        // the cursor moves past them.
        var numCID = byteArray.ReadByte();
        var hasZero = byteArray.ReadByte();
        var count = byteArray.ReadShort();

        for(var i = 0; i < numCID; i++)
        {
            int cid = byteArray.ReadInt();
            int numCount = byteArray.ReadByte();

            // The player is looked up once per block; when it is missing, its hit records are
            // still read and then dropped by the continue below.
            var player = GetPlayerAndMultiTransform(cid);

            for (var j = 0; j < numCount; j++)
            {
                short monIndex = byteArray.ReadShort();
                short monAttackID = byteArray.ReadShort();
                float monPosX = byteArray.ReadFloat();
                float monPosZ = byteArray.ReadFloat();
                float monPosY = 0.0f;
                // The Y read from the buffer is replaced further down by the monster's current
                // height.
                monPosY = byteArray.ReadFloat();
                float monRotateY = byteArray.ReadFloat();
                int damageData = byteArray.ReadInt();
                short eCondition = byteArray.ReadShort();

                if (player == null)
                    continue;

                var monster = GetMonsterTransformByIndex(monIndex);
                if (monster == null)
                    continue;

                var cond = Constants.ToEnum<eDamageCondition>(eCondition);

                // Only X, Z and the Y rotation are taken from the packet, so the monster keeps its
                // current height on the ground.
                monPosY = monster.position.y;
                monster.position = new Vector3(monPosX, monPosY, monPosZ);
                monster.eulerAngles = new Vector3(0, monRotateY, 0);

                // The damage value is wrapped in a one-element list, and no AttackInfo is passed,
                // so the damage delay comes out as 0.
                processPlayerDamage(player, monster, new List<int> { damageData }, null, cond, cid);
            }
        }
    }
    #endregion

    #region Monster Skil

    /// <summary>
    /// 몬스터 스킬 사용 알림
    /// </summary>
    /// <param name="monster">몬스터 Transform</param>
    /// <param name="targetPlayers">대상자들 목록</param>
    /// <param name="attactID">몬스터 AttackID</param>
    public void SendDungeonRoomMonsterSkill(Transform monster, List<Transform> targetPlayers, short attactID = 0)
    {
        // Does nothing when the monster has no index, when targetPlayers is null or empty, or when
        // none of the targets maps to a cid.
        if (!IsDungeonPlaying)
            return;

        short monIndex = GetMonsterIndexByTransform(monster);
        if (monIndex == -1)
            return;

        if (targetPlayers == null || targetPlayers.Count == 0)
            return;

        // plInt and plTrans are filled together, so a Transform without a cid is dropped from both
        // lists.
        List<int> plInt = new List<int>();
        List<Transform> plTrans = new List<Transform>();
        foreach (var player in targetPlayers)
        {
            int index = GetPlayerAndMultiCID(player);
            if (index != -1)
            {
                plInt.Add(index);
                plTrans.Add(player);
            }
        }

        if (plInt.Count == 0)
            return;

        var byteArrayNor = new ByteArray();
        byteArrayNor.WriteShort(monIndex);   //monster index
        byteArrayNor.WriteFloat(monster.position.x);   //monster posX
        byteArrayNor.WriteFloat(monster.position.z);   //monster posZ
        byteArrayNor.WriteFloat(monster.position.y);   //monster posY
        byteArrayNor.WriteFloat(monster.eulerAngles.y);   //monster rotateY
        byteArrayNor.WriteShort(attactID);    //monster attackID
        // The target count is written as one byte, so the layout can describe at most 255 targets.
        byteArrayNor.WriteByte((byte)plInt.Count);

        // The index walks plInt, and positions are read from plTrans, which holds the same
        // targets in the same order, so each position lines up with its cid.
        for (int i = 0; i < plInt.Count; ++i)
        {
            byteArrayNor.WriteInt(plInt[i]);
            byteArrayNor.WriteFloat(plTrans[i].position.x);
            byteArrayNor.WriteFloat(plTrans[i].position.z);
            byteArrayNor.WriteFloat(plTrans[i].position.y);
            byteArrayNor.WriteFloat(plTrans[i].eulerAngles.y);
        }

        var sfsobject = SFSObject.NewInstance();
        sfsobject.PutByteArray("4", byteArrayNor);
        Protocol.REQUEST_DUNGEONROOM_MONSTERSKILL.Send(sfsobject);
    }

    /// <summary>
    /// 스킬 사용명령 알림
    /// </summary>
    /// <param name="skillID">스킬ID</param>
    public void SendDungeonRoomCastMonsterSkill(int skillID)
    {
        // Sends only the skill id under key "5", with no IsDungeonPlaying check.
        var sfsobject = SFSObject.NewInstance();
        sfsobject.PutInt("5", skillID);   //skill ID
        Protocol.REQUEST_DUNGEONROOM_CAST_MONSTERSKILL.Send(sfsobject);
    }

    #endregion

    #region 피격 처리

    /// <summary>
    /// Shared damage path for every incoming hit. It clears the player's pending multiplayer data
    /// and queued moves first, so the hit is played on a clean state, and then passes each
    /// eDamageCondition bit as its own flag to PlayerAttack.MultiDamage.
    /// </summary>
    void processPlayerDamage(Transform playerTrans, Transform monTrans, List<int> damageList, AttackInfo attackData, eDamageCondition eCondition, int cid, float totalTime = 0)
    {
        if (playerTrans == null)
            return;

        // playerTrans is assumed to carry PlayerAttack, PlayerMulti and PlayerInput components;
        // only a null Transform is guarded.
        var playerAttack = playerTrans.GetComponent<PlayerAttack>();
        playerAttack.GetComponent<PlayerMulti>().ResetData();
        playerAttack.GetComponent<PlayerInput>().ClearMoveQueueData();

        // The damage delay is 0 unless an AttackInfo is given; in this file only the trap handler
        // passes one.
        var damageDelay = attackData != null ? attackData.damageDelay : 0;

        playerAttack.MultiDamage(
            monTrans,
            damageList,
            damageDelay,
            (eCondition & eDamageCondition.Dead) != 0,
            (eCondition & eDamageCondition.Critical) != 0,
            false,
            (eCondition & eDamageCondition.Stun) != 0,
            (eCondition & eDamageCondition.Frozen) != 0,
            (eCondition & eDamageCondition.Burn) != 0,
            (eCondition & eDamageCondition.Slow) != 0,
            (eCondition & eDamageCondition.Blow) != 0,
            (eCondition & eDamageCondition.Invincibe) != 0,
            1, true, false, totalTime);

        // When the Dead bit is set, subscribers to OnMonsterFirstTargetChangeEvent receive the cid
        // of the player who died.
        if ((eCondition & eDamageCondition.Dead) != 0)
        {
            if (OnMonsterFirstTargetChangeEvent != null)
                OnMonsterFirstTargetChangeEvent(cid);
        }
    }
    #endregion

    /// <summary>
    /// Routes one attack reply by the keys it contains, and several can come in one packet. Chain
    /// combos from "1" and "p1" are handled first, then monster hits from "2", then skill actions
    /// from "s" and "ps", then pet skills from "pt".
    /// </summary>
    private void onDungeonRoomAttack(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (!IsDungeonPlaying)
            return;

        if (sfsobject.ContainsKey("1"))        //연계
            onChainComboAttack(sfsobject.GetByteArray("1"));

        if (sfsobject.ContainsKey("p1"))   //PVP 연계
            onChainComboAttack(sfsobject.GetByteArray("p1"));

        if (sfsobject.ContainsKey("2"))          //몬스터 피격 내용
            onMonsterAttackDamage(sfsobject);

        // Shared HP and MP default to 0 when "sHP" or "sMP" is absent, and both skill calls
        // receive the same values.
        int sharenHP = 0;
        int sharenMP = 0;

        if (sfsobject.ContainsKey("sHP"))
            sharenHP = sfsobject.GetInt("sHP");

        if (sfsobject.ContainsKey("sMP"))
            sharenMP = sfsobject.GetInt("sMP");


        if (sfsobject.ContainsKey("s"))       //스킬 액션
            onSkillAttack(sfsobject.GetByteArray("s"), sharenHP, sharenMP);

        if (sfsobject.ContainsKey("ps"))  //PVP 스킬 액션
            onSkillAttack(sfsobject.GetByteArray("ps"), sharenHP, sharenMP);

        if (sfsobject.ContainsKey("pt"))  //펫 스킬 액션
            onPetSkillActives(sfsobject.GetSFSArray("pt"));
    }

    #region 미션 던전 Network Attck Trap

    /// <summary>
    /// Turns a trap Transform into its index through the current zone's trap table; it sends
    /// nothing when the zone or the trap cannot be found.
    /// </summary>
    public void SendMissionNewtworkAttackTrap(Transform trapTrans)
    {
        var zoneData = missionDataInfo.GetCurrentZoneInfoData();

        Constants.Log("zoneData:", zoneData);

        if (zoneData == null)
            return;   //zoneData못찾음.

        var trapData = zoneData.GetTrapInfoGO(trapTrans);

        Constants.Log("trapData:", trapData);

        if (trapData == null)
            return;  //trapData못찾음

        SendMissionNewtworkAttackTrap(trapData.Index);
    }

    /// <summary>
    /// Sends the trap index under key "1" and the local player's position (x, z, y) and Y rotation
    /// under key "2".
    /// </summary>
    public void SendMissionNewtworkAttackTrap(short trapIndex)
    {
        var byteArrayNor = new ByteArray();

        byteArrayNor.WriteFloat(playerTransfrom.position.x);
        byteArrayNor.WriteFloat(playerTransfrom.position.z);
        byteArrayNor.WriteFloat(playerTransfrom.position.y);
        byteArrayNor.WriteFloat(playerTransfrom.rotation.eulerAngles.y);

        var sfsobject = SFSObject.NewInstance();
        sfsobject.PutShort("1", trapIndex);
        sfsobject.PutByteArray("2", byteArrayNor);
        Protocol.MISSION_NEWTWORK_ATTACKTRAP.Send(sfsobject);
    }

    /// <summary>
    /// Reads a trap hit: the trap index, the player's pose, the cid of the player hit, a condition
    /// mask and one damage value. It places that player at the pose and applies the damage with no
    /// source monster.
    /// </summary>
    private void onMissionNewtworkAttackTrap(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (sfsObject.ContainsKey("1"))
        {
            var byteArray = sfsObject.GetByteArray("1");

            int trapIndex = byteArray.ReadShort();

            float playerX = byteArray.ReadFloat();
            float playerZ = byteArray.ReadFloat();
            float playerY = byteArray.ReadFloat();
            float playerRY = byteArray.ReadFloat();

            int pointGetCid = byteArray.ReadInt();
            short damageCondition = byteArray.ReadShort();
            int damageData = byteArray.ReadInt();

            var playerData = getTransfromPlayerCID(pointGetCid);

            if (playerData != null)
            {
                var condition = Constants.ToEnum<eDamageCondition>(damageCondition);
                playerData.position = new Vector3(playerX, playerY, playerZ);
                playerData.eulerAngles = new Vector3(0, playerRY, 0);
                // A fixed AttackInfo is passed, so the hit uses its damage delay instead of 0; the
                // cid argument is 0, so a death reported here passes 0 to
                // OnMonsterFirstTargetChangeEvent.
                processPlayerDamage(playerData, null, new List<int> { damageData }, new AttackInfo(0.2f, 2.3f, 25.0f, 3, 0.0f, (byte)0, 1.0f), condition, 0);
            }
        }
    }

    #endregion

    /// <summary>
    /// 네트워크 몬스터 스킬 사용.
    /// </summary>
    /// <param name="sfsobject"></param>
    private void onDungeonRoomMonsterSkill(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        // Layout under "ms": monster index, its x, z, y and Y rotation, a short attack id, and a
        // byte target count. Then, for each target: x, z, y, Y rotation, the int cid, a short
        // condition, a byte damage count, and that many int damages. The target order here (pose
        // before cid) is not the order SendDungeonRoomMonsterSkill writes.
        if (sfsobject.ContainsKey("ms"))
        {
            var byteArray = sfsobject.GetByteArray("ms");
            var monIndex = byteArray.ReadShort();

            float monPosX = byteArray.ReadFloat();
            float monPosZ = byteArray.ReadFloat();
            float monPosY = byteArray.ReadFloat();
            float monRotateY = byteArray.ReadFloat();

            var attackID = byteArray.ReadShort();
            var attackCond = byteArray.ReadByte();


            // When the monster is not found, the method returns without reading the target
            // records.
            var monster = GetMonsterTransformByIndex(monIndex);
            if (monster == null)
                return;

            monster.position = new Vector3(monPosX, monPosY, monPosZ);
            monster.eulerAngles = new Vector3(0, monRotateY, 0);


            // attackCond is used as the number of target records that follow.
            for (int i = 0; i < attackCond; ++i)
            {
                float plPosX = byteArray.ReadFloat();
                float plPosZ = byteArray.ReadFloat();
                float plPosY = byteArray.ReadFloat();
                float plRotateY = byteArray.ReadFloat();


                var pointGetCid = byteArray.ReadInt();
                short damageCondition = byteArray.ReadShort();
                var damageCount = byteArray.ReadByte();


                List<int> damageList = new List<int>();
                for (int d = 0; d < damageCount; ++d)
                {
                    int damage = byteArray.ReadInt();
                    damageList.Add(damage);
                }
                // A missing player skips only the apply step; its record, damage list included,
                // has already been read, so the next record starts at the right place.
                var playerData = GetPlayerAndMultiTransform(pointGetCid);


                if (playerData == null)
                    continue;

                playerData.position = new Vector3(plPosX, plPosY, plPosZ);
                playerData.eulerAngles = new Vector3(0, plRotateY, 0);
                var condition = Constants.ToEnum<eDamageCondition>(damageCondition);
                processPlayerDamage(playerData, monster, damageList, null, condition, pointGetCid);
            }
        }
    }

    /// <summary>
    /// 몬스터 스킬 시전 중
    /// </summary>
    /// <param name="sfsobject"></param>
    private void onDungeonRoomCastMonsterSkill(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
    }
    #region 던전 움직임 네트워크

    /// <summary>
    /// Every packet on this channel starts with the sender's int cid and a byte event type, and the
    /// rest of the buffer is handed to the handler for that type. A cid with no MultiCharacter or
    /// FriendData, or an event type outside the three listed cases, is dropped.
    /// </summary>
    private void onDungeonRoomAllSend(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (!IsDungeonPlaying)
            return;
        
        var byteArray = sfsobject.GetByteArray("1");
        var pointGetCid = byteArray.ReadInt();
        var eventType = byteArray.ReadByte();

        var rotationData = GetMultiCharacterData(pointGetCid);

        if (rotationData == null)
            return;

        var info = rotationData.FriendData;
        if (info == null)
            return;

        switch ((ServerEventType)eventType)
        {
            case ServerEventType.ChannelRoom_Dash:
                onChannelRoomDash(rotationData, byteArray);
                break;
            case ServerEventType.BreakFall: //Dungeon Playing
                onDungeonPlayerBreakFall(rotationData, byteArray);
                break;
            case ServerEventType.DUNGEONROOM_CHAT:
                onDungunRoomChatMessage(rotationData, byteArray);
                break;
        }
    }

    /// <summary>
    /// Writes the header (character id and ChannelRoom_Dash) followed by direction, duration, speed
    /// and delay as four floats, in the order onChannelRoomDash reads them.
    /// </summary>
    public void SendDash(float dirY, float duration = 0.4f, float speed = 9.0f, float delay = 0.0f)
    {
        if (!IsDungeonPlaying)
            return;

        var byteArray = new ByteArray();
        int dashPlayerCharID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;

        // In PvP the sender id is the active tag character's index rather than the account's
        // character id.
        if (DGType == DungeonType.PvP)
            dashPlayerCharID = ActivePlayerPvPTagCharInfo.CharIndex;

        byteArray.WriteInt(dashPlayerCharID);  //player CharcterID
        byteArray.WriteByte((byte)ServerEventType.ChannelRoom_Dash);    //event Type
        byteArray.WriteFloat(dirY);    //DirY
        byteArray.WriteFloat(duration);    //duration
        byteArray.WriteFloat(speed);    //speed
        byteArray.WriteFloat(delay);    //delay

        var sfsobject = SFSObject.NewInstance();
        sfsobject.PutByteArray("1", byteArray);
        Protocol.REQUEST_DUNGEONROOM_ALLSEND.Send(sfsobject);
    }

    /// <summary>
    /// Reads the four dash floats after the header that onDungeonRoomAllSend has already read, and
    /// replays the dash on that character's multiplayer object.
    /// </summary>
    void onChannelRoomDash(MultiCharacter data, ByteArray byteArray)
    {
        if (!IsDungeonPlaying)
            return;

        float dirY = byteArray.ReadFloat();
        float duration = byteArray.ReadFloat();
        float speed = byteArray.ReadFloat();
        float delay = byteArray.ReadFloat();

        data.mMulti.OnDashEvent(dirY, duration, speed, delay);
    }

    /// <summary>
    /// Breakfall packet: header, then the time in hundredths of a second as a short, then the two
    /// floats of playerPostion.
    /// </summary>
    public void SendPlayerBreakFall(float time, Vector2 playerPostion)
    {
        if (!IsDungeonPlaying)
            return;

        var byteArray = new ByteArray();

        var breakFallCharacterID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;

        if (DGType == DungeonType.PvP)
            breakFallCharacterID = ActivePlayerPvPTagCharInfo.CharIndex;


        byteArray.WriteInt(breakFallCharacterID);
        byteArray.WriteByte((byte)ServerEventType.BreakFall);    //event Type
        // The cast truncates: 0.357 s becomes 35 and is read back as 0.35 s; values above 327.67 s
        // do not fit in a short.
        byteArray.WriteShort((short)(time * 100));
        byteArray.WriteFloat(playerPostion.x);
        byteArray.WriteFloat(playerPostion.y);

        var sfsobject = SFSObject.NewInstance();
        sfsobject.PutByteArray("1", byteArray);
        Protocol.REQUEST_DUNGEONROOM_ALLSEND.Send(sfsobject);
    }

    void onDungeonPlayerBreakFall(MultiCharacter data, ByteArray byteArray)
    {
        if (!IsDungeonPlaying)
            return;

        // Reverses the scaling in SendPlayerBreakFall: a stored 35 becomes 0.35 seconds.
        float time = byteArray.ReadShort() / 100.0f;
        float posX = byteArray.ReadFloat();
        // The second float of the Vector2 that was sent is used as the Z coordinate.
        float posZ = byteArray.ReadFloat();

        data.mMulti.OnBreakFall(time, posX, posZ);
    }

    /// <summary>
    /// Unlike the other send methods, this one puts each field directly on the SFSObject under keys
    /// "1" to "4" instead of inside a ByteArray under "1".
    /// </summary>
    public void SendSkillAttackTest(float dirY, int skillNumber)
    {
        if (!IsDungeonPlaying)
            return;

        var sfsobject = SFSObject.NewInstance();
        sfsobject.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
        sfsobject.PutByte("2", (byte)ServerEventType.SkillAttack);
        sfsobject.PutFloat("3", dirY);
        sfsobject.PutInt("4", skillNumber);
        Protocol.REQUEST_DUNGEONROOM_ALLSEND.Send(sfsobject);
    }

    /// <summary>
    /// Uses the same direct-key layout as SendSkillAttackTest, with the attack key, combo index and
    /// combo number under keys "4" to "6".
    /// </summary>
    public void SendChainComboAttackTest(float dirY, byte attackKey, byte ComboIndex, byte ComboNumber)
    {
        if (!IsDungeonPlaying)
            return;

        var sfsobject = SFSObject.NewInstance();
        sfsobject.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
        sfsobject.PutByte("2", (byte)ServerEventType.ChainComboAttack);
        sfsobject.PutFloat("3", dirY);
        sfsobject.PutByte("4", attackKey);
        sfsobject.PutByte("5", ComboIndex);
        sfsobject.PutByte("6", ComboNumber);
        Protocol.REQUEST_DUNGEONROOM_ALLSEND.Send(sfsobject);
    }
    
    /// <summary>
    /// Reads the skill event from flat SFSObject keys, where "5", "6" and "7" carry x, z and y.
    /// </summary>
    void onDungunRoomSkillAttack(MultiCharacter data, SFSObject sfsobject)
    {
        if (data == null)
            return;

        float dirY = sfsobject.GetFloat("3");
        int skillID = sfsobject.GetInt("4");
        float posX = sfsobject.GetFloat("5");
        float posZ = sfsobject.GetFloat("6");
        float posY = sfsobject.GetFloat("7");

        data.mMulti.OnSkillAttackEvent(dirY, posX, posY, posZ, skillID);
    }

    /// <summary>
    /// Reads the chain combo from flat keys "3" to "9", with the position in x, z, y order under
    /// "7" to "9".
    /// </summary>
    void onDungunRoomChainComboAttak(MultiCharacter data, SFSObject sfsobject)
    {
        if (data == null)
            return;

        float dirY = sfsobject.GetFloat("3");
        byte attackKey = sfsobject.GetByte("4");
        byte attackIndex = sfsobject.GetByte("5");
        byte attackNumber = sfsobject.GetByte("6");
        float posX = sfsobject.GetFloat("7");
        float posZ = sfsobject.GetFloat("8");
        float posY = sfsobject.GetFloat("9");

        data.mMulti.OnChainComboAttakEvent(dirY, posX, posY, posZ, attackKey,
                                                        attackIndex, attackNumber);
    }
    
    /// <summary>
    /// 클라이언트에서 채팅 메시지를 보냄.
    /// </summary>
    /// <param name="message"></param>
    public void SendChatMessage(string message)
    {
        // The message is written with WriteUTF after the usual cid and event header. The local
        // chat UI gets the same message right away with cid 0 and the local player name, so the
        // sender sees it without waiting for a reply.
        if (!IsDungeonPlaying)
            return;

        ByteArray byteArray = new ByteArray();
        byteArray.WriteInt(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);    //player cid
        byteArray.WriteByte((byte)ServerEventType.DUNGEONROOM_CHAT);    //event Type
        byteArray.WriteUTF(message);

        var sfsobject = SFSObject.NewInstance();
        sfsobject.PutByteArray("1", byteArray);
        Protocol.REQUEST_DUNGEONROOM_ALLSEND.Send(sfsobject);

        NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(new ChattingManager.ChatData(ChattingManager.eChatVariety.Party,
                message, SaveDataManager.Instance.m_PlayerName, 0));
    }
    
    /// <summary>
    /// 서버로 부터 리시브 한 채팅 메시지
    /// </summary>
    /// <param name="data"></param>
    /// <param name="byteArray"></param>
    void onDungunRoomChatMessage(MultiCharacter data, ByteArray byteArray)
    {
        // Shows the text in the sender's speech bubble and adds it to the party chat log under
        // that character's name and cid.
        if (data == null)
            return;

        string message = byteArray.ReadUTF();    //message
        data.mMulti.SetChatBox(message);

        NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(new ChattingManager.ChatData(ChattingManager.eChatVariety.Party,
                message, data.CharBattleInfo.name, data.CharBattleInfo.cid));
    }
    #endregion

    #region 몬스터 타겟 변경 처리
    /// <summary>
    /// Keeps only the most recent target choice for each monster index: an existing entry is
    /// overwritten in place, so when several changes happen before a flush, only the last one is
    /// sent.
    /// </summary>
    public void AddMonsterSendTargetDics(short monIndex, int cid, byte state, int firstCid)
    {
        if (monsterSendTargetDics.ContainsKey(monIndex))
        {
            monsterSendTargetDics[monIndex].cid = cid;
            monsterSendTargetDics[monIndex].state = state;
            monsterSendTargetDics[monIndex].firstCid = firstCid;
        }
        else
        {
            monsterSendTargetDics.Add(monIndex, new MonsterTargetData(cid, state, firstCid));
        }
    }


    /// <summary>
    /// Queues a target change instead of sending it. In an Event dungeon it is dropped when either
    /// the target or the first target has no cid; in other dungeon types a -1 cid is queued as it
    /// is.
    /// </summary>
    public void SendDungeonMonsterTargetChange(Transform trans, Transform target, byte state, Transform firstTarget)
    {
        if (!IsDungeonPlaying)
            return;

        short monIndex = GetMonsterIndexByTransform(trans);
        if (monIndex == -1)
            return;

        int cid = getCIDPlayerTransform(target);
        if (DGType == DungeonType.Event && cid == -1)
            return;

        int fcid = getCIDPlayerTransform(firstTarget);
        if (DGType == DungeonType.Event && fcid == -1)
            return;

        AddMonsterSendTargetDics(monIndex, cid, state, fcid);
    }

    /// <summary>
    /// Loops forever and flushes the queue every 3.5 seconds; it stops only when the coroutine is
    /// stopped.
    /// </summary>
    private IEnumerator SendDungeonMonsterTargerChange()
    {
        while (true)
        {
            yield return new WaitForSeconds(3.5f);
            SendDungeonMonsterTargetChange();
        }
    }

    /// <summary>
    /// Writes 11 bytes per monster (short index, int cid, byte state, int first cid) and clears the
    /// queue. The request is sent even when the queue is empty, just without key "1".
    /// </summary>
    public void SendDungeonMonsterTargetChange()
    {
        var byteArray = new ByteArray();
        if (monsterSendTargetDics.Count != 0)
        {
            foreach (var monIndex in monsterSendTargetDics.Keys)
            {
                byteArray.WriteShort(monIndex);
                byteArray.WriteInt(monsterSendTargetDics[monIndex].cid);
                byteArray.WriteByte(monsterSendTargetDics[monIndex].state);
                byteArray.WriteInt(monsterSendTargetDics[monIndex].firstCid);
            }
            monsterSendTargetDics.Clear();
        }

        var sfsObject = SFSObject.NewInstance();

        if (byteArray.Length != 0)
        {
            sfsObject.PutByteArray("1", byteArray);
        }
        Protocol.REQUEST_DUNGEONROOM_ALLSEND_AI.Send(sfsObject);
    }

    /// <summary>
    /// Splits the buffer into fixed 11-byte records, matching the layout
    /// SendDungeonMonsterTargetChange writes. For example, a 33-byte buffer yields 3 records. Each
    /// monster found is given its new target and first target through NormalAI or BossAI.
    /// </summary>
    private void onRequestDungeonRoomAllSendAI(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (!IsDungeonPlaying)
            return;


        if (!sfsobject.ContainsKey("1"))
            return;

        var byteArray = sfsobject.GetByteArray("1");
        if (byteArray.Length == 0)
            return;

        var dataCount = byteArray.Length / (2 + 4 + 1 + 4);
        for (int i = 0; i < dataCount; ++i)
        {
            short monIndex = byteArray.ReadShort();
            int cid = byteArray.ReadInt();
            byte state = byteArray.ReadByte();
            int firstCid = byteArray.ReadInt();   //firstTarget

            var monster = GetMonsterTransformByIndex(monIndex);
            if (monster == null)
            {
                continue;
            }
            // In an Event dungeon, a cid of -1 takes the monster out of the AI list instead of
            // retargeting it.
            if (DGType == DungeonType.Event && cid == -1)
            {
                RemoveMonsterAIList(monIndex);
                continue;
            }

            var control = monster.GetComponent<AI>();
            if (control == null)
            {
                continue;
            }
            var target = getTransfromPlayerCID(cid);
            var firstTarget = getTransfromPlayerCID(firstCid);

            // The AI component is tried as NormalAI first and then as BossAI; any other AI subtype
            // is left unchanged.
            var ai = control as NormalAI;
            if (ai != null)
            {
                ai.OnNormalTargetChange(target, state, firstTarget);
                continue;
            }

            var bossAi = control as BossAI;
            if (bossAi != null)
            {
                bossAi.OnBossTargetChange(target, state, firstTarget);
                continue;
            }
        }
    }
    #endregion

    #region AI 등록

    /// <summary>
    /// Key "3" carries the affected monster indices. Each one is removed from the AI list and then
    /// added again with the hate value from "2". A monster whose Transform cannot be found stays
    /// removed.
    /// </summary>
    private void onResultChangeAgro(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (!sfsobject.ContainsKey("1"))
            return;

        int cid = sfsobject.GetInt("1");
        int hateDic = sfsobject.GetInt("2");
        var monsterIndex = sfsobject.GetShortArray("3");

        for (int i = 0; i < monsterIndex.Length; ++i)
        {
            this.RemoveMonsterAIList(monsterIndex[i]);

            var transform = GetMonsterTransformByIndex(monsterIndex[i]);
            if (transform == null)
                continue;

            AddMonsterAIList(hateDic, monsterIndex[i], transform);
        }
    }
    #endregion

    #region Player + HP / MP

    /// <summary>
    /// In PvP, up to two players are updated in one packet: keys "6","2","3","4","5" for one and
    /// "60","20","30","40","50" for the other, each applied only when its cid key is present.
    /// Outside PvP, keys "1" to "5" are read with no presence check.
    /// </summary>
    private void onPlayerPlusHPMP(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (_DGType == DungeonType.PvP)
        {
            if (sfsobject.ContainsKey("6"))
                setPlayerPlusHPMP(sfsobject.GetShort("6"), sfsobject.GetInt("2"), sfsobject.GetInt("3"), sfsobject.GetInt("4"), sfsobject.GetInt("5"));

            if (sfsobject.ContainsKey("60"))
                setPlayerPlusHPMP(sfsobject.GetShort("60"), sfsobject.GetInt("20"), sfsobject.GetInt("30"), sfsobject.GetInt("40"), sfsobject.GetInt("50"));

        }
        else
        {
            setPlayerPlusHPMP(sfsobject.GetInt("1"), sfsobject.GetInt("2"),
                                                  sfsobject.GetInt("3"), sfsobject.GetInt("4"), sfsobject.GetInt("5"));
        }
    }

    /// <summary>
    /// In PvP the max HP and MP bonuses are added straight to PlayerHealth. Otherwise they go
    /// through CharacterStatus and are applied by UpdateStatus. Mana is adjusted at once, while
    /// health is adjusted by a coroutine.
    /// </summary>
    private void setPlayerPlusHPMP(int currentCid, int iPlusMaxHP, int iPlusMaxMP, int iPlusHP, int iPlusMP,
            int curHP=0,int curMP=0)
    {
        Transform player = GetPlayerAndMultiTransform(currentCid);
        if (player == null)
            return;

        FriendData friendData = player.GetComponent<FriendData>();
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        CharacterStatus status = player.GetComponent<CharacterStatus>();
        if (_DGType == DungeonType.PvP)
        {
            health.MaxHealth += iPlusMaxHP;
            health.MaxMana += iPlusMaxMP;
        }
        else
        {
            status.FinalStatus.PlusHPMP(iPlusMaxHP, iPlusMaxMP);
            health.UpdateStatus(false);
        }
        
        // A positive curMP pulls the result onto the server value: with CurMana 40, curMP 50 and
        // iPlusMP 10, the adjustment becomes 20 and mana ends at 60. Both callers in this file
        // leave curMP and curHP at 0, which skips this step.
        if (curMP > 0 && health.CurMana != curMP)
        {
            iPlusMP += (curMP-health.CurMana);
        }
        health.AdjustCurrentMana(iPlusMP, false);

        StartCoroutine(settingPlayerPlusHPMP(health, iPlusHP, curHP, friendData));
    }

    /// <summary>
    /// Waits in 0.1 second steps while CurHealth plus the bonus would exceed MaxHealth. After about
    /// 300 checks (roughly 30 seconds) it applies the bonus anyway. It exits without applying
    /// anything if the dungeon stops or the health component is gone.
    /// </summary>
    private IEnumerator settingPlayerPlusHPMP(PlayerHealth playerHealth, int iPlusHP, int curHP, FriendData friendData)
    {
        int plusHP = 0;

        int count = 0;
        while (true)
        {
            if (!IsDungeonPlaying || playerHealth == null)
                yield break;

            if (count++ > 300) break;

            plusHP = iPlusHP;
            // The curHP correction is recomputed on every pass, so it follows health changes that
            // happen during the wait.
            if (curHP > 0 && playerHealth.CurHealth != curHP)
            {
                plusHP += (curHP - playerHealth.CurHealth);
            }
            if (playerHealth.CurHealth + plusHP > playerHealth.MaxHealth)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                break;
            }
        }
        playerHealth.AdjustCurrentHealth(plusHP, friendData, true, false, true);
    }
    #endregion

    #region Feathers

    /// <summary>
    /// Revives a player with absolute values: the max HP and MP are set, not added, and then
    /// current HP and MP are adjusted by the values from keys "4" and "5".
    /// </summary>
    private void onPlayerFeathers(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        int current_cid = sfsobject.GetInt("1");
        int iMaxHP = sfsobject.GetInt("2");
        int iMaxMP = sfsobject.GetInt("3");
        int iHP = sfsobject.GetInt("4");
        int iMP = sfsobject.GetInt("5");

        Transform player = GetPlayerAndMultiTransform(current_cid);
        if (player == null)
            return;

        PlayerAnimation anim = player.GetComponent<PlayerAnimation>();

        // The local character plays the player resurrection animation, while every other character
        // plays the AI version.
        if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID == current_cid)
        {
            anim.Resurrection();
        }
        else
        {
            anim.AIResurrection();
        }

        PlayerHealth health = player.GetComponent<PlayerHealth>();
        CharacterStatus status = player.GetComponent<CharacterStatus>();

        status.FinalStatus.SetHPMP(iMaxHP, iMaxMP);
        health.UpdateStatus(false);
        health.AdjustCurrentHealth(iHP, null, true, false, true);
        health.AdjustCurrentMana(iMP, false);
        
        // When the revived player is the local one and a stage result UI is open, that UI is
        // destroyed and the control UI is shown again once the destroy finishes.
        if(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID == current_cid &&
            Script.UI.Base.UIManagerSingleton<Script.UI.StageResult.StageResultUIManager>.IsCreated)
        {
            Script.UI.Base.UIManagerSingleton<Script.UI.StageResult.StageResultUIManager>.DestroyUI(
                () =>
                {
                    Script.UI.Base.UIManagerSingleton<Script.UI.Control.ControlUIManager>.Instance.SetVisible(true);
                }
            );
        }
    }
    #endregion

    private void onPlayerRegenHPMP(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        int current_cid = sfsobject.GetInt("1");
        int iHP = sfsobject.GetInt("2");
        int iMP = sfsobject.GetInt("3");

        // In PvP, a short under key "4" replaces the cid from key "1" when it is present.
        if (DGType == DungeonType.PvP && sfsobject.ContainsKey("4"))
        {
            current_cid = sfsobject.GetShort("4");
        }

        Transform player = GetPlayerAndMultiTransform(current_cid);
        if (player == null)
            return;

        PlayerHealth health = player.GetComponent<PlayerHealth>();

        // HP and MP from the packet are passed to the same adjust methods that onPlayerFeathers
        // uses for current health and mana.
        health.AdjustCurrentHealth(iHP, null, true, false, true);
        health.AdjustCurrentMana(iMP, false);
    }
}
