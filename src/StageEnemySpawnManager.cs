/*
 * Scene singleton that, once started, spawns enemies on a timer while the enemy count stays under
 * MaxEnemy. Each spawn clones the first child of the next SpawnEnemyPrefabs entry at the next
 * spawn position. It then registers the clone with EnemyManager and sets its NormalAI ranges and
 * first target. Prefab and position indices advance together but wrap separately.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.GameSystem.Manager;

public class StageEnemySpawnManager : MonoBehaviour 
{
    private static StageEnemySpawnManager instance;

    private Transform target;
    public Transform SpawnEnemyPrefabs;
    public Transform SpawnPositions;
    public string targetTag = "Player";
    public float SpawnDelay = 1.5f;
    public float Radius = 4.5f;

    private List<Transform> spawnPositionList = new List<Transform>();
    public int MaxEnemy = 10;

    private int spawnPositionIndex;
    private int spawnEnemyIndex;
    private bool isSpawn;

    private StageEnemySpawnManager()
    {
    }

    public static StageEnemySpawnManager Instance
    {
        get
        {
            // Found lazily with FindObjectOfType and cached; OnApplicationQuit clears the cache.
            if (null == instance)
                instance = FindObjectOfType(typeof(StageEnemySpawnManager)) as StageEnemySpawnManager;
            return instance;
        }
    }

    private void OnApplicationQuit()
    {
        instance = null;
    }

    private Transform Target
    {
        get
        {
            if(target == null)
            {
                GameObject targetObject = GameObject.FindWithTag("Player");
                if(targetObject != null)
                    target = targetObject.transform;
            }
            return target;
        }
    }

    void Start()
    {
        for (int i = 0; i < SpawnPositions.childCount; i++)
            foreach (Transform t in SpawnPositions)
                spawnPositionList.Add(t);
    }

    public Transform GetEnemyPosition(int positionIndex)
    {
        // Out-of-range indices return null instead of throwing.
        if(positionIndex < 0 || positionIndex >= spawnPositionList.Count)
            return null;

        return spawnPositionList[positionIndex];
    }

    public void StartSpawnEnemy()
    {
        if (isSpawn)
            return;

        isSpawn = true;
        StartCoroutine("spawnEnemy");
    }

    public void StopSpawnEnemy()
    {
        isSpawn = false;
        StopCoroutine("spawnEnemy");
    }

    private IEnumerator spawnEnemy()
    {
        // Does nothing while a multi dungeon is playing; isSpawn stays set, so StartSpawnEnemy
        // cannot restart it until StopSpawnEnemy is called.
        if (MultiDungeonManager.Instance.IsDungeonPlaying)
            yield break;

        while (isSpawn)
        {
            if (SpawnEnemyPrefabs == null || SpawnPositions == null || SpawnEnemyPrefabs.childCount == 0 || SpawnPositions.childCount == 0)
                yield break;

		   // While no StageManager exists or time is paused, it retries every frame without
		   // spawning or advancing indices.
		   if (StageManager.Instance == null || StageManager.Instance.TimePause)
			{
				yield return null;
				continue;
			}
		
            if (EnemyManager.Instance.GetEnemyCount < MaxEnemy)
            {        
                // The spawned object's first child is the enemy itself: it is what EnemyManager
                // tracks and where NormalAI is read.
                GameObject go = Instantiate(SpawnEnemyPrefabs.GetChild(spawnEnemyIndex).GetChild(0).gameObject, spawnPositionList[spawnPositionIndex].position, Quaternion.identity) as GameObject;

                EnemyManager.Instance.AddEnemy(go.transform.GetChild(0).gameObject);

                NormalAI ai = go.transform.GetChild(0).GetComponent<NormalAI>();
                // With the default Radius of 4.5, Area1Distance is 4.5 and Cognizance is 5.5.
                ai.Area1Distance = Radius;
                ai.Cognizance = Radius + 1;

                if (Target != null)
                    ai.FirstTarget = Target;

                spawnPositionIndex++;
                spawnEnemyIndex++;

                // The indices wrap separately: with 3 prefabs and 2 positions, the spawns run
                // prefabs 0,1,2,0 at positions 0,1,0,1.
                if (spawnPositionIndex >= spawnPositionList.Count)
                    spawnPositionIndex = 0;

                if (spawnEnemyIndex >= SpawnEnemyPrefabs.childCount)
                    spawnEnemyIndex = 0;
            }
            // The delay applies even when the cap blocked a spawn, so the count is rechecked every
            // SpawnDelay seconds.
            yield return new WaitForSeconds(SpawnDelay);
        }
    }    
}
