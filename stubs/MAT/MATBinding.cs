// Plain stand-in for the mobile app tracking SDK's binding (namespace MATSDK): it counts the
// sessions and keeps the events the game measures, in memory; nothing is sent anywhere.
using System.Collections.Generic;

namespace MATSDK
{
	public static class MATBinding
	{
		internal static int SessionCount { get; private set; }
		internal static readonly List<string> Events = new List<string>();

		public static void Init(string advertiserId, string conversionKey)
		{
		}

		public static void SetPackageName(string packageName) { }

		public static void SetFacebookEventLogging(bool enable, bool limit) { }

		/// <summary>Waits this many milliseconds for a deferred deep link; the stand-in has none.</summary>
		public static void CheckForDeferredDeeplinkWithTimeout(int timeoutMillis) { }

		public static void SetDelegate(bool enable) { }

		public static void MeasureSession() { SessionCount++; }

		public static void SetUserId(string userId) { }

		public static void MeasureEvent(string eventName) { Events.Add(eventName); }
	}
}
