using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using Multi.Object;
using Script.Data.Manager;
using Script.Data.Quest;
using Script.Data.Stage;
using Script.GameSystem.Manager;
using Script.UI.MessageBox;
using Script.UI.Town;

/// <summary>
/// The core of the multiplayer dungeon: the state the other parts read and write, their events,
/// the handlers they register with the protocols, and the room's life from invitation or
/// matching through the scene load to leaving.
///
/// Messages this part reads and writes (keys of the SFSObjects):
/// REQUEST_CREATE_DUNGEON_DAILY  send "1" quest id, "2" members; reply "1" room index.
/// RESULT_DUNGEON_REQUEST_FRIEND "1" room index, "2" sender cid, "3" sender server,
///                               "4" sender account key, "5" sender name, "6" quest id.
/// REQUEST_DUNGEON_DAILY_ACCEPT_INVITE / _REJECT_INVITE  send "1".."4" as above; the accept
///                               reply carries "1" room index, "2" own slot, "3" the other members.
/// REQUEST_MATCH_DUNGEON_DAILY, _RAID, _MISSION  reply "1" queue number.
/// REQUEST_CANCEL_MATCHING       send "1" queue number.
/// RESULT_DUNGEON_LOAD           "1" dungeon type, "2" quest id, "3" members (character objects),
///                               "4" mission data (byte array), "5" spawn rounds (array of "1"
///                               index, "2" max spawn, "3" start, "4" end, "5" HP rate, "6" monster
///                               ids, "7" AIs, "8" grades, "9" levels).
/// RESULT_DUNGEON_MATCH_PVP      "1" quest id, "2" characters per team, "3" cids in team order
///                               ("1,2,3,4,5,6"), "4" members keyed by tag index.
/// REQUEST_DUNGEON_LOAD_COMPLETE(_PVP), MISSION_NEWTWORK_NEXT_ZONE_READY  reply, once everyone
///                               has loaded: "1" random seed, "2" cids that run monster AI.
/// RESULT_OUT_DUNGEON_USER       "1" cid.
/// RESULT_JOIN_DUNGEONROOM       "1" the member who came into the room (as the members above).
/// RESULT_DUNGEON_INVITE_REJECT  "1" cid of the friend who turned the invitation down.
/// MISSION_NEWTWORK_CHOICEFORK   "1" road index; MISSION_NEWTWORK_NEXT_ZONE "1" portal index,
///                               reply "1" next zone.
/// Pet skills ("pt" of REQUEST_DUNGEONROOM_ATTACK): "1" owner cid, "2" HP and "3" MP healed.
/// </summary>
public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{
	#region Invite Data
	/// <summary>
	/// A raid invitation as the town window keeps it until the player answers.
	/// </summary>
	public struct DungeonInviteData
	{
		public int roomIndex;
		public int senderCID;
		public string senderServer;
		public string senderAccountKey;
		public string charName;
		public int questID;

		public void SetData(int roomIndex, int senderCID, string senderServer, string senderAccountKey, string charName, int questID)
		{
			this.roomIndex = roomIndex;
			this.senderCID = senderCID;
			this.senderServer = senderServer;
			this.senderAccountKey = senderAccountKey;
			this.charName = charName;
			this.questID = questID;
		}
	}
	#endregion

	#region Events
	public event TagMatchOutRoom OnTagMatchOutRoom;
	public event TagMatchOutRoomDelay OnTagMatchOutRoomDelay;
	public event TagMatchReadyFinished OnTagMatchReadyFinished;
	public event MatchDungeonDailyEvent OnMatchDungeonDailyEvent;
	public event MatchCancelEvent OnMatchCancelEvent;
	public event _onSpawnMonster OnSpawnMonster;
	public event MonsterFirstTargetChangeEvent OnMonsterFirstTargetChangeEvent;
	public event DungeonLoadCompleteEvent OnDungeonLoadCompleteEvent;
	public event dungeonStageRoundChangeEvent OnDungeonStageRoundChangeEvent;
	public event dungeonPlayComplete OnDungeonPlayerCompleteEvent;
	public event OutDungeonUserEvent OnOutDungeonUserEvent;
	public event InDungeonUserEvent OnInDungeonUserEvent;
	public event DungeonInviteRejectEvent OnDungeonInviteRejectEvent;
	public event dungeonRoomOutEvent OnDungeonRoomOutEvent;
	#endregion

	#region State
	/// <summary>
	/// Tenths of a second the tag match end waits for the last blows before it goes on anyway.
	/// </summary>
	private const int RESULT_LIMIT_TIME = 50;

	/// <summary>
	/// Seconds between repeats of the load-complete message while the others are still loading.
	/// </summary>
	private const float LOAD_COMPLETE_RESEND_TIME = 5f;

	/// <summary>
	/// Distance between the characters lined up by SetPositionMultiPlayerGOAll.
	/// </summary>
	private const float LINE_UP_SPACE = 1f;

	private DungeonType _DGType = DungeonType.None;

	public DungeonType DGType
	{
		get { return _DGType; }
	}

	public DungeonState DGState { get; private set; }

	public bool IsDungeonPlaying
	{
		get { return DGState == DungeonState.DungeonPlaying; }
	}

	public bool IsMissionDungeonPlaying
	{
		get { return IsDungeonPlaying && DGType == DungeonType.Mission; }
	}

	/// <summary>
	/// Set when the player gives the dungeon up; cleared when the dungeon is left.
	/// </summary>
	public bool IsDungeonPlay_GiveUp { get; private set; }

	/// <summary>
	/// The room's shared seed: every client draws the same random numbers from it.
	/// </summary>
	public int RandomSeed { get; private set; }

	/// <summary>
	/// Characters each player brings to a tag match.
	/// </summary>
	public int UserMaxCount { get; private set; }

	/// <summary>
	/// The local player's character.
	/// </summary>
	public Transform playerTransfrom
	{
		get { return CharacterManager.Instance != null ? CharacterManager.Instance.PlayerTransform : null; }
	}

	private PlayerFollowCamera playerFollowCamera;

	private PlayerFollowCamera mPlayerFllowCamera
	{
		get
		{
			if (playerFollowCamera == null)
				playerFollowCamera = FindObjectOfType<PlayerFollowCamera>();
			return playerFollowCamera;
		}
	}

	/// <summary>
	/// The other players' characters by cid (by tag index in a tag match).
	/// </summary>
	private Dictionary<int, MultiCharacter> multiCharDatas = new Dictionary<int, MultiCharacter>();

	public Dictionary<int, MultiCharacter> MultiCharDatas
	{
		get { return multiCharDatas; }
	}

	private Dictionary<short, MonsterAttackDistanceData> monsterDics = new Dictionary<short, MonsterAttackDistanceData>();
	private Dictionary<int, Dictionary<short, Transform>> playerMonsterAIDics = new Dictionary<int, Dictionary<short, Transform>>();
	private Dictionary<int, List<MonsterAttackData>> playerDamageDics = new Dictionary<int, List<MonsterAttackData>>();
	private Dictionary<int, List<short>> ballAttackMonsterDamageDic = new Dictionary<int, List<short>>();
	private Dictionary<short, MonsterTargetData> monsterSendTargetDics = new Dictionary<short, MonsterTargetData>();
	private Dictionary<int, Dictionary<int, PvPTagCharInfo>> pvpTagCharInfoTeams = new Dictionary<int, Dictionary<int, PvPTagCharInfo>>();
	private List<SpawnMonsterWaveData> spawnMonsterWaveDatas = new List<SpawnMonsterWaveData>();
	private List<SpawnConfigData> spawnConfigDatas = new List<SpawnConfigData>();
	private MissionDataInfo missionDataInfo = new MissionDataInfo();

	/// <summary>
	/// Cids of the players whose clients run the monsters' AI, in the order monsters are dealt
	/// to them.
	/// </summary>
	private List<int> missionAIManagerList = new List<int>();

	private int dungeonStageRoundIndex;
	private byte attackType;
	private byte moveCounter = 1;

	private int roomIndex;
	private int dungeonQuestID;
	private string dungeonSceneName;
	#endregion

	#region Unity
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		DGState = DungeonState.None;
	}

	void Start()
	{
		Protocol.RESULT_MONSTER_SENDDATA.AddEvent(onMonsterSendData);
		Protocol.RESULT_CORE_BOSSDAMAGE.AddEvent(onRaidCoreBossDamage);
		Protocol.RESULT_RAID_DUNGEON_END.AddEvent(onRaidDungeonEnd);
		Protocol.REQUEST_CONSUME_CASHITEM_PVP.AddEvent(onRequestConsumeCashItemPvP);
		Protocol.RESULT_DUNGEON_LOAD_PVP.AddEvent(onResultDungeonLoadPvP);
		Protocol.RESULT_DUNGEON_LOAD_PVP.AddEvent(onDungeonLoadPvPScene);
		Protocol.REQUEST_CHOICE_RANDOMITEM.AddEvent(onChoiseRandItemPvPTagMatch);
		Protocol.REQUEST_DUNGEONROOM_END_PVP.AddEvent(onSendDungeonRoomEndPvPTagMatch);
		Protocol.REQUEST_DUNGEONROOM_MOVE_USER.AddEvent(onDungeonRoomMoveUser);
		Protocol.REQUEST_DUNGEONROOM_ATTACK.AddEvent(onDungeonRoomAttack);
		Protocol.MISSION_NEWTWORK_ATTACKTRAP.AddEvent(onMissionNewtworkAttackTrap);
		Protocol.MISSION_NEWTWORK_DAMAGETRAP.AddEvent(onMissionNewtworkDamageTrap);
		Protocol.REQUEST_DUNGEONROOM_MONSTERSKILL.AddEvent(onDungeonRoomMonsterSkill);
		Protocol.REQUEST_DUNGEONROOM_CAST_MONSTERSKILL.AddEvent(onDungeonRoomCastMonsterSkill);
		Protocol.REQUEST_DUNGEONROOM_ALLSEND.AddEvent(onDungeonRoomAllSend);
		Protocol.REQUEST_DUNGEONROOM_ALLSEND_AI.AddEvent(onRequestDungeonRoomAllSendAI);
		Protocol.RESULT_CHANAGE_AGRO.AddEvent(onResultChangeAgro);
		Protocol.RESULT_USER_PLUSHPMP.AddEvent(onPlayerPlusHPMP);
		Protocol.RESULT_USER_FEATHERS.AddEvent(onPlayerFeathers);
		Protocol.RESULT_HPMP_REGEN.AddEvent(onPlayerRegenHPMP);
		Protocol.RESULT_CHAR_LEVELUP_INFO.AddEvent(onResultCharLevelupInfo);
		Protocol.RESULT_DUNGEONROOM_CHANGESTAGE.AddEvent(onResultDungeonChangeStage);
		Protocol.RESULT_DUNGEONROOM_ENDSTAGE.AddEvent(onResultDungeonEndStage);
		Protocol.RESULT_DOTDAMAGE.AddEvent(onMonsterDotDamage);
		Protocol.RESULT_SKILL_WAITTIME.AddEvent(onResultSKillWaitTime);

		Protocol.RESULT_DUNGEON_REQUEST_FRIEND.AddEvent(onDungeonRequestFriend);
		Protocol.REQUEST_MATCH_DUNGEON_DAILY.AddEvent(onMatchDungeon);
		Protocol.REQUEST_MATCH_DUNGEON_RAID.AddEvent(onMatchDungeon);
		Protocol.REQUEST_MATCH_DUNGEON_MISSION.AddEvent(onMatchDungeon);
		Protocol.REQUEST_CANCEL_MATCHING.AddEvent(onMatchCancel);
		Protocol.REQUEST_OUT_DUNGEON_DAILY.AddEvent(onOutDungeonDaily);
		Protocol.RESULT_OUT_DUNGEON_USER.AddEvent(onOutDungeonUser);
		Protocol.RESULT_JOIN_DUNGEONROOM.AddEvent(onJoinDungeonRoom);
		Protocol.RESULT_DUNGEON_INVITE_REJECT.AddEvent(onDungeonInviteReject);
		Protocol.RESULT_DUNGEON_LOAD.AddEvent(onResultDungeonLoad);
		Protocol.RESULT_DUNGEON_MATCH_PVP.AddEvent(onResultDungeonMatchPvP);
		Protocol.REQUEST_DUNGEON_LOAD_COMPLETE.AddEvent(onDungeonLoadComplete);
		Protocol.REQUEST_DUNGEON_LOAD_COMPLETE_PVP.AddEvent(onDungeonLoadComplete);
		Protocol.MISSION_NEWTWORK_NEXT_ZONE_READY.AddEvent(onDungeonLoadComplete);
		Protocol.MISSION_NEWTWORK_CHOICEFORK.AddEvent(onMissionNewWorkChoiceFork);
		Protocol.MISSION_NEWTWORK_NEXT_ZONE.AddEvent(onMissionNewtrokNextZone);
	}

	void OnDestroy()
	{
		Protocol.RESULT_MONSTER_SENDDATA.RemoveEvent(onMonsterSendData);
		Protocol.RESULT_CORE_BOSSDAMAGE.RemoveEvent(onRaidCoreBossDamage);
		Protocol.RESULT_RAID_DUNGEON_END.RemoveEvent(onRaidDungeonEnd);
		Protocol.REQUEST_CONSUME_CASHITEM_PVP.RemoveEvent(onRequestConsumeCashItemPvP);
		Protocol.RESULT_DUNGEON_LOAD_PVP.RemoveEvent(onResultDungeonLoadPvP);
		Protocol.RESULT_DUNGEON_LOAD_PVP.RemoveEvent(onDungeonLoadPvPScene);
		Protocol.REQUEST_CHOICE_RANDOMITEM.RemoveEvent(onChoiseRandItemPvPTagMatch);
		Protocol.REQUEST_DUNGEONROOM_END_PVP.RemoveEvent(onSendDungeonRoomEndPvPTagMatch);
		Protocol.REQUEST_DUNGEONROOM_MOVE_USER.RemoveEvent(onDungeonRoomMoveUser);
		Protocol.REQUEST_DUNGEONROOM_ATTACK.RemoveEvent(onDungeonRoomAttack);
		Protocol.MISSION_NEWTWORK_ATTACKTRAP.RemoveEvent(onMissionNewtworkAttackTrap);
		Protocol.MISSION_NEWTWORK_DAMAGETRAP.RemoveEvent(onMissionNewtworkDamageTrap);
		Protocol.REQUEST_DUNGEONROOM_MONSTERSKILL.RemoveEvent(onDungeonRoomMonsterSkill);
		Protocol.REQUEST_DUNGEONROOM_CAST_MONSTERSKILL.RemoveEvent(onDungeonRoomCastMonsterSkill);
		Protocol.REQUEST_DUNGEONROOM_ALLSEND.RemoveEvent(onDungeonRoomAllSend);
		Protocol.REQUEST_DUNGEONROOM_ALLSEND_AI.RemoveEvent(onRequestDungeonRoomAllSendAI);
		Protocol.RESULT_CHANAGE_AGRO.RemoveEvent(onResultChangeAgro);
		Protocol.RESULT_USER_PLUSHPMP.RemoveEvent(onPlayerPlusHPMP);
		Protocol.RESULT_USER_FEATHERS.RemoveEvent(onPlayerFeathers);
		Protocol.RESULT_HPMP_REGEN.RemoveEvent(onPlayerRegenHPMP);
		Protocol.RESULT_CHAR_LEVELUP_INFO.RemoveEvent(onResultCharLevelupInfo);
		Protocol.RESULT_DUNGEONROOM_CHANGESTAGE.RemoveEvent(onResultDungeonChangeStage);
		Protocol.RESULT_DUNGEONROOM_ENDSTAGE.RemoveEvent(onResultDungeonEndStage);
		Protocol.RESULT_DOTDAMAGE.RemoveEvent(onMonsterDotDamage);
		Protocol.RESULT_SKILL_WAITTIME.RemoveEvent(onResultSKillWaitTime);

		Protocol.RESULT_DUNGEON_REQUEST_FRIEND.RemoveEvent(onDungeonRequestFriend);
		Protocol.REQUEST_MATCH_DUNGEON_DAILY.RemoveEvent(onMatchDungeon);
		Protocol.REQUEST_MATCH_DUNGEON_RAID.RemoveEvent(onMatchDungeon);
		Protocol.REQUEST_MATCH_DUNGEON_MISSION.RemoveEvent(onMatchDungeon);
		Protocol.REQUEST_CANCEL_MATCHING.RemoveEvent(onMatchCancel);
		Protocol.REQUEST_OUT_DUNGEON_DAILY.RemoveEvent(onOutDungeonDaily);
		Protocol.RESULT_OUT_DUNGEON_USER.RemoveEvent(onOutDungeonUser);
		Protocol.RESULT_JOIN_DUNGEONROOM.RemoveEvent(onJoinDungeonRoom);
		Protocol.RESULT_DUNGEON_INVITE_REJECT.RemoveEvent(onDungeonInviteReject);
		Protocol.RESULT_DUNGEON_LOAD.RemoveEvent(onResultDungeonLoad);
		Protocol.RESULT_DUNGEON_MATCH_PVP.RemoveEvent(onResultDungeonMatchPvP);
		Protocol.REQUEST_DUNGEON_LOAD_COMPLETE.RemoveEvent(onDungeonLoadComplete);
		Protocol.REQUEST_DUNGEON_LOAD_COMPLETE_PVP.RemoveEvent(onDungeonLoadComplete);
		Protocol.MISSION_NEWTWORK_NEXT_ZONE_READY.RemoveEvent(onDungeonLoadComplete);
		Protocol.MISSION_NEWTWORK_CHOICEFORK.RemoveEvent(onMissionNewWorkChoiceFork);
		Protocol.MISSION_NEWTWORK_NEXT_ZONE.RemoveEvent(onMissionNewtrokNextZone);
	}

	/// <summary>
	/// The dungeon scene has loaded: the server is told, and told again until everyone has
	/// loaded. Back in town or title, a dungeon still held is let go.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if (DGState == DungeonState.DungeonSceanLoadStart && LoadingManager.loadedLevelName == dungeonSceneName)
		{
			DGState = DungeonState.DungeonSceanLoadEnd;
			StopCoroutine("checkSendDungeonLoadCompleteWait");
			StartCoroutine("checkSendDungeonLoadCompleteWait");
			return;
		}

		if ((LoadingManager.LevelIsTown || LoadingManager.LevelIsTitle) && DGType != DungeonType.None && DGState != DungeonState.DungeonRoom
			&& DGState != DungeonState.Matching && DGState != DungeonState.MatchingReady)
		{
			resetDungeon();
		}
	}
	#endregion

	#region Characters
	/// <summary>
	/// The local player's own entry of the tag teams: the main entry of the team led by the
	/// player's character.
	/// </summary>
	public PvPTagCharInfo PlayerPvPTagCharInfo
	{
		get { return GetPvPTagCharInfoforMainCid(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID); }
	}

	/// <summary>
	/// The character of the player's team that fights now.
	/// </summary>
	private PvPTagCharInfo ActivePlayerPvPTagCharInfo
	{
		get
		{
			PvPTagCharInfo mine = PlayerPvPTagCharInfo;
			return mine != null ? GetPvPTagCharInfoActive(mine.MainCid) : null;
		}
	}

	/// <summary>
	/// Every tag character of every team, by tag index.
	/// </summary>
	public List<PvPTagCharInfo> GetPvPTagCharInfoAll()
	{
		List<PvPTagCharInfo> charInfos = new List<PvPTagCharInfo>();
		foreach (Dictionary<int, PvPTagCharInfo> team in pvpTagCharInfoTeams.Values)
			charInfos.AddRange(team.Values);
		charInfos.Sort((a, b) => a.CharIndex.CompareTo(b.CharIndex));
		return charInfos;
	}

	/// <summary>
	/// True for a character of the player's own tag team other than the player's main one that
	/// fights now: the joystick drives it.
	/// </summary>
	public bool IsJoystickMultiPlayer(Transform trans)
	{
		if (trans == null || DGType != DungeonType.PvP)
			return false;

		PvPTagCharInfo mine = PlayerPvPTagCharInfo;
		PvPTagCharInfo active = ActivePlayerPvPTagCharInfo;
		if (mine == null || active == null || active.CharIndex == mine.CharIndex)
			return false;

		return trans == getTransfromPlayerCID(active.CharIndex);
	}

	/// <summary>
	/// Freezes or frees the tag characters that fight now, other than the local player's.
	/// </summary>
	public void SetActivePvPTagInfosPause(bool isPause)
	{
		if (DGType != DungeonType.PvP)
			return;

		foreach (PvPTagCharInfo info in GetPvPTagCharInfoActives())
		{
			Transform trans = getTransfromPlayerCID(info.CharIndex);
			if (trans == null || trans == playerTransfrom)
				continue;

			PlayerMovement movement = trans.GetComponent<PlayerMovement>();
			if (movement != null)
				movement.isControllable = !isPause;
		}
	}

	private bool isLocalCID(int cid)
	{
		if (DGType == DungeonType.PvP)
		{
			PvPTagCharInfo mine = PlayerPvPTagCharInfo;
			return mine != null && cid == mine.CharIndex;
		}
		return cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
	}

	/// <summary>
	/// The character with the cid (tag index in a tag match), the local player's included; null
	/// when unknown.
	/// </summary>
	private Transform getTransfromPlayerCID(int cid)
	{
		if (isLocalCID(cid))
			return playerTransfrom;

		MultiCharacter data = GetMultiCharacterData(cid);
		if (data == null || data.FriendData == null)
			return null;
		return data.FriendData.transform;
	}

	/// <summary>
	/// The cid of the character, the local player's included; -1 when unknown.
	/// </summary>
	private int getCIDPlayerTransform(Transform trans)
	{
		if (trans == null)
			return -1;
		return GetPlayerAndMultiCID(trans);
	}

	/// <summary>
	/// Builds the other players' characters that are not built yet, where the server placed them.
	/// </summary>
	private void CreateMultiPlayerGOAll()
	{
		foreach (MultiCharacter data in multiCharDatas.Values)
			createMultiPlayerGO(data, new Vector3(data.fX, data.fY, data.fZ), Quaternion.Euler(0f, data.DIR, 0f));
	}

	/// <summary>
	/// Builds the tag characters of every team except the player's main one, out of sight; the
	/// tag match scene places them. They are kept across the scene load.
	/// </summary>
	private void CreateMultiPlayerGoAllPvPTagMatch()
	{
		Vector3 away = new Vector3(-5000f, -5000f, -5000f);
		foreach (KeyValuePair<int, MultiCharacter> pair in multiCharDatas)
		{
			if (isLocalCID(pair.Key))
				continue;
			createMultiPlayerGO(pair.Value, away, Quaternion.identity);
		}
	}

	/// <summary>
	/// Gives every tag character, the player's included, its equipped pet.
	/// </summary>
	private void CreateAllPetPvPTagMatch()
	{
		foreach (MultiCharacter data in multiCharDatas.Values)
		{
			if (data.FriendData != null && data.FriendData.GetEquipPet() != null)
				PetManager.Instance.CreatePet(data.FriendData);
		}

		FriendData player = CharacterManager.Instance.Player != null ? CharacterManager.Instance.Player.GetComponent<FriendData>() : null;
		if (player != null && player.GetEquipPet() != null)
			PetManager.Instance.CreatePet(player);
	}

	/// <summary>
	/// Builds the other players' characters that are missing and lines them up behind the local
	/// player along the direction, facing the player's way; with playerEffect each one appears
	/// with the revival effect.
	/// </summary>
	private void SetPositionMultiPlayerGOAll(Vector3 direction, bool playerEffect = true)
	{
		Transform player = playerTransfrom;
		if (player == null)
			return;

		int slot = 0;
		foreach (MultiCharacter data in multiCharDatas.Values)
		{
			++slot;
			Vector3 position = player.position + direction.normalized * (LINE_UP_SPACE * slot);
			createMultiPlayerGO(data, position, player.rotation);
			if (data.FriendData == null)
				continue;

			Transform trans = data.FriendData.transform;
			trans.position = position;
			trans.rotation = player.rotation;

			if (playerEffect)
			{
				GameObject effect = CharacterManager.Instance.GetEffects("EF_Revival");
				if (effect != null)
					Instantiate(effect, position, Quaternion.identity);
			}
		}
	}

	private void createMultiPlayerGO(MultiCharacter data, Vector3 position, Quaternion rotation)
	{
		if (data == null || data.FriendData != null || CharacterManager.Instance == null)
			return;

		string prefabName = PlayerType.MultiPlayer.PrefabName;
		FriendData friendData;
		GameObject go;
		CharacterManager.Instance.CreateMultiPlayer(out friendData, out go, position, rotation, prefabName);
		data.FriendData = friendData;
		data.SetGameObject(go);
		friendData.SettingBattleInfo(data.CharBattleInfo);
		CharacterManager.Instance.CreateMultiPlayerNext(friendData, go, prefabName);

		// The server's HP replaces the full health the character starts with.
		PlayerHealth health = go.GetComponent<PlayerHealth>();
		if (health != null && data.HP > 0 && health.CurHealth != data.HP)
			health.AdjustCurrentHealth(data.HP - health.CurHealth, null, false, false, false);
	}

	private void destroyMultiPlayerGO(MultiCharacter data)
	{
		if (data == null || data.FriendData == null)
			return;

		if (PetManager.Instance != null)
			PetManager.Instance.DestroyPet(data.FriendData.CharacterID);
		Destroy(data.FriendData.gameObject);
		data.FriendData = null;
	}
	#endregion

	#region Spawn Rounds
	/// <summary>
	/// The spawn settings of the round now; the last round's once the rounds run out, null when
	/// the dungeon has none.
	/// </summary>
	public SpawnConfigData GetCurrentRoundSpawnConfigData()
	{
		if (spawnConfigDatas.Count == 0)
			return null;
		return spawnConfigDatas[Mathf.Clamp(dungeonStageRoundIndex, 0, spawnConfigDatas.Count - 1)];
	}

	/// <summary>
	/// Extra health of the round's monsters as a fraction (0.5 is half again).
	/// </summary>
	public float GetSpawnConfigMonsterHPper()
	{
		SpawnConfigData config = GetCurrentRoundSpawnConfigData();
		return config != null ? config.monsterHPper : 0f;
	}

	public int GetCurrentSpawnMonsterID(int selectValue)
	{
		SpawnConfigData config = GetCurrentRoundSpawnConfigData();
		return config != null ? pick(config.monsterIDs, selectValue) : 0;
	}

	public int GetCurrentSpawnMonsterAI(int selectValue)
	{
		SpawnConfigData config = GetCurrentRoundSpawnConfigData();
		return config != null ? pick(config.monsterAIs, selectValue) : 0;
	}

	public int GetCurrentSpawnMonsterGrade(int selectValue)
	{
		SpawnConfigData config = GetCurrentRoundSpawnConfigData();
		return config != null ? pick(config.monsterGrades, selectValue) : 0;
	}

	public int GetCurrentSpawnMonsterLevel(int selectValue)
	{
		SpawnConfigData config = GetCurrentRoundSpawnConfigData();
		return config != null ? pick(config.monsterLevels, selectValue) : 0;
	}

	public MonsterInfoData GetCurrentMonsterInfoData(int selectValue)
	{
		return StageDataManager.Instance.GetMonsterInfoData(GetCurrentSpawnMonsterID(selectValue));
	}

	/// <summary>
	/// The entry of the round's list the draw selects, wrapping around a shorter list.
	/// </summary>
	private static int pick(int[] values, int selectValue)
	{
		if (values == null || values.Length == 0)
			return 0;
		return values[Mathf.Abs(selectValue) % values.Length];
	}

	private static SpawnConfigData readSpawnConfig(ISFSObject obj)
	{
		SpawnConfigData config = new SpawnConfigData();
		config.index = obj.GetShort("1");
		config.maxSpawn = obj.GetShort("2");
		config.startLocationSpawns = obj.GetFloatArray("3");
		config.endLocationSpawns = obj.GetFloatArray("4");
		config.monsterHPper = obj.GetFloat("5");
		config.monsterIDs = obj.GetIntArray("6");
		config.monsterAIs = obj.GetIntArray("7");
		config.monsterGrades = obj.GetIntArray("8");
		config.monsterLevels = obj.GetIntArray("9");
		return config;
	}
	#endregion

	#region Room
	/// <summary>
	/// Opens a raid room for the quest (REQUEST_CREATE_DUNGEON_DAILY).
	/// </summary>
	public void SendCreateRaidDungeonRoom(int questID, int userMaxCount)
	{
		SFSObject sendObject = SFSObject.NewInstance();
		sendObject.PutInt("1", questID);
		sendObject.PutInt("2", userMaxCount);

		Protocol.REQUEST_CREATE_DUNGEON_DAILY.Send(sendObject, (isSuccess, sfsObject, rCode) =>
		{
			if (!isSuccess)
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
				return;
			}

			roomIndex = sfsObject.GetInt("1");
			dungeonQuestID = questID;
			UserMaxCount = userMaxCount;
			_DGType = DungeonType.Raid;
			DGState = DungeonState.DungeonRoom;
		});
	}

	/// <summary>
	/// A friend asks the player into a raid room: the town window keeps the invitation; without a
	/// town window it is turned down at once.
	/// </summary>
	private void onDungeonRequestFriend(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
			return;

		int inviteRoomIndex = sfsObject.GetInt("1");
		int senderCID = sfsObject.GetInt("2");
		string senderServer = sfsObject.GetUtfString("3");
		string senderAccountKey = sfsObject.GetUtfString("4");
		string charName = sfsObject.GetUtfString("5");
		int questID = sfsObject.GetInt("6");

		if (TownUIManager.Instance == null || DGType != DungeonType.None)
		{
			SendDungeonDailyRejectInvite(inviteRoomIndex, senderCID, senderServer, senderAccountKey);
			return;
		}

		TownUIManager.Instance.GetWindow<TownWindow>().SetRaidInvite(inviteRoomIndex, senderCID, senderServer, senderAccountKey, charName, questID);
	}

	/// <summary>
	/// Joins the inviting room; the reply opens the party window with the members already in.
	/// </summary>
	public void SendDungeonDailyAcceptInvite(DungeonInviteData inviteData)
	{
		Protocol.REQUEST_DUNGEON_DAILY_ACCEPT_INVITE.Send(inviteObject(inviteData.roomIndex, inviteData.senderCID, inviteData.senderServer, inviteData.senderAccountKey), (isSuccess, sfsObject, rCode) =>
		{
			if (!isSuccess)
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
				return;
			}

			roomIndex = sfsObject.GetInt("1");
			int myIndex = sfsObject.GetInt("2");
			ISFSArray otherCharacters = sfsObject.GetSFSArray("3");

			dungeonQuestID = inviteData.questID;
			_DGType = DungeonType.Raid;
			DGState = DungeonState.DungeonRoom;
			SetMultiCharacterDatas(otherCharacters, true);

			QuestManager.Instance.StartRaidParty(roomIndex, myIndex, otherCharacters);
		});
	}

	public void SendDungeonDailyRejectInvite(DungeonInviteData inviteData)
	{
		SendDungeonDailyRejectInvite(inviteData.roomIndex, inviteData.senderCID, inviteData.senderServer, inviteData.senderAccountKey);
	}

	/// <summary>
	/// Turns the invitation down (REQUEST_DUNGEON_DAILY_REJECT_INVITE); the server tells the
	/// inviter and sends no reply.
	/// </summary>
	public void SendDungeonDailyRejectInvite(int inviteRoomIndex, int senderCID, string senderServer, string senderAccountKey)
	{
		Protocol.REQUEST_DUNGEON_DAILY_REJECT_INVITE.Send(inviteObject(inviteRoomIndex, senderCID, senderServer, senderAccountKey));
	}

	private static SFSObject inviteObject(int inviteRoomIndex, int senderCID, string senderServer, string senderAccountKey)
	{
		SFSObject sendObject = SFSObject.NewInstance();
		sendObject.PutInt("1", inviteRoomIndex);
		sendObject.PutInt("2", senderCID);
		sendObject.PutUtfString("3", senderServer ?? string.Empty);
		sendObject.PutUtfString("4", senderAccountKey ?? string.Empty);
		return sendObject;
	}

	/// <summary>
	/// Asks for a network mission party of the quest (REQUEST_MATCH_DUNGEON_MISSION); a VIP
	/// player's request carries the flag.
	/// </summary>
	public void SendMissionStart(short questCode, int difficulty, bool isVIP)
	{
		SFSObject sendObject = SFSObject.NewInstance();
		sendObject.PutShort("1", questCode);
		sendObject.PutByte("2", (byte)difficulty);
		sendObject.PutByte("3", (byte)(isVIP ? 1 : 0));

		dungeonQuestID = questCode;
		_DGType = DungeonType.Mission;
		DGState = DungeonState.MatchingReady;
		Protocol.REQUEST_MATCH_DUNGEON_MISSION.Send(sendObject);
	}

	/// <summary>
	/// Posts an invitation to the quest's network dungeon in the chat room
	/// (REQUEST_INVITEROOM_BYCHATTING).
	/// </summary>
	public void SendInviteRoomByChatting(int questID)
	{
		SFSObject sendObject = SFSObject.NewInstance();
		sendObject.PutInt("1", questID);
		Protocol.REQUEST_INVITEROOM_BYCHATTING.Send(sendObject, (isSuccess, sfsObject, rCode) =>
		{
			if (!isSuccess)
				MessageBoxUIManager.ShowOK(rCode.Message);
		});
	}

	/// <summary>
	/// A matching request was answered: on success the room waits in the queue.
	/// </summary>
	private void onMatchDungeon(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		int queueNumber = sfsObject.ContainsKey("1") ? sfsObject.GetInt("1") : 0;
		if (isSuccess)
		{
			DGState = DungeonState.Matching;
		}
		else
		{
			if (DGState == DungeonState.MatchingReady)
				DGState = roomIndex != 0 ? DungeonState.DungeonRoom : DungeonState.None;
			if (DGState == DungeonState.None)
				_DGType = DungeonType.None;
		}

		if (OnMatchDungeonDailyEvent != null)
			OnMatchDungeonDailyEvent(rCode, queueNumber);
	}

	/// <summary>
	/// Leaves the matching queue (REQUEST_CANCEL_MATCHING); with isNotice a refusal is shown.
	/// </summary>
	public void SendMatchDungeonDailyDirectCancel(int queueNumber = 0, bool isNotice = false)
	{
		SFSObject sendObject = SFSObject.NewInstance();
		sendObject.PutInt("1", queueNumber);
		Protocol.REQUEST_CANCEL_MATCHING.Send(sendObject, (isSuccess, sfsObject, rCode) =>
		{
			if (!isSuccess && isNotice)
				MessageBoxUIManager.ShowOK(rCode.Message);
		});
	}

	private void onMatchCancel(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			DGState = roomIndex != 0 ? DungeonState.DungeonRoom : DungeonState.None;
			if (DGState == DungeonState.None)
				_DGType = DungeonType.None;
		}

		if (OnMatchCancelEvent != null)
			OnMatchCancelEvent(isSuccess);
	}

	/// <summary>
	/// Leaves the room or the dungeon (REQUEST_OUT_DUNGEON_DAILY); the callback gets the reply too.
	/// </summary>
	public void SendOutDungeonDaily(Protocol.OnSFSEvent onResult = null)
	{
		Protocol.REQUEST_OUT_DUNGEON_DAILY.Send(SFSObject.NewInstance(), onResult);
	}

	private void onOutDungeonDaily(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
			return;

		DungeonType dgType = DGType;
		resetDungeon();

		if (OnDungeonRoomOutEvent != null)
			OnDungeonRoomOutEvent(dgType);
	}

	/// <summary>
	/// Another player has left: the character goes and the monsters it ran lose their master.
	/// </summary>
	private void onOutDungeonUser(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!sfsObject.ContainsKey("1"))
			return;

		int cid = sfsObject.GetInt("1");
		MultiCharacter data = GetMultiCharacterData(cid);
		if (data == null)
			return;

		if (OnOutDungeonUserEvent != null)
			OnOutDungeonUserEvent(data, DGType);

		removePlayerMonsterAIDics(cid);
		missionAIManagerList.Remove(cid);
		destroyMultiPlayerGO(data);
		multiCharDatas.Remove(cid);
	}

	/// <summary>
	/// A friend invited has come into the room: the party shows it.
	/// </summary>
	private void onJoinDungeonRoom(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (OnInDungeonUserEvent != null && sfsObject.ContainsKey("1"))
			OnInDungeonUserEvent(new List<MultiCharacter> { GetMultiCharacterData(sfsObject.GetSFSObject("1")) }, DGType);
	}

	/// <summary>
	/// A friend invited has turned the invitation down: the party frees its place.
	/// </summary>
	private void onDungeonInviteReject(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (OnDungeonInviteRejectEvent != null && sfsObject.ContainsKey("1"))
			OnDungeonInviteRejectEvent(sfsObject.GetInt("1"));
	}

	/// <summary>
	/// Marks the dungeon given up; the tag match end then stops waiting for the last blows.
	/// </summary>
	public void SetDungeonGiveUp()
	{
		IsDungeonPlay_GiveUp = true;
	}
	#endregion

	#region Dungeon Load
	/// <summary>
	/// The room starts: the members, the mission's zones and the spawn rounds arrive, and the
	/// dungeon scene of the quest loads.
	/// </summary>
	private void onResultDungeonLoad(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			MessageBoxUIManager.ShowOK(rCode.Message);
			return;
		}

		clearDungeonData();

		_DGType = Constants.ToEnum<DungeonType>(sfsObject.GetByte("1"));
		dungeonQuestID = sfsObject.GetInt("2");

		if (sfsObject.ContainsKey("3"))
			SetMultiCharacterDatas(sfsObject.GetSFSArray("3"), true);

		if (sfsObject.ContainsKey("4"))
			missionDataInfo.Read(sfsObject.GetByteArray("4"));

		if (sfsObject.ContainsKey("5"))
		{
			ISFSArray rounds = sfsObject.GetSFSArray("5");
			for (int i = 0; i < rounds.Count; i++)
				spawnConfigDatas.Add(readSpawnConfig(rounds.GetSFSObject(i)));
		}

		loadDungeonScene();
	}

	/// <summary>
	/// A tag match was found: the teams and their characters arrive; the match waits for both
	/// players to be ready (SendConsumeCashItemPvP).
	/// </summary>
	private void onResultDungeonMatchPvP(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			MessageBoxUIManager.ShowOK(rCode.Message);
			return;
		}

		clearDungeonData();

		_DGType = DungeonType.PvP;
		dungeonQuestID = sfsObject.GetInt("1");
		UserMaxCount = Math.Max(1, sfsObject.GetInt("2"));
		SetPvPTagCharData(sfsObject.GetUtfString("3").Split(','));
		if (sfsObject.ContainsKey("4"))
			SetMultiCharacterDatas(sfsObject.GetSFSArray("4"));

		DGState = DungeonState.DungeonSceneLoadReady;
	}

	/// <summary>
	/// After the tag match characters are built (onResultDungeonLoadPvP), the scene loads.
	/// </summary>
	private void onDungeonLoadPvPScene(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (DGType == DungeonType.PvP && DGState == DungeonState.DungeonSceanLoadStart)
			loadDungeonScene();
	}

	private void loadDungeonScene()
	{
		QuestData questData = QuestDataManager.Instance.GetQuest(dungeonQuestID);
		if (questData == null)
		{
			Constants.LogError("Dungeon quest not found: ", dungeonQuestID);
			resetDungeon();
			return;
		}

		if (DGType == DungeonType.Raid)
			StageManager.Instance.StartRaid(dungeonQuestID);

		dungeonSceneName = questData.SceneName;
		DGState = DungeonState.DungeonSceanLoadStart;
		LoadingManager.Instance.LoadLevel(dungeonSceneName, E_FADE_EFFECT.FadeInOut, true);
	}

	/// <summary>
	/// Repeats the load-complete message until everyone has loaded; setDungeonLoadComplete stops
	/// it.
	/// </summary>
	private IEnumerator checkSendDungeonLoadCompleteWait()
	{
		while (DGState == DungeonState.DungeonSceanLoadEnd)
		{
			sendDungeonLoadComplete();
			yield return new WaitForSeconds(LOAD_COMPLETE_RESEND_TIME);
		}
	}

	private void sendDungeonLoadComplete()
	{
		SFSObject sendObject = SFSObject.NewInstance();
		if (DGType == DungeonType.PvP)
		{
			Protocol.REQUEST_DUNGEON_LOAD_COMPLETE_PVP.Send(sendObject);
		}
		else if (DGType == DungeonType.Mission && missionDataInfo.CurrentZone > 1)
		{
			sendObject.PutShort("1", missionDataInfo.CurrentZone);
			Protocol.MISSION_NEWTWORK_NEXT_ZONE_READY.Send(sendObject);
		}
		else
		{
			Protocol.REQUEST_DUNGEON_LOAD_COMPLETE.Send(sendObject);
		}
	}

	/// <summary>
	/// Everyone has loaded: the fight starts once the local load is done.
	/// </summary>
	private void onDungeonLoadComplete(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			if (OnDungeonLoadCompleteEvent != null)
				OnDungeonLoadCompleteEvent(rCode);
			return;
		}

		if (DGState == DungeonState.DungeonSceanLoadEnd || DGState == DungeonState.DungeonSceanLoadStart)
			StartCoroutine(WaitDungeonLoadCompleteResult(sfsObject));
	}

	/// <summary>
	/// Takes the room's seed and the players that run the monsters, then starts the regular sends
	/// of damage, monster targets and ball hits.
	/// </summary>
	private void setDungeonLoadComplete(SFSObject sfsObject)
	{
		StopCoroutine("checkSendDungeonLoadCompleteWait");

		if (sfsObject.ContainsKey("1"))
			RandomSeed = sfsObject.GetInt("1");

		missionAIManagerList.Clear();
		if (sfsObject.ContainsKey("2"))
			missionAIManagerList.AddRange(sfsObject.GetIntArray("2"));
		if (missionAIManagerList.Count == 0)
			missionAIManagerList.Add(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);

		if (DGType == DungeonType.Mission && missionDataInfo.CurrentZone == 0)
			missionDataInfo.InitZone();

		StopCoroutine("SendDungeonPlayerDamage");
		StopCoroutine("SendDungeonMonsterTargerChange");
		StopCoroutine("checkSendDungeonBallAttackDamage");
		StopCoroutine("checkCharacterMoveCorrection");
		StartCoroutine("SendDungeonPlayerDamage");
		StartCoroutine("SendDungeonMonsterTargerChange");
		StartCoroutine("checkSendDungeonBallAttackDamage");
		StartCoroutine("checkCharacterMoveCorrection");
	}
	#endregion

	#region Mission
	/// <summary>
	/// The player took a road at a fork: the choice goes to everyone (MISSION_NEWTWORK_CHOICEFORK).
	/// </summary>
	public void SendMissionNewWorkChoiceFork(BlockEvent blockRoot, BlockEvent blockCheck)
	{
		MissionZoneInfo zoneInfo = missionDataInfo.GetCurrentZoneInfoData();
		MissionRoadGO road = zoneInfo != null ? zoneInfo.GetRoadInfoGO(blockRoot, blockCheck) : null;
		if (road == null)
			return;

		SFSObject sendObject = SFSObject.NewInstance();
		sendObject.PutByte("1", road.Index);
		Protocol.MISSION_NEWTWORK_CHOICEFORK.Send(sendObject);
	}

	/// <summary>
	/// A road was chosen: its wall closes behind the party and the other roads disappear.
	/// </summary>
	private void onMissionNewWorkChoiceFork(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!IsMissionDungeonPlaying || !sfsObject.ContainsKey("1"))
			return;

		MissionZoneInfo zoneInfo = missionDataInfo.GetCurrentZoneInfoData();
		MissionRoadGO road = zoneInfo.GetRoadInfoGO(sfsObject.GetByte("1"));
		if (road == null)
			return;

		if (road.blockEventList.Count > 0)
		{
			BlockEvent wall = road.blockEventList[0];
			wall.collider.isTrigger = false;
			Transform effect = wall.transform.parent.FindChild("EF_Wall");
			if (effect != null)
				effect.gameObject.SetActive(true);
		}

		foreach (MissionRoadGO other in zoneInfo.roadInfoList)
		{
			if (other == road || other.blockEventList.Count == 0)
				continue;
			Transform otherRoad = other.blockEventList[0].transform.parent.FindChild("Road");
			if (otherRoad != null)
				otherRoad.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The player stepped into the zone's portal: the server moves the whole party on
	/// (MISSION_NEWTWORK_NEXT_ZONE).
	/// </summary>
	public void SendMissionNewtrokNextZone(Transform portal)
	{
		MissionZoneInfo zoneInfo = missionDataInfo.GetCurrentZoneInfoData();
		MissionPortalGO portalGO = zoneInfo != null ? zoneInfo.GetPortalInfoGo(portal) : null;
		if (portalGO == null)
			return;

		SFSObject sendObject = SFSObject.NewInstance();
		sendObject.PutByte("1", portalGO.Index);
		Protocol.MISSION_NEWTWORK_NEXT_ZONE.Send(sendObject);
	}

	/// <summary>
	/// The party moves to the next zone: the portal's next scene loads, and the zone starts when
	/// everyone has loaded it (MISSION_NEWTWORK_NEXT_ZONE_READY).
	/// </summary>
	private void onMissionNewtrokNextZone(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			MessageBoxUIManager.ShowOK(rCode.Message);
			return;
		}

		if (!IsMissionDungeonPlaying || !sfsObject.ContainsKey("1"))
			return;

		MissionZoneInfo zoneInfo = missionDataInfo.GetCurrentZoneInfoData();
		MissionPortalGO portalGO = zoneInfo.portalInfoList.Count > 0 ? zoneInfo.portalInfoList[0] : null;
		string nextScene = portalGO != null && !string.IsNullOrEmpty(portalGO.Next) ? portalGO.Next : LoadingManager.loadedLevelName;

		ResetMonsterList();
		RemoveAllMonsterAIList();
		missionDataInfo.SetZone(sfsObject.GetShort("1"));

		dungeonSceneName = nextScene;
		DGState = DungeonState.DungeonSceanLoadStart;
		SetMultiCharacterDontDestroyOnLoad();
		LoadingManager.Instance.LoadLevel(dungeonSceneName, E_FADE_EFFECT.FadeInOut, true);
	}
	#endregion

	#region Pets
	/// <summary>
	/// Pet skills went off: each pet sounds its buff, and its owner gets the healing sent with it.
	/// </summary>
	private void onPetSkillActives(ISFSArray petSkills)
	{
		for (int i = 0; i < petSkills.Count; i++)
		{
			ISFSObject petSkill = petSkills.GetSFSObject(i);
			int cid = petSkill.GetInt("1");

			PetAI pet = PetManager.Instance != null ? PetManager.Instance.GetPetAI(cid) : null;
			if (pet != null && pet.OnSoundEvent != null)
				pet.OnSoundEvent(PetAI.SoundEvnetType.Skill);

			Transform owner = GetPlayerAndMultiTransform(cid);
			PlayerHealth health = owner != null ? owner.GetComponent<PlayerHealth>() : null;
			if (health == null)
				continue;

			if (petSkill.ContainsKey("2") && petSkill.GetInt("2") > 0)
				health.AdjustCurrentHealth(petSkill.GetInt("2"), null, false, false, false);
			if (petSkill.ContainsKey("3") && petSkill.GetInt("3") > 0)
				health.AdjustCurrentMana(petSkill.GetInt("3"));
		}
	}
	#endregion

	#region Reset
	/// <summary>
	/// Forgets the characters, monsters and queues of the last dungeon.
	/// </summary>
	private void clearDungeonData()
	{
		foreach (MultiCharacter data in multiCharDatas.Values)
			destroyMultiPlayerGO(data);
		multiCharDatas.Clear();

		monsterDics.Clear();
		playerMonsterAIDics.Clear();
		playerDamageDics.Clear();
		ballAttackMonsterDamageDic.Clear();
		monsterSendTargetDics.Clear();
		pvpTagCharInfoTeams.Clear();
		resetSpawnMonsterWaveData();
		spawnConfigDatas.Clear();
		missionDataInfo.Clear();
		missionAIManagerList.Clear();

		dungeonStageRoundIndex = 0;
		attackType = 0;
		moveCounter = 1;
		IsDungeonPlay_GiveUp = false;
	}

	/// <summary>
	/// Leaves the dungeon for good: the regular sends stop and nothing of it is kept.
	/// </summary>
	private void resetDungeon()
	{
		StopAllCoroutines();
		clearDungeonData();

		roomIndex = 0;
		dungeonQuestID = 0;
		dungeonSceneName = null;
		UserMaxCount = 0;
		_DGType = DungeonType.None;
		DGState = DungeonState.None;
	}
	#endregion
}
