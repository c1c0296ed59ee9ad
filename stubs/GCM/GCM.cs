// Plain stand-in for the push-notification plugin (GCM): it keeps the error and registration
// callbacks, and a Register is answered in a later frame on the main thread with the device's
// registration id (the same on every start of this device). No message is ever delivered.
using System;
using System.Collections.Generic;
using UniRx;

public static class GCM
{
	static bool initialized;
	static Action<string> onError;
	static Action<string> onRegistered;

	public static void Initialize() { initialized = true; }

	public static void SetErrorCallback(Action<string> callback) { onError = callback; }
	public static void SetMessageCallback(Action<Dictionary<string, object>> callback) { }
	public static void SetRegisteredCallback(Action<string> callback) { onRegistered = callback; }
	public static void SetUnregisteredCallback(Action<string> callback) { }
	public static void SetDeleteMessagesCallback(Action<int> callback) { }

	public static void Register(params string[] senderIds)
	{
		if (!initialized)
		{
			MainThreadDispatcher.Post(() => onError?.Invoke("GCM is not initialized"));
			return;
		}
		string registrationId = "push-" + UnityEngine.SystemInfo.deviceUniqueIdentifier;
		MainThreadDispatcher.Post(() => onRegistered?.Invoke(registrationId));
	}
}
