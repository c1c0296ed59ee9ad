// Plain stand-in for the game's bridge to the device's native code (the phone number, the
// device log and the native dialog). A desktop has no number to read and the log goes nowhere;
// the native dialog is drawn with the on-screen GUI, and its buttons answer by name to the named
// object, as the device's dialog does.
using UnityEngine;

public class MDNManager : NonCreateSingleton<MDNManager>
{
	private string[] dialog;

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
		dialog = new[] { title, message, yes, no, objectName, yesMethod, noMethod };
	}

	void OnGUI()
	{
		if (dialog == null)
			return;
		GUI.Box(new Rect(0, 0, 300, 150), dialog[0]);
		GUI.Label(new Rect(10, 30, 280, 60), dialog[1]);
		string answer = GUI.Button(new Rect(10, 100, 130, 40), dialog[2]) ? dialog[5]
			: GUI.Button(new Rect(160, 100, 130, 40), dialog[3]) ? dialog[6] : null;
		if (answer == null)
			return;
		GameObject receiver = GameObject.Find(dialog[4]);
		dialog = null;
		if (receiver != null)
			receiver.SendMessage(answer);
	}
}
