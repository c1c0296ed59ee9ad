/*
 * Keeps a list of monster group objects that are hidden in the scene; SpawnMonster clones them in
 * round-robin order and registers their enemies with EnemyManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour {
	static EnemySpawner instance;
	
	public List<GameObject> SpawnMonsterList;
	
	public GameObject BonusBox = null;
	
	int index = 0;
	
	private EnemySpawner() {
	}
	
	public static EnemySpawner Instance
    {
        get
        {
            if (null == instance)
            {
                instance = FindObjectOfType(typeof(EnemySpawner)) as EnemySpawner;
            }
            return instance;
        }
    }

    private void OnApplicationQuit()
    {
        instance = null;
    }
	
	// Use this for initialization
	void Awake () {
		foreach(GameObject go in SpawnMonsterList)
		{
			go.SetActive(false);
		}
	}
	
	/// <summary>
	/// The scene copies are inactive from Awake, so their enemies are removed from EnemyManager; in
	/// each group, every child holds its enemy as its own first child.
	/// </summary>
	void Start(){
		foreach(GameObject go in SpawnMonsterList)
		{
			Transform TF = go.transform;
			for(int i=0;i<TF.childCount;i++)
			{
				if(TF.GetChild(i).childCount > 0)
					EnemyManager.Instance.SendMessage("removeEnemy",TF.GetChild(i).GetChild(0).gameObject,SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void SpawnMonster()
	{
		Transform tf = (Instantiate(SpawnMonsterList[index])as GameObject).transform;
		// Wraps the index: with three groups, spawns go 0, 1, 2, 0.
		index++;
		if(index>= SpawnMonsterList.Count)
			index = 0;
		
		for(int i=0; i<tf.childCount; i++)
		{
			if(tf.GetChild(i).childCount > 0)
				EnemyManager.Instance.AddEnemy(tf.GetChild(i).GetChild(0).gameObject,true);
		}
	}
	
	public void SpawnBonusBox()
	{
		Instantiate(BonusBox);
	}
}
