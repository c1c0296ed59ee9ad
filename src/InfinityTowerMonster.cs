/*
 * Holds a public IsCount flag; destroying this component runs nothing.
 */
using UnityEngine;

public class InfinityTowerMonster : MonoBehaviour
{
	public bool IsCount = true;

	void OnDestroy()
	{
	}
}
