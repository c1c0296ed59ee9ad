/*
 * Empty MonoBehaviour whose Start and Update methods do nothing.
 */
using UnityEngine;

public class UIProgressBarAnimator : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
