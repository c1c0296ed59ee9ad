// Plain stand-in for the Facebook SDK's FB class: Init initializes at once and calls back, and
// ActivateApp counts an app-activation event. No account is signed in and nothing is sent.
using System;
using UnityEngine;

public static class FB
{
	public static bool IsInitialized { get; private set; }

	/// <summary>The app-activation events logged since start.</summary>
	internal static int ActivationCount { get; private set; }

	public static void Init(Action onInitComplete)
	{
		IsInitialized = true;
		onInitComplete?.Invoke();
	}

	public static void ActivateApp()
	{
		if (!IsInitialized)
		{
			Debug.LogError("FB.ActivateApp: the SDK is not initialized; call FB.Init first.");
			return;
		}
		ActivationCount++;
	}
}
