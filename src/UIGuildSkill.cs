using UnityEngine;

/// <summary>
/// Component whose Start and Update are empty.
/// </summary>
public class UIGuildSkill : MonoBehaviour {
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
