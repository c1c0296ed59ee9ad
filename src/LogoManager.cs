/*
 * Creates the title UI when the logo scene starts and destroys it on teardown if it still exists.
 */
using Script.UI.Base;
using Script.UI.Title;
using UnityEngine;

/// <summary>
/// 로고 UI 매니저
/// </summary>
public class LogoManager : MonoBehaviour
{
	#region UNITY_METHOD
	
	void Start()
	{
		TitleUIManager.CreateUI();
	}
	
	void OnDestroy()
	{
		if (TitleUIManager.IsCreated == true)
		{
			TitleUIManager.DestroyUI();
		}
	}

	#endregion //UNITY_METHOD
}
