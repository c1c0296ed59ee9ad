// Plain stand-in for the game's bridge to the device's native code (the phone number, the
// device log and the native dialog). A desktop has none of these: there is no number to read,
// the log goes nowhere and the dialog is only printed.
using UnityEngine;

public class MDNManager : NonCreateSingleton<MDNManager>
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>Asks the device for its phone number; a desktop has none.</summary>
	public void GetMdn()
	{
	}

	public void ShowXcodeLog(string log)
	{
	}

	/// <summary>Shows a native dialog whose buttons answer by name to the named object.</summary>
	public void ShowDialog(string title, string message, string yes, string no, string objectName, string yesMethod, string noMethod)
	{
		Debug.Log("[" + title + "] " + message + " (" + yes + "/" + no + ")");
	}
}
