using System;
using System.Collections.Generic;
using UnityEngine;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.Quest;
using Script.Data.Stage;
using Script.GameSystem.Manager;

/// <summary>
/// The enemies (tag "Enemy") and traps (tag "Trap") of a battle scene. The scene's own ones are
/// registered when the scene starts; spawners add the copies they make and an enemy takes itself
/// out once its death animation is over. Outside a multiplayer dungeon the manager also sets the
/// enemies up: a monster whose StageMonster names a position gets that position's row of the
/// stage's monster table (type, AI, level, name), and the stage's item drops go to random
/// monsters. In a multiplayer dungeon the dungeon code sets each monster up from the server.
/// </summary>
public class EnemyManager : NonCreateSingleton<EnemyManager>
{
	public delegate void EnemyTargetEvent(TargetAbleBase target);

	/// <summary>Raised with the target part of each enemy added, for auto targeting.</summary>
	public event EnemyTargetEvent OnAddEnemy;
	/// <summary>Raised with the target part of each enemy taken out.</summary>
	public event EnemyTargetEvent OnRemoveEnemy;
	/// <summary>Raised when the enemies' animations stop (true) or go on (false).</summary>
	public event Action<bool> AniPauseEvent;
	/// <summary>Raised when the last living enemy has been taken out.</summary>
	public event Action onAllEnemyDied;

	private const string TAG_ENEMY = "Enemy";
	private const string TAG_TRAP = "Trap";
	private const string MONSTER_PATH = "Public/Monster/";

	private List<EnemyObjectData> enemyList = new List<EnemyObjectData>();

	/// <summary>
	/// The stage's monster table by position; null in a multiplayer dungeon or when the stage has
	/// none.
	/// </summary>
	private Dictionary<int, MonsterManageData> zoneDataDic;

	/// <summary>
	/// True while the enemies are stopped, for example during a boss cut scene.
	/// </summary>
	public bool IsEnemyStop { get; private set; }

	/// <summary>
	/// Registered enemies and traps whose object is active now.
	/// </summary>
	public List<EnemyObjectData> EnableEnemyList
	{
		get { return enemyList.FindAll(data => data.m_GameObject != null && data.m_GameObject.activeInHierarchy); }
	}

	/// <summary>
	/// Living enemies registered now; traps do not count.
	/// </summary>
	public int GetEnemyCount
	{
		get { return enemyList.FindAll(isAlive).Count; }
	}

	public bool IsAllEnemyDie
	{
		get { return GetEnemyCount == 0; }
	}

	/// <summary>
	/// True once Start has set the scene's monsters up; later ones are set up when added.
	/// </summary>
	private bool isStarted;

	/// <summary>
	/// A multiplayer dungeon is on (loading or playing): the dungeon code sets the monsters up.
	/// </summary>
	private bool isMultiDungeon
	{
		get { return MultiDungeonManager.Instance != null && MultiDungeonManager.Instance.DGType != MultiDungeonManager.DungeonType.None; }
	}

	void Awake()
	{
		registerScene();
	}

	/// <summary>
	/// After every object of the scene is awake: the scene's monsters get the stage's data and
	/// their item drops, then they start.
	/// </summary>
	void Start()
	{
		// Objects built after this one were not there in Awake.
		registerScene();
		isStarted = true;
		if (isMultiDungeon)
			return;

		zoneDataDic = readZoneData();

		foreach (EnemyObjectData data in new List<EnemyObjectData>(enemyList))
			initEnemy(data);

		setItemDrops();
	}

	/// <summary>
	/// Registers an enemy or trap. A spawned copy (isSpawn) is switched on with its parents, as the
	/// spawners copy templates that are switched off. Outside a multiplayer dungeon it starts at
	/// once, with its position's data when it has a position.
	/// </summary>
	public void AddEnemy(GameObject enemy, bool isSpawn = true)
	{
		if (enemy == null)
			return;

		if (isSpawn)
		{
			for (Transform tf = enemy.transform; tf != null; tf = tf.parent)
				tf.gameObject.SetActive(true);
		}

		EnemyObjectData data = register(enemy, true);
		if (data != null && isStarted && !isMultiDungeon)
			initEnemy(data);
	}

