/*
 * Keeps one DirectionManager found in the scene. When a mission level loads, it removes the object
 * named Direct and plays the 00_CameraFadeOut animation on the main camera.
 */
using UnityEngine;



public class DirectionManager : MonoBehaviour 
{
	private static DirectionManager instance = null;
	
	public static DirectionManager Instance
	{
		get
		{
			if(null == instance)
			{
				instance = FindObjectOfType(typeof(DirectionManager)) as DirectionManager;
			}
			
			return instance;
		}
	}
	
	void OnApplicationQuit() { instance = null; }

	void Awake()
	{
		if(null == instance)
			instance = this;
		else if(instance != this)
		{
			// A second instance destroys its whole root object, so only the first one keeps
			// running.
			Destroy(transform.root.gameObject);
			return;
		}
	}

	void OnLevelWasLoaded(int level) 
	{	
		if( Script.GameSystem.Manager.LoadingManager.LevelIsMission )
		{
			DestroyImmediate(GameObject.Find("Direct"));
			
			GameObject targetObj = GameObject.FindGameObjectWithTag( "MainCamera" );
			
			if(targetObj == null)
				targetObj = GameObject.FindGameObjectWithTag( "MainCamera" );
			
			if(targetObj != null)
			{
				Animation anim = targetObj.GetComponent<Animation>();
				if( anim != null) 
					anim.Play("00_CameraFadeOut");
			}
		}
	}
}
