/*
 * Runs the local side of a multiplayer dungeon arena. Awake seeds both random sources from
 * MultiDungeonManager.RandomSeed, turns off monster-to-monster collision, and subscribes to the
 * manager's spawn, target, completion and round events. Each spawn wave runs as a coroutine that
 * clones cached prefabs one per frame, places them around the EnemyPosition marker, sets their
 * stats and aim, and then asks the manager to send a target change. Prefabs are kept per monster
 * ID and refilled on round change. Teardown happens only when a scene whose name contains "Ch31"
 * starts loading.
 */
using System.Collections;
using System.Collections.Generic;

using Multi.Object;

using Script.Data.Manager;
using Script.Data.Stage;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Battle;

using UnityEngine;

using System;

public class MultiDungeonController : MonoBehaviour
{
    // 값을 캐시해두기 위한 용도
	public Dictionary<int, GameObject> PrefabSpawnMonsters;

	// 몬스터 location spawn을 랜덤을 돌리기 위한 값
	public byte[] RandValues;
	int RandCount;

	// 경기장 사이즈
	float Radius = 10.5f;
	
	// 경기장 중심
	Vector3 enemyStartPosition;

	// 몬스터 스폰 방식
	public bool isRandomSpawn;

	
	
	#region UnityFunctions
	void Awake()
	{
		PrefabSpawnMonsters	= new Dictionary<int, GameObject>();
		// Both the table-based random and Unity's random are seeded from the same RandomSeed
		// value.
		NonCreateSingleton<RandomTableDataManager>.Instance.SetIndex(NonCreateSingleton<MultiDungeonManager>.Instance.RandomSeed);
		UnityEngine.Random.seed = NonCreateSingleton<MultiDungeonManager>.Instance.RandomSeed;
		LoadingManager.OnSceneChangeStart += this.OnSceneChangeStart;

		// Reversed in destroy; until then monsters pass through each other.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Monster"), LayerMask.NameToLayer("Monster"), true);

		NonCreateSingleton<MultiDungeonManager>.Instance.OnSpawnMonster += OnSpawnMonster;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnMonsterFirstTargetChangeEvent += OnMonsterFirstTargetChange;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonPlayerCompleteEvent += showScorePopup;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonStageRoundChangeEvent += onDungeonStageRoundChangeEvent;
	}

	/// <summary>
	/// Not Unity's OnDestroy; it runs only from OnSceneChangeStart. It undoes everything Awake set
	/// up and drops the cached prefabs.
	/// </summary>
	void destroy()
	{
		// 여기서 기존 이ㅡ포 생성된 객체를 제거
		resetPrefabSpawnMonsters();
		
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Monster"), LayerMask.NameToLayer("Monster"), false);

		// The spawn coroutine was started by name, so it can be stopped by name before the broader
		// stop.
		StopCoroutine("OnSpawnMonsterCorutine");
		StopAllCoroutines();
		RandValues = null;


		// 내자신이 등록한 이벤트를 제거
		NonCreateSingleton<MultiDungeonManager>.Instance.OnSpawnMonster -= OnSpawnMonster;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnMonsterFirstTargetChangeEvent -= OnMonsterFirstTargetChange;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonPlayerCompleteEvent -= showScorePopup;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonStageRoundChangeEvent -= onDungeonStageRoundChangeEvent;
	}

	void Start()
	{
		// A scene object tagged EnemyPosition must exist; every spawn position is an offset from
		// it.
		enemyStartPosition = GameObject.FindGameObjectWithTag("EnemyPosition").transform.position;
	}

	void OnSceneChangeStart()
	{
		// On any other scene change this stays subscribed and nothing is released.
		if(LoadingManager.preLoadedLevelName.Contains("Ch31"))
		{
			destroy();
			LoadingManager.OnSceneChangeStart -= this.OnSceneChangeStart;
		}
	}
	#endregion

	/// <summary>
	/// The point arguments are unused; this only closes an open pause window and turns auto attack
	/// off while a local player exists.
	/// </summary>
	void showScorePopup(int dungeonPoint, int difficultyPoint, int additionalPoint)
	{
		if(UIManagerSingleton<BattleUIManager>.IsCreated)
	    {
			if (UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattlePauseWindow>().IsShow) {
				UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattlePauseWindow>().ShowWindow(false);
            }
        }

        if (CharacterManager.Instance.Player)
        {
            NonCreateSingleton<OptionManager>.Instance.IsAutoAttack = false;
        }
	}

