/*
 * Opens an app store page. The constructor fixes StoreType to the first enum value. On phone
 * platforms, OpenURL asks getURL for a market link chosen by the current LoginManager's login type
 * and does nothing when none comes back; every other platform opens one fixed link.
 */
using UnityEngine;

public class StoreManager
{
	public enum E_StoreType
	{
		Google,
		Apple
	}

	public readonly E_StoreType StoreType;

	public StoreManager()
	{
		StoreType = E_StoreType.Google;
	}

	public void OpenURL()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			string uRL = getURL();
			if (string.IsNullOrEmpty(uRL))
			{
				return;
			}
			Application.OpenURL(uRL);
		}
		else
		{
			Application.OpenURL("itms://itunes.apple.com/app/appcrafthd/id692669085");
		}
	}

	private string getURL()
	{
		if (NonCreateSingleton<LoginManager>.Instance == null)
		{
			return null;
		}
		// Only two login types map to a link; the rest, and an absent LoginManager, give null.
		switch (NonCreateSingleton<LoginManager>.Instance.LoginType)
		{
		case LoginManager.E_LoginType.Line:
			return "market://details?id=google.as.dragonica.sea";
		case LoginManager.E_LoginType.Wayi:
			return null;
		case LoginManager.E_LoginType.Renrenor:
			return "market://details?id=com.dnandroid.dragonica";
		case LoginManager.E_LoginType.JalnoRex:
			return null;
		default:
			return null;
		}
	}
}
