/*
 * Loads the configured scene with a fade in and out when clicked.
 */
using UnityEngine;
using Script.GameSystem.Manager;

public class SceneChange : MonoBehaviour 
{
	public string scene;
		
	private void OnClick()
	{
		LoadingManager.Instance.LoadLevel(scene, E_FADE_EFFECT.FadeInOut);
	}
}
