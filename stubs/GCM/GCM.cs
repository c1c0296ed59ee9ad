// Plain stand-in for the push-notification plugin (GCM): it keeps the callbacks, and a Register
// is answered as on a device without the push service: the error callback gets
// SERVICE_NOT_AVAILABLE on the main thread in a later frame. No token and no message ever arrive.
using System;
using System.Collections.Generic;
using UniRx;

public static class GCM
{
	const string ServiceNotAvailable = "SERVICE_NOT_AVAILABLE";

	static bool initialized;
	static Action<string> onError;
	static Action<Dictionary<string, object>> onMessage;
	static Action<string> onRegistered;
	static Action<string> onUnregistered;
	static Action<int> onDeleteMessages;

	internal static string[] SenderIds { get; private set; }

	public static void Initialize() { initialized = true; }

	public static void SetErrorCallback(Action<string> callback) { onError = callback; }
	public static void SetMessageCallback(Action<Dictionary<string, object>> callback) { onMessage = callback; }
	public static void SetRegisteredCallback(Action<string> callback) { onRegistered = callback; }
	public static void SetUnregisteredCallback(Action<string> callback) { onUnregistered = callback; }
	public static void SetDeleteMessagesCallback(Action<int> callback) { onDeleteMessages = callback; }

	public static void Register(params string[] senderIds)
	{
		SenderIds = senderIds;
		string error = initialized ? ServiceNotAvailable : "GCM is not initialized";
		MainThreadDispatcher.Post(() => onError?.Invoke(error));
	}
}
