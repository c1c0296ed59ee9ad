/*
 * Partial MultiDungeonManager code that keeps the multiplayer dungeon's lookup tables for
 * monsters, remote characters and PvP tag teams, and applies several server results to them.
 * Server replies arrive as SFSObject payloads with short string keys, and the onResult handlers
 * and GetMultiCharacterData read them to update characters, stage rounds, mission state or the
 * multiCharDatas map. monsterDics maps a monster index to its transform and attack points,
 * playerMonsterAIDics maps a character id to the monsters listed under that player, and
 * pvpTagCharInfoTeams maps a team's first character id to its members keyed by position. Lookups
 * mostly scan these dictionaries linearly and return null or -1 when nothing matches. In PvP the
 * local player is identified by its tag character index rather than the saved character id, so
 * id-to-transform lookups branch on DGType.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{

    /// <summary>
    /// Applies a level-up result to whichever character it names, local or remote. The payload
    /// carries the character id, the new level, new maximum HP and MP, and current HP and MP, and
    /// the handler writes them onto that character's status and health components.
    /// </summary>
    private void onResultCharLevelupInfo(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsobject, ResultCode rCode)
    {
        int cid = sfsobject.GetInt("1");
        int level = sfsobject.GetInt("2");
        int hp = sfsobject.GetInt("3");
        int mp = sfsobject.GetInt("4");
        int cur_hp = sfsobject.GetInt("5");
        int cur_mp = sfsobject.GetInt("6");
        int state = sfsobject.GetInt("7");

        // The id is resolved through the same PvP-aware lookup used elsewhere, so an id for a
        // character that has no spawned object gives null and the whole update is dropped.
        Transform targetTrans = GetPlayerAndMultiTransform(cid);

        if (targetTrans == null)
        {
            return;
        }

        CharacterStatus status = targetTrans.GetComponent<CharacterStatus>();

        // The local character rebuilds its status from its own data, while a remote one only gets
        // its displayed level changed through FriendData.
        if (cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
        {
            status.ReadStatus(true);
        }
        else
        {
            FriendData friendData = targetTrans.GetComponent<FriendData>();
            friendData.UpdateLevel(level);
        }

        PlayerHealth playerHealth = targetTrans.GetComponent<PlayerHealth>();
        // The new maxima are written before the current values are applied, so the health
        // component works against the raised limits when it adjusts current HP and MP.
        status.FinalStatus.SetHPMP(hp, mp);
        playerHealth.UpdateStatus(false);
        playerHealth.AdjustCurrentHealth(cur_hp, null, true, false, true);
        playerHealth.AdjustCurrentMana(cur_mp, false);
    }

    #region Monster 

    #region Monster Transfrom

    /// <summary>
    /// Registers a spawned monster under its index. A repeated index is ignored, so the first
    /// transform registered for an index stays until it is removed.
    /// </summary>
    public void AddMonsterTransform(short index, Transform trans)
    {
        if (monsterDics.ContainsKey(index))
        {
            return;
        }
        EnemyStatus es = trans.GetComponent<EnemyStatus>();
        List<Transform> attackDistancePT = new List<Transform>();
        // Probes for child points named p_pt_attack1 through p_pt_attack9; missing ones are
        // skipped, so the list holds only the points that exist, in numeric order, and may be
        // empty.
        for (int i = 1; i <= 9; i++)
        {
            Transform ttrans = trans.FindChild("p_pt_attack" + i);
            if (ttrans != null)
            {
                attackDistancePT.Add(ttrans);
            }
        }
        monsterDics.Add(index, new Multi.Object.MonsterAttackDistanceData(trans, attackDistancePT));
    }

    public void RemoveMonsterByIndex(short index)
    {
        if (!monsterDics.ContainsKey(index))
        {
            return;
        }
        monsterDics.Remove(index);
    }

    public List<Transform> GetMonsterTransformList()
    {
        List<Transform> transList = new List<Transform>();
        Multi.Object.MonsterAttackDistanceData data;
        foreach (Multi.Object.MonsterAttackDistanceData _data in monsterDics.Values)
        {
            data = _data;
            transList.Add(data.MonsterTransform);
        }
        return transList;
    }

    /// <summary>
    /// Reverse lookup by linear scan over all registered monsters; -1 is the not-found value, which
    /// the short key type allows.
    /// </summary>
    public short GetMonsterIndexByTransform(Transform trans)
    {
        short index;
        foreach (short value in monsterDics.Keys)
        {
            index = value;
            if (monsterDics[index].MonsterTransform == trans)
            {
                return index;
            }
        }
        return -1;
    }

    public Transform GetMonsterTransformByIndex(short index)
    {
        if (monsterDics.ContainsKey(index))
        {
            return monsterDics[index].MonsterTransform;
        }
        return null;
    }

    /// <summary>
    /// Destroys the GameObject of every registered monster and then empties the map, so the
    /// transforms must not be used after this call. Unity's Destroy takes effect at the end of the
    /// frame, not at once.
    /// </summary>
    public void ResetMonsterList()
    {
        if (monsterDics == null || monsterDics.Count == 0)
        {
            return;
        }
        Multi.Object.MonsterAttackDistanceData data;
        foreach (Multi.Object.MonsterAttackDistanceData _data in monsterDics.Values)
        {
            data = _data;
            if (data != null && data.MonsterTransform != null)
            {
                Destroy(data.MonsterTransform.gameObject);
            }
        }
        monsterDics.Clear();
    }

    public bool ContainsMonsterIndex(short index)
    {
        return monsterDics.ContainsKey(index);
    }

    public bool ContainsMonsterTransform(Transform trans)
    {
        foreach (KeyValuePair<short, Multi.Object.MonsterAttackDistanceData> item in monsterDics)
        {
            if (item.Value.MonsterTransform == trans)
            {
                return true;
            }
        }
        return false;
    }
    #endregion


    #region AI MonsterList


    /// <summary>
    /// Gets the per-player monster map, creating and storing an empty one on first use. Because of
    /// this, even read-only queries below add an entry for any character id they are asked about.
    /// </summary>
    private Dictionary<short, Transform> getPlayerMonsterAIDics(int playerCID)
    {
        if (!playerMonsterAIDics.ContainsKey(playerCID))
            playerMonsterAIDics.Add(playerCID, new Dictionary<short, Transform>());
        return playerMonsterAIDics[playerCID];
    }

    /// <summary>
    /// Nulls each entry, clears the inner map and drops the player's key. The loop walks a copy of
    /// the keys, so the writes into the dictionary do not touch the collection being enumerated.
    /// </summary>
    private void removePlayerMonsterAIDics(int playerCID)
    {
        if (!playerMonsterAIDics.ContainsKey(playerCID))
            return;
        short index;
        foreach (short _index in new List<short>(playerMonsterAIDics[playerCID].Keys))
        {
            index = _index;
            playerMonsterAIDics[playerCID][index] = null;
        }
        playerMonsterAIDics[playerCID].Clear();
        playerMonsterAIDics.Remove(playerCID);

    }

    /// <summary>
    /// Lists a monster under one player; an index already listed under that player is left as it
    /// was. The same index can still be listed under a different player.
    /// </summary>
    public void AddMonsterAIList(int cid, short index, Transform monTrans)
    {
        Dictionary<short, Transform> curDic = getPlayerMonsterAIDics(cid);
        if (curDic.ContainsKey(index))
        {
            return;
        }
        curDic.Add(index, monTrans);
    }

    public void RemoveMonsterAIList(int cid, short index)
    {
        Dictionary<short, Transform> curDic = getPlayerMonsterAIDics(cid);
        if (!curDic.ContainsKey(index))
        {
            return;
        }
        curDic.Remove(index);
    }

    /// <summary>
    /// Removes an index without knowing its player. It stops at the first player map that holds the
    /// index, so an index listed under two players is taken only from whichever comes first in
    /// enumeration order.
    /// </summary>
    public void RemoveMonsterAIList(short index)
    {
        foreach (int cid in playerMonsterAIDics.Keys)
        {
            if (playerMonsterAIDics[cid].ContainsKey(index))
            {
                playerMonsterAIDics[cid].Remove(index);
                break;
            }
        }
    }

    public void RemoveAllMonsterAIList()
    {
        if (playerMonsterAIDics == null || playerMonsterAIDics.Count == 0)
        {
            return;
        }
        playerMonsterAIDics.Clear();
    }

    /// <summary>
    /// Returns the index of the given transform within one player's map, or -1. The
    /// getPlayerMonsterAIDics call is what guarantees the key exists for the direct indexing in the
    /// loop.
    /// </summary>
    public short GetMonsterIndexMonsterAIList(int cid, Transform trans)
    {
        Dictionary<short, Transform> curDic = getPlayerMonsterAIDics(cid);
        short index;
        foreach (short _index in playerMonsterAIDics[cid].Keys)
        {
            index = _index;
            if (playerMonsterAIDics[cid][index] == trans)
            {
                return index;
            }
        }
        return -1;
    }

    /// <summary>
    /// Searches every player's map and returns the transform from the first one that lists the
    /// index, or null.
    /// </summary>
    private Transform GetMonsterTransformMonsterAIList(short monsterIndex)
    {

        foreach (int cid in playerMonsterAIDics.Keys)
        {
            if (playerMonsterAIDics[cid].ContainsKey(monsterIndex))
            {
                return playerMonsterAIDics[cid][monsterIndex];
            }
        }
        return null;
    }

    public bool IsMonsterAIList(int cid, short index)
    {
        Dictionary<short, Transform> curDic = getPlayerMonsterAIDics(cid);
        return curDic.ContainsKey(index);
    }

    public bool IsMyMonsterAIList(Transform trans)
    {
        return IsMonsterAIList(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, trans);
    }

    /// <summary>
    /// Matches by transform value rather than by index, which is a linear search of that player's
    /// map.
    /// </summary>
    public bool IsMonsterAIList(int cid, Transform trans)
    {
        Dictionary<short, Transform> curDic = getPlayerMonsterAIDics(cid);
        return curDic.ContainsValue(trans);
    }

    /// <summary>
    /// The local client counts as controlling a monster either when no dungeon is being played or
    /// when the monster is listed under the local character id.
    /// </summary>
    public bool IsMyPlayerAIMonsterControl(Transform monTrans)
    {
        if (!IsDungeonPlaying || IsMonsterAIList(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, monTrans))
        {
            return true;
        }
        return false;
    }

    #endregion
    #endregion


    #region Dungeon Stage

    /// <summary>
    /// In mission dungeons a stage change shows the portal of the zone the mission data reports as
    /// current. In other dungeons the round counter advances only when the payload carries key "1",
    /// and listeners get the new round number.
    /// </summary>
    private void onResultDungeonChangeStage(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsobject, ResultCode rCode)
    {
        if (DGType == DungeonType.Mission)
        {
            Multi.Object.MissionZoneInfo nextZone = missionDataInfo.GetCurrentZoneInfoData();
            nextZone.ShowPortal();
        }
        else
        {
            if (sfsobject.ContainsKey("1"))
            {
                float millSeconds = sfsobject.GetInt("1");
                dungeonStageRoundIndex++;
                if (OnDungeonStageRoundChangeEvent != null)
                    OnDungeonStageRoundChangeEvent(dungeonStageRoundIndex);
            }
        }
    }
    /// <summary>
    /// Mission dungeons take the clear type from key "1", defaulting to 1, close the pause window
    /// if it is open and mark the mission complete. Other dungeons report rewards through the
    /// completion event.
    /// </summary>
    private void onResultDungeonEndStage(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsobject, ResultCode rCode)
    {
        if (DGType == DungeonType.Mission)
        {
            int stageClearType = 1;
            if (sfsobject.ContainsKey("1"))
            {
                stageClearType = sfsobject.GetInt("1");
            }
            if (Script.UI.Base.UIManagerSingleton<Script.UI.Battle.BattleUIManager>.IsCreated && Script.UI.Base.UIManagerSingleton<Script.UI.Battle.BattleUIManager>.Instance.GetWindow<Script.UI.Battle.BattlePauseWindow>().IsShow)
            {
                Script.UI.Base.UIManagerSingleton<Script.UI.Battle.BattleUIManager>.Instance.GetWindow<Script.UI.Battle.BattlePauseWindow>().ShowWindow(false);
            }
            missionDataInfo.IsComplete = true;
        }
        else
        {
            // Rewards stay zero on a failed result, and the completion event is still raised with
            // those zeros.
            int gold = 0, stone = 0 , recentDining = 0;
            if (isSuccess)
            {
                int recentDungeonPlayTime = sfsobject.GetInt("1");
                gold = sfsobject.GetInt("2");
                stone = sfsobject.GetInt("3");
                recentDining = sfsobject.GetInt("4");
            }
            if (OnDungeonPlayerCompleteEvent != null)
            {
                OnDungeonPlayerCompleteEvent(gold, stone, recentDining);
            }
        }
    }
    #endregion

    #region Multi Character 

    /// <summary>
    /// Builds a MultiCharacter from one remote character's payload. Named keys give position,
    /// facing, name, guild, image and optional PvP, rank, item and skill data, while the "app" int
    /// array carries the core values in a fixed order.
    /// </summary>
    public Multi.Object.MultiCharacter GetMultiCharacterData(Sfs2X.Entities.Data.ISFSObject isfs)
    {
        string nickName = isfs.GetUtfString("n");
        float fx = isfs.GetFloat("x");
        float fy = isfs.GetFloat("y");
        float fz = isfs.GetFloat("z");
        float dirY = isfs.GetFloat("D");
        byte gender = isfs.GetByte("e");
        string guildName = isfs.GetUtfString("g");
        // Key "t" is optional; without it the character is recorded as not marked, value 0.
        byte is_trialtower_char = (isfs.ContainsKey("t")) ? isfs.GetByte("t") : (byte)0;
        string imgUrl = isfs.GetUtfString("i");

        int[] appInfo = isfs.GetIntArray("app");

        DCharBattleInfo cbInfo = new DCharBattleInfo();
        Multi.Object.MultiCharacter data = new Multi.Object.MultiCharacter();
        data.CharBattleInfo = cbInfo;
        // The pre-increment reads walk "app" in order: 0 cid, 1 job, 2 gender, 3 HP, 4 SP, 5
        // STATE, 6 level, 7 face, 8 hair, 9 hair colour and 10 to 13 the four equip skills. The
        // optional key reads in between do not move i, so the array needs at least 14 entries.
        int i = -1;
        cbInfo.cid =appInfo[++i];
        cbInfo.job =(byte)appInfo[++i];
        cbInfo.gender =(byte)appInfo[++i];

        if (isfs.ContainsKey("pi"))
        {
            data.CharIndex = isfs.GetInt("pi");
            cbInfo.CharIndex = data.CharIndex;
            Constants.Log("pi : ", data.CharIndex);
        }
        if (isfs.ContainsKey("r"))
        {
            data.RankPoint = isfs.GetInt("r");
            // Attack and defence are read only when rank key "r" is present, so those three keys
            // are expected together.
            data.AttackInt = isfs.GetInt("a");
            data.DefenseInt = isfs.GetInt("de");           
        }

        data.HP =appInfo[++i];
        data.SP =appInfo[++i];
        data.STATE =appInfo[++i];

        cbInfo.level = (byte)appInfo[++i];
        cbInfo.face =appInfo[++i];
        cbInfo.hair =appInfo[++i];
        cbInfo.hair_color =(byte)appInfo[++i];
        // C# evaluates arguments left to right, so the four skills are taken from positions 10,
        // 11, 12 and 13 in that order.
        cbInfo.AddEquipSkill(appInfo[++i],appInfo[++i],appInfo[++i],appInfo[++i]);
        if (isfs.ContainsKey("items"))
        {
            Sfs2X.Entities.Data.ISFSArray DCharItems = isfs.GetSFSArray("items");
            int itemCnt = DCharItems.Count;
            for (int _i = 0; _i < itemCnt; _i++)
            {
                // Items are built with the gender already read from "app", so that field must be
                // set before this loop runs.
                cbInfo.AddItem(new DCharItem(DCharItems.GetSFSObject(_i), cbInfo.gender));
            }
        }
        if (isfs.ContainsKey("skills"))
        {
            Sfs2X.Entities.Data.ISFSArray DCharSkills = isfs.GetSFSArray("skills");

            int skillCnt = DCharSkills.Count;
            for (int _i = 0; _i < skillCnt; _i++)
            {
                cbInfo.char_skill_levels.Add(new DCharSkillLevel(DCharSkills.GetSFSObject(_i)));
            }
        }

        cbInfo.name = nickName;
        cbInfo.GuildName = guildName;
        cbInfo.is_trialtower_char = is_trialtower_char;

        data.ImgURL = imgUrl;
        data.fX = fx;
        data.fY = fy;
        data.fZ = fz;
        data.DIR = dirY;
        return data;
    }

    /// <summary>
    /// Adds each payload entry to multiCharDatas keyed by cid, keeping the first entry for a cid
    /// already present. With isPlayerMine set, the local character's own entry is left out. Every
    /// entry is parsed before the duplicate check.
    /// </summary>
    public void SetMultiCharacterDatas(Sfs2X.Entities.Data.ISFSArray sfsArray, bool isPlayerMine = false)
    {
        for (int i = 0; i < sfsArray.Count; i++)
        {
            Sfs2X.Entities.Data.ISFSObject isfs = sfsArray.GetSFSObject(i);

            Multi.Object.MultiCharacter data = GetMultiCharacterData(isfs);

            if (!multiCharDatas.ContainsKey(data.CharBattleInfo.cid))
            {
                if (isPlayerMine)
                {
                    if (data.CharBattleInfo.cid != SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
                    {
                        multiCharDatas.Add(data.CharBattleInfo.cid, data);
                    }
                }
                else
                {
                    multiCharDatas.Add(data.CharBattleInfo.cid, data);
                }
            }
        }
    }

    /// <summary>
    /// Compares against the name on the spawned FriendData, so characters that have data but no
    /// spawned object never match.
    /// </summary>
    public bool isDungeonPlayerMultiInMultiCharacter(string characterName)
    {
        int cid;
        foreach (int _cid in multiCharDatas.Keys)
        {
            cid = _cid;
            if (multiCharDatas[cid].FriendData == null)
            {
                continue;
            }
            if (multiCharDatas[cid].FriendData.CharacterName == characterName)
            {
                return true;
            }
        }
        return false;
    }

    public Multi.Object.MultiCharacter GetMultiCharacterData(int cid)
    {
        if (!multiCharDatas.ContainsKey(cid))
            return null;
        return multiCharDatas[cid];
    }

    /// <summary>
    /// Returns the cid that owns the given transform, or -1, by scanning FriendData transforms;
    /// entries without FriendData are skipped.
    /// </summary>
    public int GetMultiCharacterTransform(Transform cidTrans)
    {
        int cid;
        foreach (int _cid in multiCharDatas.Keys)
        {
            cid = _cid;
            if (multiCharDatas[cid].FriendData == null)
            {
                continue;
            }
            if (multiCharDatas[cid].FriendData.transform == cidTrans)
            {
                return cid;
            }
        }
        return -1;
    }

    /// <summary>
    /// The local player maps to its PvP tag character index in PvP and to its saved character id
    /// otherwise, matching the id space GetPlayerAndMultiTransform expects.
    /// </summary>
    public int GetPlayerAndMultiCID(Transform cidTrans)
    {
        if (playerTransfrom == cidTrans)
        {
            if (DGType == DungeonType.PvP)
            {
                return PlayerPvPTagCharInfo.CharIndex;
            }
            else
            {
                return SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
            }
        }
        return GetMultiCharacterTransform(cidTrans);
    }

    /// <summary>
    /// Resolves an id to a transform: the local player first, then remote data through mMulti. In
    /// PvP the local check uses the tag character index and returns the CharacterManager player
    /// transform; otherwise it compares the saved character id and returns playerTransfrom.
    /// </summary>
    public Transform GetPlayerAndMultiTransform(int cid)
    {
        if (DGType == DungeonType.PvP)
        {
            if (cid == PlayerPvPTagCharInfo.CharIndex)
            {
                return CharacterManager.Instance.PlayerTransform;
            }
        }
        else
        {
            if (cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
            {
                return playerTransfrom;
            }
        }

        Multi.Object.MultiCharacter data = GetMultiCharacterData(cid);
        if (data == null || data.mMulti == null)
        {
            return null;
        }
        return data.mMulti.transform;
    }

    /// <summary>
    /// Collects the local player first, then each remote character that has FriendData and whose
    /// PlayerHealth is not dead. playerTransfrom must be set with a PlayerHealth component before
    /// calling.
    /// </summary>
    public List<Transform> GetAlivePlayerAndMultiTransform()
    {
        List<Transform> listTrans = new List<Transform>();

        if (!playerTransfrom.GetComponent<PlayerHealth>().IsDie)
        {
            listTrans.Add(playerTransfrom);
        }

        int cid;
        foreach (int _cid in multiCharDatas.Keys)
        {
            cid = _cid;
            if (multiCharDatas[cid].FriendData != null && !multiCharDatas[cid].FriendData.GetComponent<PlayerHealth>().IsDie)
            {
                listTrans.Add(multiCharDatas[cid].FriendData.transform);
            }
        }
        return listTrans;
    }

    /// <summary>
    /// Marks each spawned remote character so it survives the next scene load; entries without
    /// FriendData are skipped.
    /// </summary>
    public void SetMultiCharacterDontDestroyOnLoad()
    {
        int cid;
        foreach (int _cid in multiCharDatas.Keys)
        {
            cid = _cid;
            if (multiCharDatas[cid].FriendData != null)
            {
                DontDestroyOnLoad(multiCharDatas[cid].FriendData.gameObject);
            }
        }
    }

    /// <summary>
    /// Switches gravity on or off for every spawned remote character through its PlayerMovement
    /// component.
    /// </summary>
    public void SetMultiCharactersIgnoreGravity(bool isActive)
    {
        int cid;
        foreach (int _cid in multiCharDatas.Keys)
        {
            cid = _cid;
            if (multiCharDatas[cid].FriendData != null)
            {
                multiCharDatas[cid].FriendData.GetComponent<PlayerMovement>().IgnoreGravity = isActive;
            }
        }
    }
    #endregion


    #region PvP Tag

    /// <summary>
    /// Builds the tag teams from a flat list of character ids. Every UserMaxCount-th entry starts a
    /// team and becomes its key. With UserMaxCount of 3 and ids 10,11,12,20,21,22, team 10 gets
    /// positions 1 to 3 and team 20 gets positions 4 to 6, with 10 and 20 flagged main. Each id is
    /// parsed with int.Parse, which throws on text that is not an integer.
    /// </summary>
    public void SetPvPTagCharData(string[] splitsIndexUsers)
    {
        if (splitsIndexUsers == null || splitsIndexUsers.Length == 0)
        {
            return;
        }
        int teamCid = 0;
        for (int i = 0; i < splitsIndexUsers.Length; i++)
        {
            bool isIndexFirstTeam = (i % UserMaxCount == 0);
            // The position is the entry's place in the whole list plus one, not reset per team, so
            // positions are distinct across the teams built by one call.
            int teamIndex = i + 1;
            int _cid = int.Parse(splitsIndexUsers[i]);
            if (isIndexFirstTeam)
            {
                teamCid = _cid;
                if (!pvpTagCharInfoTeams.ContainsKey(teamCid))
                {
                    pvpTagCharInfoTeams.Add(teamCid, new Dictionary<int, Multi.Object.PvPTagCharInfo>());
                }
            }
            // A team whose first id is 0 gets a map but no members, and every entry that follows
            // in that group is skipped.
            if (teamCid == 0)
            {
                continue;
            }
            // A position already present in this team is logged and skipped, which happens when
            // the same list is applied twice.
            if (pvpTagCharInfoTeams[teamCid].ContainsKey(teamIndex))
            {
                Constants.LogError("ERROR!! MultiDungeonManager.SetPvPTagCharData");
                continue;
            }
            pvpTagCharInfoTeams[teamCid].Add(teamIndex, new Multi.Object.PvPTagCharInfo(teamCid, (short)teamIndex, _cid, teamCid == _cid));
        }
    }

    /// <summary>
    /// Unlike the other list getters, an unknown team gives null here rather than an empty list.
    /// </summary>
    public List<Multi.Object.PvPTagCharInfo> GetPvPTagCharInfosforMainCid(int mainCid)
    {
        if (!pvpTagCharInfoTeams.ContainsKey(mainCid))
        {
            return null;
        }
        List<Multi.Object.PvPTagCharInfo> charInfos = new List<Multi.Object.PvPTagCharInfo>();
        Multi.Object.PvPTagCharInfo charInfo;
        foreach (Multi.Object.PvPTagCharInfo charInfoData in pvpTagCharInfoTeams[mainCid].Values)
        {
            charInfo = charInfoData;
            charInfos.Add(charInfo);
        }
        return charInfos;
    }

    public List<Multi.Object.PvPTagCharInfo> GetPvPTagCharInfoOthersforMainCid(int mainCid)
    {
        List<Multi.Object.PvPTagCharInfo> charInfos = new List<Multi.Object.PvPTagCharInfo>();
        foreach (int curMainCid in pvpTagCharInfoTeams.Keys)
        {
            if (mainCid == curMainCid)
            {
                continue;// 자신 넘어 가기 
            }
            foreach (int cIndex in pvpTagCharInfoTeams[curMainCid].Keys)
            {
                charInfos.Add(pvpTagCharInfoTeams[curMainCid][cIndex]);
            }
        }
        return charInfos;
    }

    /// <summary>
    /// Gathers active members from every team; with SetChangeActivePvPTagchar keeping at most one
    /// active per team, this is at most one per team.
    /// </summary>
    public List<Multi.Object.PvPTagCharInfo> GetPvPTagCharInfoActives()
    {
        List<Multi.Object.PvPTagCharInfo> charInfos = new List<Multi.Object.PvPTagCharInfo>();
        foreach (int curMainCid in pvpTagCharInfoTeams.Keys)
        {
            foreach (int cIndex in pvpTagCharInfoTeams[curMainCid].Keys)
            {
                if (pvpTagCharInfoTeams[curMainCid][cIndex].IsActive)
                {
                    charInfos.Add(pvpTagCharInfoTeams[curMainCid][cIndex]);
                }
            }
        }
        return charInfos;
    }

    public List<Multi.Object.PvPTagCharInfo> GetPvPTagCharInfoActiveOthersforMainCid(int mainCid)
    {
        List<Multi.Object.PvPTagCharInfo> charInfos = new List<Multi.Object.PvPTagCharInfo>();
        foreach (int curMainCid in pvpTagCharInfoTeams.Keys)
        {
            if (mainCid == curMainCid)
            {
                continue;// 자신 넘어 가기 
            }
            foreach (int cIndex in pvpTagCharInfoTeams[curMainCid].Keys)
            {
                if (pvpTagCharInfoTeams[curMainCid][cIndex].IsActive)
                {
                    charInfos.Add(pvpTagCharInfoTeams[curMainCid][cIndex]);
                }
            }
        }
        return charInfos;
    }

    /// <summary>
    /// Returns the member of that team flagged main, which is the one whose cid equals the team
    /// key, or null.
    /// </summary>
    public Multi.Object.PvPTagCharInfo GetPvPTagCharInfoforMainCid(int mainCid)
    {
        if (!pvpTagCharInfoTeams.ContainsKey(mainCid))
        {
            return null;
        }
        foreach (int cIndex in pvpTagCharInfoTeams[mainCid].Keys)
        {
            if (pvpTagCharInfoTeams[mainCid][cIndex].IsMain)
            {
                return pvpTagCharInfoTeams[mainCid][cIndex];
            }
        }
        return null;
    }

    public List<Multi.Object.PvPTagCharInfo> GetMainPvPTagCharInfos()
    {
        List<Multi.Object.PvPTagCharInfo> charInfos = new List<Multi.Object.PvPTagCharInfo>();
        foreach (int mainCid in pvpTagCharInfoTeams.Keys)
        {
            foreach (int cIndex in pvpTagCharInfoTeams[mainCid].Keys)
            {
                if (pvpTagCharInfoTeams[mainCid][cIndex].IsMain)
                {
                    charInfos.Add(pvpTagCharInfoTeams[mainCid][cIndex]);
                }
            }
        }
        return charInfos;
    }

    public Multi.Object.PvPTagCharInfo GetPvPTagCharInfoforMainCidCid(int mainCid, int cid)
    {
        if (!pvpTagCharInfoTeams.ContainsKey(mainCid))
        {
            return null;
        }
        foreach (int cIndex in pvpTagCharInfoTeams[mainCid].Keys)
        {
            if (cid == pvpTagCharInfoTeams[mainCid][cIndex].Cid)
            {
                return pvpTagCharInfoTeams[mainCid][cIndex];
            }
        }
        return null;
    }
    /// <summary>
    /// Searches all teams for a position; since positions do not repeat across the teams built by
    /// one SetPvPTagCharData call, the first match is the only one.
    /// </summary>
    public Multi.Object.PvPTagCharInfo GetPvPTagCharInfoforCIndex(int cIndex)
    {
        foreach (int mainCid in pvpTagCharInfoTeams.Keys)
        {
            foreach (int _cIndex in pvpTagCharInfoTeams[mainCid].Keys)
            {
                if (_cIndex == cIndex)
                {
                    return pvpTagCharInfoTeams[mainCid][_cIndex];
                }
            }
        }
        return null;
    }
    public Multi.Object.PvPTagCharInfo GetPvPTagCharInfoforCIndex(int mainCid, int charIndex)
    {
        if (!pvpTagCharInfoTeams.ContainsKey(mainCid))
        {
            return null;
        }
        if (!pvpTagCharInfoTeams[mainCid].ContainsKey(charIndex))
        {
            return null;
        }
        return pvpTagCharInfoTeams[mainCid][charIndex];
    }

    /// <summary>
    /// Returns the first active member of the team in enumeration order, or null when none is
    /// active.
    /// </summary>
    public Multi.Object.PvPTagCharInfo GetPvPTagCharInfoActive(int MainCid)
    {
        if (!pvpTagCharInfoTeams.ContainsKey(MainCid))
        {
            return null;
        }
        foreach (int cIndex in pvpTagCharInfoTeams[MainCid].Keys)
        {
            if (pvpTagCharInfoTeams[MainCid][cIndex].IsActive)
            {
                return pvpTagCharInfoTeams[MainCid][cIndex];
            }
        }
        return null;
    }

    /// <summary>
    /// Makes the member at the given position the only active one in the team. A position that is
    /// not in the team leaves every member inactive.
    /// </summary>
    public void SetChangeActivePvPTagchar(int MainCid, int activeCharIndex)
    {
        if (!pvpTagCharInfoTeams.ContainsKey(MainCid))
        {
            return;
        }
        foreach (int cIndex in pvpTagCharInfoTeams[MainCid].Keys)
        {
            if (cIndex == activeCharIndex)
            {
                pvpTagCharInfoTeams[MainCid][cIndex].IsActive = true;
            }
            else
            {
                pvpTagCharInfoTeams[MainCid][cIndex].IsActive = false;
            }
        }
    }

    #endregion
}
