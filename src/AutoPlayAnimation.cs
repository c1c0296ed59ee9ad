/*
 * Plays the object's default animation each time it is enabled, waiting until the end of that
 * frame first.
 */
using UnityEngine;
using System.Collections;

public class AutoPlayAnimation : MonoBehaviour {
	
	Animation ani = null;
	
	void Awake(){
		ani = animation;
	}
	
	void OnEnable(){
		StartCoroutine("Wait");
	}
	
	IEnumerator Wait () {
		yield return new WaitForEndOfFrame();
		
		
		if (ani != null) {
			ani.Play();
		}
	}
}
