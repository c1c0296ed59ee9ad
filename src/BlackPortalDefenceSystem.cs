/*
 * Runs portal groups one at a time from the front of a list. Starting subscribes once to the first
 * group's life-object damage event and starts two coroutines. One spawns a random enemy at the
 * first portal every SpawnDelay seconds while the enemy count is below MaxEnemy, pointing its AI
 * at the life object. The other waits for that life object to die and, if more than one group is
 * listed, stops and removes the current group, then starts the next one a second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.GameSystem.Manager;

public class BlackPortalDefenceSystem : NonCreateSingleton<BlackPortalDefenceSystem>
{
	const float damageAlertTime = 15f;
	
	[SerializeField]
	List<BlackPortalGroup> portalGroupList;
	
	public Transform SpawnEnemyPrefabs = null;
	
	public float SpawnDelay = 1.5f;		// 한마리씩 소환되는 간격
	
	public float Radius = 4.5f;			// 중앙에서 퍼져나가는 반지름
	
	public int MaxEnemy = 10;					// 몹의 최대 숫자
	
	bool isFirst = true;
	
	void Start(){
		
	}
	
	bool isSpawn = false;
	
	float damageTime = 0f;
	
	public void StartSpawnEnemy(){
		if(portalGroupList.Count > 0 && portalGroupList[0].PortalList.Count > 0){
			if(!isSpawn){
				
				portalGroupList[0].StartPortal();
				
				isSpawn = true;
				
				if(isFirst){
					isFirst = false;
					
					// isFirst limits this to a single subscription, on whichever group is first at
					// that moment.
					portalGroupList[0].m_PlayerLifeObject.OnDamage += onDamage;
				}
				
				StartCoroutine("spawnEnemy");
				
				StartCoroutine("playerLifeObjectCheck");
			}
		}
	}
	
	public void EndSpawnEnemy(){
		StopCoroutine("playerLifeObjectCheck");
		
		if(portalGroupList.Count > 0){
			portalGroupList[0].m_PlayerLifeObject.collider.enabled = false;
		}
		
		stopSpawnEnemy();
	}
	
	public Transform GetFirstTargetTF(){
		if(portalGroupList.Count > 0 && portalGroupList[0].m_PlayerLifeObject != null){
			return portalGroupList[0].m_PlayerLifeObject.transform;
		}
		
		
		return null;	
	}
	
	void onDamage(string MyName){
		// damageTime only advances when at least 15 seconds have passed since it was last
		// recorded.
		if(Time.realtimeSinceStartup - damageTime >= damageAlertTime){
    		damageTime = Time.realtimeSinceStartup;       
		}
	}
	
	void stopSpawnEnemy(){
		isSpawn = false;
		StopCoroutine("spawnEnemy");
		
		if(portalGroupList.Count > 0){
			if(portalGroupList[0].PortalList.Count > 0){
				portalGroupList[0].PortalList[0].StopPortal();
			}
			// Removing index 0 makes the next group first for the following StartSpawnEnemy.
			portalGroupList.RemoveAt(0);
		}
	}
		
	IEnumerator spawnEnemy(){
		yield return new WaitForSeconds(1f);
		
		while(isSpawn){
			if(SpawnEnemyPrefabs == null 
				|| portalGroupList == null 
				|| SpawnEnemyPrefabs.childCount == 0 
				|| portalGroupList.Count == 0 
				|| portalGroupList[0].PortalList.Count == 0){
				
				StopCoroutine("playerLifeObjectCheck");
				stopSpawnEnemy();
				yield break;
			}
			
			if(StageManager.Instance == null || StageManager.Instance.TimePause){
				yield return null;
				continue;
			}
			
			
			if(EnemyManager.Instance.GetEnemyCount < MaxEnemy){
				// A random child of SpawnEnemyPrefabs is picked and its first child cloned 0.2
				// units above the first portal.
				GameObject go = Instantiate(SpawnEnemyPrefabs.GetChild(Random.Range(0, SpawnEnemyPrefabs.childCount)).GetChild(0).gameObject, portalGroupList[0].PortalList[0].CachedTransform.position + Vector3.up * 0.2f, Quaternion.identity) as GameObject;
				
				EnemyManager.Instance.AddEnemy(go.transform.GetChild(0).gameObject, true);
				
				NormalAI ai = go.transform.GetChild(0).GetComponent<NormalAI>();
				
				Destroy(go.transform.GetChild(0).GetComponent<StageMonster>());
				
				ai.Area1Distance = Radius;
				// With Radius 4.5, Area1Distance is 4.5 and Cognizance 5.5.
				ai.Cognizance = Radius+1f;
				
				ai.FirstTarget = GetFirstTargetTF();
				
				ai.IsObjectRun = true;
			}
			
			yield return new WaitForSeconds(SpawnDelay);
		}
	}
	
	IEnumerator playerLifeObjectCheck() {
		while (true) {
			if (portalGroupList[0].m_PlayerLifeObject.IsDie)
				break;

			yield return null;
		}

		if (portalGroupList.Count > 1) {
			stopSpawnEnemy();

			yield return new WaitForSeconds(1f);

			StartSpawnEnemy();
		}
	}
}
