/*
 * Gathers child spawners, drops those whose numeric name is not a monster position, and splits
 * MaxCount among the rest by integer division.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageEnemySpawnerController : MonoBehaviour 
{
    public int MaxCount = 20;
    public int NowEnemyCount {get; private set;}

    

    private List<StageEnemySpawner> spawnerList;

    void Awake()
    {
        spawnerList = new List<StageEnemySpawner>(GetComponentsInChildren<StageEnemySpawner>());
    }

    private void Start()
    {
        spawnerList.RemoveAll((StageEnemySpawner spawner) =>
        {
            return EnemyManager.Instance.IsMonsterPosition(int.Parse(spawner.name)) == false;
        });

        foreach (StageEnemySpawner spawner in spawnerList)
            spawner.MaxCount = MaxCount / spawnerList.Count;
    }
}
