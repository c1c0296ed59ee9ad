using UnityEngine;
using Multi;

/// <summary>
/// Empty Unity hooks; the ready scene has no behaviour of its own.
/// </summary>
public class PvPTagReadyScene : MonoBehaviour {

	void Awake()
	{

	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnDestroy()
	{

	}
}
