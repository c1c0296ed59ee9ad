/*
 * Tracks whether its trigger box overlaps any live enemy, and separately whether it overlaps a
 * ResultBox or Portal. Enemies are held in a dictionary that trigger events and the FixedUpdate
 * pruning both update. checkCollision sets isCollision from the dictionary's count.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class GuideArrowCollision : MonoBehaviour {

	public bool isCollision = false;
	public bool isPortalCol = false;
	
	/// <summary>
	/// Keyed by collider, so a repeated enter for the same collider is ignored.
	/// </summary>
	Dictionary<Collider,AI> enemyDic = new Dictionary<Collider, AI>();
	
	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Enemy") {
			if (enemyDic.ContainsKey(col))
				return;
			enemyDic.Add(col, col.GetComponent<AI>());
			checkCollision();
		}
		if (col.tag == "ResultBox" || col.tag == "Portal") {
			isPortalCol = true;
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		if (col.tag == "Enemy") {
			if (enemyDic.ContainsKey(col)) {
				enemyDic.Remove(col);
				checkCollision();
			}
		}
		if (col.tag == "ResultBox" || col.tag == "Portal") {
			isPortalCol = false;
		}
	}

	void FixedUpdate()
	{
		// Entries to remove are gathered into a separate list first, because removing from a
		// Dictionary while enumerating it throws.
		List<Collider> removelist = new List<Collider>();
		foreach( KeyValuePair<Collider,AI> pair in enemyDic )
		{
			// Drops colliders that Unity reports as destroyed (null) and enemies whose AI reports
			// IsDie.
			if ( pair.Key == null || pair.Value.IsDie )
			{
				removelist.Add(pair.Key);
			}
		}

		foreach( Collider pair in removelist )
		{
			enemyDic.Remove(pair);
		}
		
		if ( removelist.Count > 0 )
		{
			checkCollision();
		}
	}
	
	void checkCollision()
	{
		if ( enemyDic.Count > 0 ) {
			isCollision = true;
		}
		else {
			isCollision = false;
		}
	}
}
