/*
 * Spawns enemies over time near the player's current region and launches fixed waves on demand.
 * Start collects numbered spawn points and trigger areas, pairing them by order, and ties the
 * start of spawning to the end of the loading fade. Once started, RegenDecision polls every 0.05 s
 * for the first area holding the player and writes its index to spawnPositionIndex, which
 * SpawnEnemy and waveSpawn read to place each copy. spawnEnemyCount is shared by both spawners and
 * checked against MaxEnemy. DeleteRegenDecision drops the front pairs, so later spawns move to the
 * areas further along.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.GameSystem.Manager;

public class EnemySpawnManager : MonoBehaviour
{
	private static EnemySpawnManager instance;

	/// <summary>
	/// Finds the scene's instance on first access and caches it; OnApplicationQuit clears the
	/// cache.
	/// </summary>
	public static EnemySpawnManager Instance
	{
		get
		{
			if (null == instance)
				instance = FindObjectOfType(typeof(EnemySpawnManager)) as EnemySpawnManager;

			return instance;
		}
	}

	private EnemySpawnManager()
	{
	}

	void OnApplicationQuit() { instance = null; }

	public string targetTag = "Player";

	public Transform SpawnEnemyPrefabs = null;
	public Transform SpawnMiddlePrefabs = null;
	public Transform SpawnPositions = null;
	public Transform RegenDecisionAreas = null;

	public float SpawnDelay = 1.5f;
	public float Radius = 4.5f;
	public int RegenDecisionDeleteSize = 2;
	[ReadOnlyAttribute("현재 스폰된 몬스터 수 (확인용)")]
	[SerializeField]
	private int spawnEnemyCount = 0;
	/// <summary>
	/// SpawnEnemy only spawns while EnemyManager reports fewer live enemies than this, while
	/// MaxEnemy caps the total ever spawned, waves included.
	/// </summary>
	public int VisibleMaxEnemy = 10;
	public int MaxEnemy = 200;

	private Transform target;

	private bool isSpawn = false;

	private int spawnEnemyIndex = 0;
	private int spawnPositionIndex = 0;

	private List<Transform> spawnPositionList = new List<Transform>();
	private List<EnemyRegenDecisionArea> regenDecisionAreaList = new List<EnemyRegenDecisionArea>();

	/// <summary>
	/// Looks up the object tagged targetTag and caches it; while none exists, the lookup repeats on
	/// each access and returns null.
	/// </summary>
	private Transform Target
	{
		get
		{
			if (target == null)
			{
				GameObject findObj = GameObject.FindWithTag(this.targetTag);
				if (findObj != null)
					target = findObj.transform;
			}

			return target;
		}
	}

	public int SpawnEnemyCount
	{
		get { return spawnEnemyCount; }
	}

	//공격인지
	public bool IsOffence
	{
		get { return NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType == InfinityTowerType.E_TowerType.Offence;}
	}

	void Start()
	{
		Transform tf;
		// Children are fetched by the names "1", "2" and so on up to childCount, so the list
		// follows name order rather than hierarchy order; a missing name is skipped without
		// shifting later ones.
		for (int i = 0; i < SpawnPositions.childCount; i++)
		{
			tf = SpawnPositions.FindChild((i + 1).ToString());
			if (tf != null)
			{
				spawnPositionList.Add(tf);
			}
		}

		for (int i = 0; i < RegenDecisionAreas.childCount; i++)
		{
			tf = RegenDecisionAreas.FindChild((i + 1).ToString());
			if (tf != null)
			{
				// Each numbered area gets an EnemyRegenDecisionArea added at runtime. Index i here
				// matches index i in spawnPositionList, which RegenDecision relies on.
				regenDecisionAreaList.Add(tf.gameObject.AddComponent<EnemyRegenDecisionArea>());
			}
		}

		// Spawning begins only after the loading fade ends, and only when a StageManager exists at
		// Start.
		if(NonCreateSingleton<StageManager>.Instance)
			LoadingManager.OnFadeOutEnd += () => { SpawnStart(); };
	}

	public void SpawnStop()
	{
		// Stopping by name works because each of these coroutines is started by its string name.
		StopCoroutine("SpawnEnemy");
		StopCoroutine("RegenDecision");
		StopCoroutine("waveSpawn");

		isSpawn = false;
	}

	public void SpawnStart()
	{
		if (!isSpawn)
		{
			isSpawn = true;
			StartCoroutine("SpawnEnemy");
			StartCoroutine("RegenDecision");
		}
	}

	/// <summary>
	/// 리젠 영역에 플레이어가 속해있는지 체크..
	/// 플레이어가 없다면 처음부터 다시 시작..!
	/// </summary>
	private IEnumerator RegenDecision()
	{
		while (true)
		{
			int i = 0;
			for (; i < this.regenDecisionAreaList.Count; i++)
			{
				if (regenDecisionAreaList[i].isInnerPlayer)
					break;
			}

			// When no area holds the player, this falls back to the first pair: with four empty
			// areas, i ends at 4 and is reset to 0.
			if (i == this.regenDecisionAreaList.Count)
			{
				i = 0;
			}
			

			spawnPositionIndex = i;

			yield return new WaitForSeconds(0.05f);
		}
	}

	private IEnumerator SpawnEnemy()
	{
		// Each pass spawns at most one enemy and then waits SpawnDelay; the loop ends on a bad
		// setup or once MaxEnemy is reached.
		while (isSpawn)
		{
			//설정 에러
			if (SpawnEnemyPrefabs == null || spawnPositionList == null || regenDecisionAreaList == null
				|| this.SpawnEnemyPrefabs.childCount == 0 || this.spawnPositionList.Count == 0 || this.regenDecisionAreaList.Count == 0)
			{
				yield break;
			}

			// While the stage is missing or paused, the loop retries every frame without spawning
			// or waiting SpawnDelay.
			if(NonCreateSingleton<StageManager>.Instance == null || NonCreateSingleton<StageManager>.Instance.TimePause)
			{
				yield return null;
				continue;
			}

			//스폰카운트
			if (EnemyManager.Instance.GetEnemyCount < this.VisibleMaxEnemy && this.SpawnEnemyPrefabs.GetChild(spawnEnemyIndex).childCount > 0)
			{
				spawnEnemyCount++;
				//중형 몬스터 자리 건너 뜀
				if (this.spawnEnemyCount == 40 || this.spawnEnemyCount == 160)
				{
					this.spawnEnemyCount--;
					WaveSpawn(false);
					yield return null;
					continue;
				}

				// Falls back to the first point when the index is past the position list, which
				// happens when the area list is longer.
				if (spawnPositionIndex >= spawnPositionList.Count)
					spawnPositionIndex = 0;

				// Each prefab group's first child is the template. The copy's first child is the
				// enemy that is registered with EnemyManager and carries NormalAI.
				GameObject go = Instantiate(this.SpawnEnemyPrefabs.GetChild(spawnEnemyIndex).GetChild(0).gameObject, spawnPositionList[spawnPositionIndex].position, Quaternion.identity) as GameObject;
				EnemyManager.Instance.AddEnemy(go.transform.GetChild(0).gameObject);

				NormalAI ai = go.transform.GetChild(0).GetComponent<NormalAI>();
				ai.Area1Distance = this.Radius;
				// Recognition reaches one unit past the attack area: with Radius 4.5, Cognizance
				// is 5.5.
				ai.Cognizance = this.Radius + 1;

				if (this.Target != null)
				{
					ai.FirstTarget = this.Target;
					ai.IsObjectRun = true;
				}

				spawnEnemyIndex++;
				if (spawnEnemyIndex >= SpawnEnemyPrefabs.childCount)
					spawnEnemyIndex = 0;
			}

			if (this.spawnEnemyCount >= this.MaxEnemy)
				yield break;

			yield return new WaitForSeconds(this.SpawnDelay);
		}
	}

	/// <summary>
	/// 고정 오브젝트 스폰
	/// </summary>
	public void WaveSpawn(bool isBig)
	{
		StartCoroutine("waveSpawn", isBig);
	}

	/// <summary>
	/// A big wave spawns one enemy from every middle prefab group; otherwise it spawns up to ten
	/// from the normal rotation. Each spawn counts toward MaxEnemy and is followed by a 0.5 s wait,
	/// and unlike in SpawnEnemy, every copy is activated explicitly.
	/// </summary>
	private IEnumerator waveSpawn(bool isBig)
	{
		if (NonCreateSingleton<StageManager>.Instance.TimePause)
			yield break;

		//설정 에러
		if (
			SpawnEnemyPrefabs == null || 
			SpawnMiddlePrefabs == null ||
			spawnPositionList == null ||
			regenDecisionAreaList == null ||
			this.SpawnEnemyPrefabs.childCount == 0 ||
			this.SpawnMiddlePrefabs.childCount == 0 ||
			this.spawnPositionList.Count == 0 ||
			this.regenDecisionAreaList.Count == 0 
			)
		{
			yield break;
		}

		//MAX 체크
		if (this.spawnEnemyCount >= this.MaxEnemy)
			yield break;

		if (isBig)
		{
			for (int i = 0; i < this.SpawnMiddlePrefabs.childCount; i++)
			{
				//MAX체크
				if (this.spawnEnemyCount >= this.MaxEnemy)
					break;

				if (this.SpawnMiddlePrefabs.GetChild(i).childCount > 0)
				{
					spawnEnemyCount++;

					if (spawnPositionIndex >= spawnPositionList.Count)
						spawnPositionIndex = 0;

					GameObject go = Instantiate(this.SpawnMiddlePrefabs.GetChild(i).GetChild(0).gameObject, spawnPositionList[spawnPositionIndex].position, Quaternion.identity) as GameObject;

					go.SetActive(true);
					EnemyManager.Instance.AddEnemy(go.transform.GetChild(0).gameObject);

					NormalAI ai = go.transform.GetChild(0).GetComponent<NormalAI>();
					ai.Area1Distance = this.Radius;
					ai.Cognizance = this.Radius + 1;

					if (this.Target != null)
					{
						ai.FirstTarget = this.Target;
						ai.IsObjectRun = true;
					}

					yield return new WaitForSeconds(0.5f);
				}
			}
		}
		else
		{
			// Only iterations whose current group has a template spawn and wait, and the rotation
			// advances only after a spawn.
			for (int i = 0; i < 10; i++)
			{
				//MAX체크
				if (this.spawnEnemyCount >= this.MaxEnemy)
					break;

				if (this.SpawnEnemyPrefabs.GetChild(spawnEnemyIndex).childCount > 0)
				{
					spawnEnemyCount++;

					if (spawnPositionIndex >= spawnPositionList.Count)
						spawnPositionIndex = 0;

					GameObject go = Instantiate(this.SpawnEnemyPrefabs.GetChild(spawnEnemyIndex).GetChild(0).gameObject, spawnPositionList[spawnPositionIndex].position, Quaternion.identity) as GameObject;

					go.SetActive(true);
					EnemyManager.Instance.AddEnemy(go.transform.GetChild(0).gameObject);

					NormalAI ai = go.transform.GetChild(0).GetComponent<NormalAI>();
					ai.Area1Distance = this.Radius;
					ai.Cognizance = this.Radius + 1;

					if (this.Target != null)
					{
						ai.FirstTarget = this.Target;
						ai.IsObjectRun = true;
					}

					spawnEnemyIndex++;
					if (spawnEnemyIndex >= SpawnEnemyPrefabs.childCount)
						spawnEnemyIndex = 0;

					yield return new WaitForSeconds(0.5f);
				}
			}
		}
	}

	/// <summary>
	/// Removes the same number of leading entries from both lists, so areas and spawn points stay
	/// paired. With six pairs and RegenDecisionDeleteSize 2, the former third pair ends up at index
	/// 0. A list shorter than the size is left unchanged.
	/// </summary>
	public void DeleteRegenDecision()
	{
		if (this.regenDecisionAreaList.Count >= this.RegenDecisionDeleteSize)
			this.regenDecisionAreaList.RemoveRange(0, this.RegenDecisionDeleteSize);

		if (this.spawnPositionList.Count >= this.RegenDecisionDeleteSize)
			this.spawnPositionList.RemoveRange(0, this.RegenDecisionDeleteSize);

		// Reset because the old index now points at a different pair; RegenDecision overwrites it
		// within 0.05 s.
		spawnPositionIndex = 0;
	}
}