	/// <summary>
	/// Gathers the NormalAI monsters whose first target is the character with this cid and hands
	/// them round-robin to the alive players. Example: 5 monsters and 2 players gives monsters 0, 2
	/// and 4 to player 0 and monsters 1 and 3 to player 1. With no alive players, targets are left
	/// as they were.
	/// </summary>
	void OnMonsterFirstTargetChange(int cid)
	{
		// cid로 캐릭터 찾아서 몬스터들 기존 타겟으로 정합니다.
		List<Transform> TransListMonsters = NonCreateSingleton<MultiDungeonManager>.Instance.GetMonsterTransformList();

		List<Transform> playerMultiTransList = NonCreateSingleton<MultiDungeonManager>.Instance.GetAlivePlayerAndMultiTransform();
		Transform monsterTraget = NonCreateSingleton<MultiDungeonManager>.Instance.GetPlayerAndMultiTransform(cid);

		List<AI> ChangeableMonsters = new List<AI>();

		foreach(Transform trans in TransListMonsters)
		{
			if(trans == null)
			{
				continue;
			}

			AI tmpAI = trans.GetComponent<AI>();
			if(tmpAI is NormalAI)
			{
				if(((NormalAI)tmpAI).FirstTarget == monsterTraget)
					ChangeableMonsters.Add(tmpAI);
			}
		}

		if(playerMultiTransList.Count!=0)
		{
			for(int i=0; i<ChangeableMonsters.Count; i++)
			{
				AI tmpAI = ChangeableMonsters[i];
				if(tmpAI is NormalAI)
				{
					((NormalAI)tmpAI).FirstTarget = playerMultiTransList[i%playerMultiTransList.Count];
				}
			}
		}
	}

	public void OnSpawnMonster(SpawnMonsterWaveData monsterWaveData)
	{
		if(monsterWaveData == null)
		{
			return;
		}

		// Started by name with the wave as argument, so destroy can stop it by name.
		StartCoroutine("OnSpawnMonsterCorutine", monsterWaveData);
	}

