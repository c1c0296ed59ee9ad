/*
 * Spawns enemies at the first portal group in the list, up to MaxEnemy alive at once. It also
 * toggles that group's portal invincibility: once the cap has been hit and 3 seconds pass, the
 * portals become invincible, and the next spawn below the cap makes them vulnerable again.
 * StartSpawnEnemy begins the spawnEnemy coroutine. When spawning stops, that group is removed so
 * the next start uses the following group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.GameSystem.Manager;

public class BlackPortalOffenceSystem : NonCreateSingleton<BlackPortalOffenceSystem>
{
    const float maxEnemyTime = 3;                           //몬스터 최대수 일때 무적 뜰떄까지 시간
    [SerializeField]
    List<BlackPortalGroup> portalGroupList;                 //이번 스테이지에서 쓸 블랙포틀 그룹 모음
    public Transform SpawnEnemyPrefabs;                     //스폰몬스터 정보 가지고 있는 오브젝트

    public float SpawnDelay = 1.5f;                         //몬스터 스폰 딜레이
    public float Radius = 4.5f;                             //블랙포틀 사용안하는 몬스터 행동 영역
    public int MaxEnemy = 10;                               //스폰 몬스터 최대수

    private bool isSpawn;                                   //스타트와 스탑동안 체크
    private bool isInvincibleCheck = true;                  //몬스터 수 최대되서 무적 풀린 체크           (트루가되면 무적이 쿨타임동안 있고 몬스터 수 못채우면 풀리고 다시 루틴)
    private bool isStartInvincible = true;                  //몬스터 수 최대되서 블랙포틀 무적 시작을 위한 반복문 시작 루틴 실행 체크
    private	float maxEnemyDeltaTime;                        //몬스터 수 최대되서 무적 풀릴때까지 체크용 시간

    void Start()
    {        
        if (SpawnEnemyPrefabs == null)
        {
            Constants.LogError("SpawnEnemyPrefabs is null");
        }
    }

    public void StartSpawnEnemy()
    {
        // Only starts when the first group has portals and no spawn loop is already running, so
        // repeated calls don't stack coroutines.
        if (portalGroupList.Count > 0 && portalGroupList[0].PortalList.Count > 0 && !isSpawn)
        {
            portalGroupList[0].StartPortal();
            isSpawn = true;
            isInvincibleCheck = true;
            isStartInvincible = true;
            // Started by name so StopCoroutine("spawnEnemy") in stopSpawnEnemy can end it.
            StartCoroutine("spawnEnemy");
        }
    }

    void stopSpawnEnemy()
    {
        isSpawn = false;
        StopCoroutine("spawnEnemy");
        if (portalGroupList.Count > 0)
        {
            // Dropping group 0 advances to the next group for the following StartSpawnEnemy.
            portalGroupList.RemoveAt(0);
        }
        EnemyManager.Instance.EnemyAllDie();
    }
    
    IEnumerator spawnEnemy()
    {
        yield return new WaitForSeconds(1);
        while (isSpawn)
        {
            // Any missing prefab or portal ends the whole session, including removing the current
            // group.
            if (SpawnEnemyPrefabs == null || portalGroupList == null || SpawnEnemyPrefabs.childCount == 0 || portalGroupList.Count == 0 || portalGroupList[0].PortalList.Count == 0)
            {
                stopSpawnEnemy();
                yield break;
            }

            if (NonCreateSingleton<StageManager>.Instance == null || NonCreateSingleton<StageManager>.Instance.TimePause)
            {
                // While the stage is paused, the loop checks again every frame instead of waiting
                // SpawnDelay.
                yield return null;
            }
			else
			{
				if (EnemyManager.Instance.GetEnemyCount < MaxEnemy)
				{
					// Each child of SpawnEnemyPrefabs holds the prefab as its own first child; the
					// copy appears at a random portal, lifted 0.2 units.
					GameObject go = Instantiate(SpawnEnemyPrefabs.GetChild(Random.Range(0, SpawnEnemyPrefabs.childCount)).GetChild(0).gameObject, portalGroupList[0].PortalList[Random.Range(0, portalGroupList[0].PortalList.Count)].CachedTransform.position + Vector3.up * 0.2f, Quaternion.identity) as GameObject;
					EnemyManager.Instance.AddEnemy(go.transform.GetChild(0).gameObject, true);
					NormalAI ai = go.transform.GetChild(0).GetComponent<NormalAI>();
					// Removing StageMonster leaves the enemy driven by NormalAI with these ranges;
					// with Radius 4.5, Cognizance is 5.5.
					Destroy(go.transform.GetChild(0).GetComponent<StageMonster>());
					ai.Area1Distance = Radius;
					ai.Cognizance = Radius + 1;

					List<GameObject> tfList = new List<GameObject>();
					GameObject[] arrayGO = GameObject.FindGameObjectsWithTag("MultiPlayer");
					if (arrayGO != null)
					{
						tfList.AddRange(arrayGO);
					}
					GameObject tempGO = GameObject.FindWithTag("Player");
					tfList.Add(tempGO);
					tempGO = GameObject.FindWithTag("AIPlayer");
					if (tempGO != null)
					{
						tfList.Add(tempGO);
					}
					if (tfList.Count > 0)
					{
						ai.FirstTarget = tfList[Random.Range(0, tfList.Count)].transform;
					}

					// Both flags are true on the first spawn, and again after maxEnemyCheck
					// finishes its 3 seconds; this clears portal invincibility and restarts the
					// timer.
					if (isInvincibleCheck && isStartInvincible)
					{
						maxEnemyDeltaTime = 0;
						for (int i = 0; i < portalGroupList[0].PortalList.Count; i++)
						{
							portalGroupList[0].PortalList[i].IsInvincible = false;
						}
						isInvincibleCheck = false;
						isStartInvincible = false;
						StopCoroutine("maxEnemyCheck");
					}
				}
				else if (!isInvincibleCheck)
				{
					// Runs once per cap hit, because isInvincibleCheck stays true until the next
					// unlock.
					StartCoroutine("maxEnemyCheck");
					isInvincibleCheck = true;
				}

				yield return new WaitForSeconds(SpawnDelay);
			}
        }
    }

    IEnumerator maxEnemyCheck()
    {
        // Counts frame time; when the total reaches maxEnemyTime, the portals are locked and the
        // loop exits on the next check. The timer is reset only in spawnEnemy.
        while (maxEnemyDeltaTime <= maxEnemyTime)
        {
            maxEnemyDeltaTime += Time.deltaTime;
            if (maxEnemyDeltaTime >= maxEnemyTime)
            {
                isStartInvincible = true;
                for (int i = 0; i < portalGroupList[0].PortalList.Count; i++)
                {
                    portalGroupList[0].PortalList[i].IsInvincible = true;
                }
            }
            yield return null;
        }
    }
}
