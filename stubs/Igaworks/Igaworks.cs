// Plain stand-ins for the ad-tracking SDK's iOS and Android plugins: they keep the session state
// and the events the game reports, in memory; nothing is sent anywhere.
using System.Collections.Generic;

public static class IgaworksADPluginIOS
{
	internal static string AppKey { get; private set; }
	internal static string CallbackHandler { get; private set; }
	internal static readonly List<string> Events = new List<string>();

	public static void IgaworksADWithAppKey(string appKey, string hashKey, bool isUseIgaworksRewardServer)
	{
		AppKey = appKey;
	}

	/// <summary>The object that would receive the SDK's callbacks by message.</summary>
	public static void _IgaworksADSetCallbackHandler(string handlerName)
	{
		CallbackHandler = handlerName;
	}

	public static void AdbrixFirstTimeExperience(string activityName) { Events.Add("firstTimeExperience:" + activityName); }
	public static void AdbrixRetention(string activityName) { Events.Add("retention:" + activityName); }
	public static void AdbrixBuy(string activityName) { Events.Add("buy:" + activityName); }
}

public static class IgaworksUnityPluginAOS
{
	internal static bool Initialized { get; private set; }
	internal static readonly List<string> Events = new List<string>();

	public static void InitPlugin()
	{
		Initialized = true;
	}

	public static class Common
	{
		internal static bool Started { get; private set; }
		internal static bool InSession { get; private set; }

		public static void startApplication() { Started = true; }
		public static void startSession() { InSession = true; }
		public static void endSession() { InSession = false; }
	}

	public static class Adbrix
	{
		public static void firstTimeExperience(string activityName) { Events.Add("firstTimeExperience:" + activityName); }
		public static void retention(string activityName) { Events.Add("retention:" + activityName); }
		public static void buy(string activityName) { Events.Add("buy:" + activityName); }
	}
}