	IEnumerator OnSpawnMonsterCorutine(SpawnMonsterWaveData monsterWaveData)
	{
		SpawnConfigData configData = NonCreateSingleton<MultiDungeonManager>.Instance.GetCurrentRoundSpawnConfigData();
		// Whatever the config held, the bounds become -5 to 5 on both axes.
		configData.startLocationSpawns[0] = -5;
		configData.startLocationSpawns[1] = -5;
		configData.endLocationSpawns[0] = 5;
		configData.endLocationSpawns[1] = 5;

		yield return null;

		for (int j = 0; j < monsterWaveData.count; j++)
		{
			int aggroCID = monsterWaveData.spawnMonsterDatas[j].aggroCID;
			Transform trans = NonCreateSingleton<MultiDungeonManager>.Instance.GetPlayerAndMultiTransform(aggroCID);
			// A target that cannot be found falls back to the local player.
			if(trans == null)
			{
				// 검색해서 찾은 결과 플레이어가 없으면 디폴트값으로 로컬플레이어를 등록합니다.
				trans = CharacterManager.Instance.PlayerTransform;
			}

			for (int i = 0; i < monsterWaveData.spawnMonsterDatas[j].size; i++)
			{
		        // Spawning pauses, without losing its place, while enemies are stopped.
		        while (EnemyManager.Instance.IsEnemyStop)
				{
					yield return null;
				}

				// Both offsets are drawn even when isRandomSpawn is false, so the random table
				// advances by the same amount either way.
				int locX		= NonCreateSingleton<RandomTableDataManager>.Instance.GetRandom((int)configData.startLocationSpawns[0], ((int)configData.endLocationSpawns[0])+1);
				int locY		= NonCreateSingleton<RandomTableDataManager>.Instance.GetRandom((int)configData.startLocationSpawns[1], ((int)configData.endLocationSpawns[1])+1);
				
				// The same selectValue picks the info, ID, grade, level and AI, so all of them
				// come from one monster slot.
				int selectValue = NonCreateSingleton<RandomTableDataManager>.Instance.GetRandom(0, 3);
				short monsterIndex = monsterWaveData.spawnMonsterDatas[j].monsterIndexs[i];

				Constants.Log("rand:", selectValue);
				MonsterInfoData monsterInfoData = NonCreateSingleton<MultiDungeonManager>.Instance.GetCurrentMonsterInfoData(selectValue);
				int monsterID = NonCreateSingleton<MultiDungeonManager>.Instance.GetCurrentSpawnMonsterID(selectValue);

				GameObject prefab = GetPrefabSpawnMonster(monsterID);
				GameObject go = Instantiate(prefab) as GameObject;
				// The monster body is the first child of the cloned prefab.
				GameObject monsterBase = go.transform.GetChild(0).gameObject;

				CharacterController control = monsterBase.GetComponent<CharacterController>();
				control.radius = 0.05f;
				
				float x = locX;
				float y = locY;
				if(!isRandomSpawn)
				{
					// Fixed spawns use side midpoints by monsterIndex%4; with -5..5 bounds, 0 is
					// (-5,0), 1 is (5,0), 2 is (0,-5) and 3 is (0,5), so index 6 lands at (0,-5).
					int locValue = monsterIndex%4;
					if(locValue==0)
					{
						x = configData.startLocationSpawns[0];
						y = (configData.startLocationSpawns[1]+(configData.endLocationSpawns[1]-configData.startLocationSpawns[1])/2);
					}
					else if(locValue==1)
					{
						x = configData.endLocationSpawns[0];
						y = (configData.startLocationSpawns[1]+(configData.endLocationSpawns[1]-configData.startLocationSpawns[1])/2);
					}
					else if(locValue==2)
					{
						x = (configData.startLocationSpawns[0]+(configData.endLocationSpawns[0]-configData.startLocationSpawns[0])/2);
						y = (configData.startLocationSpawns[1]);
					}
					else if(locValue==3)
					{
						x = (configData.startLocationSpawns[0]+(configData.endLocationSpawns[0]-configData.startLocationSpawns[0])/2);
						y = (configData.endLocationSpawns[1]);
					}
				}
				
				// The second offset is applied on z; height comes from the centre marker.
				monsterBase.transform.position = new Vector3(enemyStartPosition.x + x, enemyStartPosition.y, enemyStartPosition.z + y);
				monsterBase.transform.rotation = Quaternion.identity;

				EnemyManager.Instance.AddEnemy(monsterBase, false);
				EnemyObjectData enemyData = EnemyManager.Instance.GetEnemy(monsterBase);

				// The manager registers the monster under its index, both for aggro and for
				// transform lookup.
				NonCreateSingleton<MultiDungeonManager>.Instance.AddMonsterAIList(aggroCID, monsterIndex, enemyData.m_Transform);
				NonCreateSingleton<MultiDungeonManager>.Instance.AddMonsterTransform(monsterIndex, enemyData.m_Transform);

				int monsterGrade = NonCreateSingleton<MultiDungeonManager>.Instance.GetCurrentSpawnMonsterGrade(selectValue);
				int monsterLevel = NonCreateSingleton<MultiDungeonManager>.Instance.GetCurrentSpawnMonsterLevel(selectValue);
				int aiIndex = NonCreateSingleton<MultiDungeonManager>.Instance.GetCurrentSpawnMonsterAI(selectValue);

				Constants.StatusEnum.E_Monster monsterType = Constants.ToEnum<Constants.StatusEnum.E_Monster>(monsterGrade);
				enemyData.SetMonsterType(monsterType);
				MonsterAIData monsterAIData = NonCreateSingleton<StageDataManager>.Instance.GetManageAIData(aiIndex);
				enemyData.SetMonsterAIData(monsterAIData);
				enemyData.SetLevel(monsterLevel);

				// 몬스터 초기화			
				enemyData.StartInit();

				// 체력을 몬스터 공략단계에 따라서 조정합니다.
				EnemyStatus status = monsterBase.GetComponent<EnemyStatus>();
				float hpPer = NonCreateSingleton<MultiDungeonManager>.Instance.GetSpawnConfigMonsterHPper();

				int healthPoint = (int)status.HealthPoint;
				// Example: 1000 HP with hpPer 0.2 becomes 1000 + 200 = 1200; the added part is
				// truncated to an int.
				status.HealthPoint = healthPoint + (int)(healthPoint*hpPer);

				Constants.Log("monIndex:", monsterIndex, " monsterID:", monsterID, "HealthPoint : ", status.HealthPoint, " hpPer:", hpPer);
				status.LoadHPBar(Constants.StatusEnum.E_Monster.NormalMonster);
				monsterBase.GetComponent<EnemyHealth>().Init();
				enemyData.SetEnemyName(monsterInfoData.NameID);

				AI ai = monsterBase.GetComponent<AI>();
				// With Radius 10.5, Cognizance is 11 and Area1Distance is 10.5.
				ai.Cognizance = Radius+(0.5f);
				ai.Area1Distance = Radius;
				ai.FirstTarget = trans;
				ai.Target = trans;

				Constants.Log("Monster Create:", monsterWaveData.spawnMonsterDatas[j].monsterIndexs[i]);

				// One monster is created per frame.
				yield return null;
			}
		}

		// After the last monster and a 0.1 second wait, the manager sends the target change.
		yield return new WaitForSeconds(0.1f);
		NonCreateSingleton<MultiDungeonManager>.Instance.SendDungeonMonsterTargetChange();
	}

