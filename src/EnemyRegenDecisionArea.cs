/*
 * Tracks whether a Player-tagged collider is currently inside this trigger, using its enter and
 * exit events.
 */
using UnityEngine;

public class EnemyRegenDecisionArea : MonoBehaviour 
{
	public bool isInnerPlayer = false;
	
	void OnTriggerEnter(Collider col) 
	{
		if (col.tag == "Player")
		{
			isInnerPlayer = true;
		}				
	}
	
	void OnTriggerExit(Collider col) 
	{
		if (col.tag == "Player")
		{
			isInnerPlayer = false;
		}
	}
}