	/// <summary>
	/// Takes the enemy out; when no monster is left, the all-died event is raised.
	/// </summary>
	public void RemoveEnemy(GameObject enemy)
	{
		EnemyObjectData data = GetEnemy(enemy);
		if (data == null)
			return;

		bool isMonster = data.m_AI != null;
		removeEnemy(enemy);

		TargetAbleBase target = enemy.GetComponent<TargetAbleBase>();
		if (OnRemoveEnemy != null && target != null)
			OnRemoveEnemy(target);

		// Enemies killed together are taken out one by one: the event waits for the last of them.
		if (isMonster && !enemyList.Exists(d => d.m_AI != null) && onAllEnemyDied != null)
			onAllEnemyDied();
	}

	/// <summary>
	/// Takes the object out without any event: used for templates that must not count as enemies
	/// (reached through SendMessage("removeEnemy")).
	/// </summary>
	void removeEnemy(GameObject enemy)
	{
		enemyList.RemoveAll(data => data.m_GameObject == enemy || data.m_GameObject == null);
	}

	/// <summary>
	/// The registered data of the object, or null.
	/// </summary>
	public EnemyObjectData GetEnemy(GameObject enemy)
	{
		if (enemy == null)
			return null;
		return enemyList.Find(data => data.m_GameObject == enemy);
	}

	/// <summary>
	/// Kills every living enemy, as after the last boss falls.
	/// </summary>
	public void EnemyAllDie()
	{
		foreach (EnemyObjectData data in enemyList.FindAll(isAlive))
		{
			EnemyHealth health = data.m_EnemyHealth;
			if (health != null && health.enabled)
				health.AdjustCurrentHealth(-(int)health.CurrentHP, false);
			if (!data.m_AI.IsDie)
				data.m_AI.IsDie = true;
		}
	}

	/// <summary>
	/// Stops or restarts every enemy: their AI pauses and their animations freeze.
	/// </summary>
	public void EnemyAllStop(bool isStop)
	{
		IsEnemyStop = isStop;

		foreach (EnemyObjectData data in enemyList)
		{
			if (data.m_AI != null)
				data.m_AI.AIPause = isStop;
			if (data.m_AdvancedMovement != null)
				data.m_AdvancedMovement.enabled = !isStop;
		}

		if (AniPauseEvent != null)
			AniPauseEvent(isStop);
	}

	/// <summary>
	/// True while a living boss is registered.
	/// </summary>
	public bool IsRemainBoss()
	{
		return enemyList.Exists(data => isAlive(data) && isBoss(data));
	}

	/// <summary>
	/// The first boss registered, or null.
	/// </summary>
	public EnemyObjectData GetBossData()
	{
		return enemyList.Find(isBoss);
	}

	/// <summary>
	/// True when the stage's monster table has a monster at the position.
	/// </summary>
	public bool IsMonsterPosition(int position)
	{
		return zoneDataDic != null && zoneDataDic.ContainsKey(position);
	}

	/// <summary>
	/// Resource path of a monster prefab, or null for an empty name.
	/// </summary>
	public string GetPath(string prefabName)
	{
		if (string.IsNullOrEmpty(prefabName))
			return null;
		return MONSTER_PATH + prefabName;
	}

	/// <summary>
	/// Makes the position's monster of the stage's table under the parent, at the parent's place.
	/// The prefab's root carries the StageMonster and its first child is the monster.
	/// </summary>
	public void CreateMonster(Transform parent, int position, bool isSpawn)
	{
		MonsterManageData manageData;
		if (zoneDataDic == null || !zoneDataDic.TryGetValue(position, out manageData))
			return;

		GameObject prefab = Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>(GetPath(manageData.PrefabName));
		if (prefab == null)
		{
			Constants.LogError("Monster prefab not found: ", manageData.PrefabName);
			return;
		}

		GameObject root = Instantiate(prefab, parent.position, parent.rotation) as GameObject;
		root.transform.parent = parent;

		StageMonster stageMonster = root.GetComponent<StageMonster>();
		if (stageMonster == null)
			stageMonster = root.AddComponent<StageMonster>();
		stageMonster.MonsterPosition = position;

		if (root.transform.childCount == 0)
		{
			Constants.LogError("Monster prefab has no monster: ", manageData.PrefabName);
			return;
		}

		AddEnemy(root.transform.GetChild(0).gameObject, isSpawn);
	}

