/*
 * The first Player entry starts StageEnemySpawnManager spawning; isSpawn ignores every later
 * entry.
 */
using UnityEngine;

public class SpawnTrigger : MonoBehaviour 
{
    private bool isSpawn;

    private void OnTriggerEnter(Collider col)
    {
        if (isSpawn)
            return;

        if (col.tag == "Player")
        {
            isSpawn = true;
            StageEnemySpawnManager.Instance.StartSpawnEnemy();
        }
    }
}
