/*
 * When the group object is disabled, removes from the enemy manager the first grandchild under
 * each child, which is the same slot the block managers look enemies up in.
 */
using UnityEngine;

public class EnemyGroupDeleter : MonoBehaviour
{
	Transform myTransform;
	
	void Awake()
	{
		myTransform = transform;
	}
	
	void OnDisable()
	{
		for(int i = 0; i < myTransform.childCount; i++)
		{
			if(myTransform.GetChild(i).childCount > 0 && EnemyManager.Instance != null)
				EnemyManager.Instance.RemoveEnemy(myTransform.GetChild(i).GetChild(0).gameObject);
		}
	}
}