	private void registerScene()
	{
		foreach (GameObject enemy in GameObject.FindGameObjectsWithTag(TAG_ENEMY))
			register(enemy, false);
		foreach (GameObject trap in GameObject.FindGameObjectsWithTag(TAG_TRAP))
			register(trap, false);
	}

	private EnemyObjectData register(GameObject enemy, bool isEvent)
	{
		EnemyObjectData data = GetEnemy(enemy);
		if (data != null)
			return data;

		if (enemy.transform.parent == null)
		{
			Constants.LogError("Enemy without parent: ", enemy.name);
			return null;
		}

		data = new EnemyObjectData(enemy);
		enemyList.Add(data);

		TargetAbleBase target = enemy.GetComponent<TargetAbleBase>();
		if (isEvent && OnAddEnemy != null && target != null)
			OnAddEnemy(target);

		return data;
	}

	/// <summary>
	/// A monster with a position in the stage's table takes that row (type, AI, level, name); then
	/// the monster starts. Traps need no start.
	/// </summary>
	private void initEnemy(EnemyObjectData data)
	{
		if (data.m_AI == null || data.m_EnemyHealth == null)
			return;

		StageMonster stageMonster = data.m_StageMonster;
		MonsterManageData manageData;
		if (stageMonster != null && zoneDataDic != null && zoneDataDic.TryGetValue(stageMonster.MonsterPosition, out manageData))
		{
			stageMonster.MonsterNameID = manageData.MonsterNameID;
			stageMonster.MonsterGroupName = manageData.MonsterGroupName;

			AI ai = data.m_AI;
			data.SetMonsterType(manageData.MonsterType);
			// A boss's AI is swapped for a BossAI: auto targeting takes the new one.
			if (data.m_AI != ai && OnAddEnemy != null)
				OnAddEnemy(data.m_AI);
			MonsterAIData aiData = manageData.mMonsterAIData;
			if (aiData != null)
				data.SetMonsterAIData(aiData);
			if (manageData.MonsterLevel > 0)
				data.SetLevel(manageData.MonsterLevel);
			data.SetEnemyName(manageData.MonsterNameID);
		}

		data.StartInit();
	}

	/// <summary>
	/// The current quest's rows of the monster table, by position.
	/// </summary>
	private Dictionary<int, MonsterManageData> readZoneData()
	{
		QuestData questData = StageManager.Instance != null ? StageManager.Instance.mQuestData : null;
		if (questData == null || StageDataManager.Instance == null)
			return null;

		return StageDataManager.Instance.GetZoneManageDataPositionDic(questData.chapt_no, questData.stage_no, questData.quest_mode);
	}

	/// <summary>
	/// The stage allows a number of item boxes (from the quest start); that many distinct normal
	/// monsters, picked at random, drop one when they die.
	/// </summary>
	private void setItemDrops()
	{
		int dropCount = StageManager.Instance != null ? StageManager.Instance.MaxDropItemCount : 0;
		List<EnemyObjectData> candidates = enemyList.FindAll(data => isAlive(data) && !isBoss(data));

		for (int i = 0; i < dropCount && candidates.Count > 0; i++)
		{
			int index = UnityEngine.Random.Range(0, candidates.Count);
			candidates[index].m_EnemyHealth.SetItemDrop();
			candidates.RemoveAt(index);
		}
	}

	private static bool isAlive(EnemyObjectData data)
	{
		return data.m_GameObject != null && data.m_AI != null && !data.m_AI.IsDie;
	}

	private static bool isBoss(EnemyObjectData data)
	{
		if (data.m_GameObject == null)
			return false;
		EnemyStatus status = data.m_GameObject.GetComponent<EnemyStatus>();
		return status != null && data.IsBossType(status.e_Monster);
	}
}
