// Plain stand-ins for the ad-tracking SDK's iOS and Android plugins: they keep the events the game
// reports, in memory; nothing is sent anywhere.
using System.Collections.Generic;

public static class IgaworksADPluginIOS
{
	internal static readonly List<string> Events = new List<string>();

	public static void IgaworksADWithAppKey(string appKey, string hashKey, bool isUseIgaworksRewardServer)
	{
	}

	/// <summary>The object that would receive the SDK's callbacks by message.</summary>
	public static void _IgaworksADSetCallbackHandler(string handlerName)
	{
	}

	public static void AdbrixFirstTimeExperience(string activityName) { Events.Add("firstTimeExperience:" + activityName); }
	public static void AdbrixRetention(string activityName) { Events.Add("retention:" + activityName); }
	public static void AdbrixBuy(string activityName) { Events.Add("buy:" + activityName); }
}

public static class IgaworksUnityPluginAOS
{
	internal static readonly List<string> Events = new List<string>();

	public static void InitPlugin()
	{
	}

	public static class Common
	{
		public static void startApplication() { }
		public static void startSession() { }
		public static void endSession() { }
	}

	public static class Adbrix
	{
		public static void firstTimeExperience(string activityName) { Events.Add("firstTimeExperience:" + activityName); }
		public static void retention(string activityName) { Events.Add("retention:" + activityName); }
		public static void buy(string activityName) { Events.Add("buy:" + activityName); }
	}
}