	// 캐시된 preFab를 리턴합니다.
	public GameObject GetPrefabSpawnMonster(int monsterID)
	{
		// The first request for an ID creates and stores its template; later requests reuse it.
		if(!PrefabSpawnMonsters.ContainsKey(monsterID))
		{
			PrefabSpawnMonsters.Add(monsterID, CreatePreFabForMonster(monsterID));
		}
		return PrefabSpawnMonsters[monsterID];
	}
	

	// 생성해둔 preFab를 제거합니다 - 디스트로이 시점 때 호출해주면디다.
	public void resetPrefabSpawnMonsters()
	{
		if(PrefabSpawnMonsters!=null && PrefabSpawnMonsters.Count!=0)
		{
			foreach(int key in PrefabSpawnMonsters.Keys)
			{
				if(PrefabSpawnMonsters[key] != null)
				{
					// DestroyImmediate removes each template object at once, before the dictionary
					// is cleared.
					DestroyImmediate(PrefabSpawnMonsters[key]);
				}
			}

			PrefabSpawnMonsters.Clear();
		}
	}

	// 설정파일에 있는 몬스터 id 값들에 해당하는 몬스터 preFab를 딕셔너리에 생성합니다.
	public void setPrefabSpawnMonsters(List<SpawnConfigData> spawnConfigDatas)
	{
		for(int i = 0; i < spawnConfigDatas.Count; i++)
		{
			for(int j = 0; j < spawnConfigDatas[i].monsterIDs.Length; j++)
			{
				int tmpCurrentMonsterID = spawnConfigDatas[i].monsterIDs[j] ;
				if(!PrefabSpawnMonsters.ContainsKey(tmpCurrentMonsterID))
				{
					PrefabSpawnMonsters.Add(tmpCurrentMonsterID, CreatePreFabForMonster(tmpCurrentMonsterID));
				}
				else if(PrefabSpawnMonsters[tmpCurrentMonsterID]==null)
				{
					PrefabSpawnMonsters[tmpCurrentMonsterID] = CreatePreFabForMonster(tmpCurrentMonsterID);
				}
			}
		}
	}

	// 몬스터 미리 생성시키기
	public GameObject CreatePreFabForMonster(int monsterID)
	{
		// Returns null when the ID has no info or its prefab name has no path.
		MonsterInfoData monsterInfoData = NonCreateSingleton<StageDataManager>.Instance.GetMonsterInfoData(monsterID);
		if(monsterInfoData == null)
		{
			return null;
		}

		string path = EnemyManager.Instance.GetPath(monsterInfoData.PrefabName);
		if(string.IsNullOrEmpty(path))
		{
			return null;
		}

		GameObject prefab = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>(path);
		// The template is a live scene object, parked at -5000 on each axis; spawns clone it.
		prefab.transform.position = new Vector3(-5000, -5000, -5000);
		return prefab;
	}

	/// <summary>
	/// currentRound is unused; only the manager's current round config is preloaded.
	/// </summary>
	void onDungeonStageRoundChangeEvent(int currentRound)
	{
		// preFab를 새롭게 생성합니다.  처리할 몬스터 id:set에 포함된 몬스터들만 preFab화 시킵니다.
		SpawnConfigData tmpSpawnConfigData = NonCreateSingleton<MultiDungeonManager>.Instance.GetCurrentRoundSpawnConfigData();
		
		List<SpawnConfigData> spawnConfigDatas = new List<SpawnConfigData>();
		spawnConfigDatas.Add(tmpSpawnConfigData);
		
		setPrefabSpawnMonsters(spawnConfigDatas);
	}
}
