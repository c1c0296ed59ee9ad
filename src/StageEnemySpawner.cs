/*
 * Per-position spawner whose GameObject name is the integer monster position, parsed with
 * int.Parse. While enabled, it waits until its child count drops below MaxCount, waits SpawnDelay,
 * then asks EnemyManager to create a monster here. It stops for good once no boss remains or the
 * position is not a monster position.
 */
using UnityEngine;
using System.Collections;

public class StageEnemySpawner : MonoBehaviour 
{
    public float SpawnDelay = 3.0f;
    public int MaxCount { get; set; }

    void Awake()
    {
        MaxCount = 1;
    }

    void OnEnable()
    {
        StartCoroutine("EnemySpawn");
    }

    void OnDisable()
    {
        StopCoroutine("EnemySpawn");
    }

    private IEnumerator EnemySpawn()
    {
        while (true)
        {
            while (transform.childCount >= MaxCount)
                yield return null;

            yield return new WaitForSeconds(SpawnDelay);

            if( EnemyManager.Instance.IsRemainBoss() == false ||
                EnemyManager.Instance.IsMonsterPosition(int.Parse(name)) == false)
            {
                yield break;
            }

            EnemyManager.Instance.CreateMonster(transform, int.Parse(name), true);            
        }
    }  
}
