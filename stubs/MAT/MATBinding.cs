// Plain stand-in for the mobile app tracking SDK's binding (namespace MATSDK): it keeps the
// settings and the events the game measures, in memory; nothing is sent anywhere.
using System.Collections.Generic;

namespace MATSDK
{
	public static class MATBinding
	{
		internal static string AdvertiserId { get; private set; }
		internal static string ConversionKey { get; private set; }
		internal static string PackageName { get; private set; }
		internal static string UserId { get; private set; }
		internal static bool FacebookEventLogging { get; private set; }
		internal static bool DelegateEnabled { get; private set; }
		internal static int DeeplinkTimeout { get; private set; }
		internal static int SessionCount { get; private set; }
		internal static readonly List<string> Events = new List<string>();

		public static void Init(string advertiserId, string conversionKey)
		{
			AdvertiserId = advertiserId;
			ConversionKey = conversionKey;
		}

		public static void SetPackageName(string packageName) { PackageName = packageName; }

		public static void SetFacebookEventLogging(bool enable, bool limit) { FacebookEventLogging = enable; }

		/// <summary>Waits this many milliseconds for a deferred deep link; the stand-in has none.</summary>
		public static void CheckForDeferredDeeplinkWithTimeout(int timeoutMillis) { DeeplinkTimeout = timeoutMillis; }

		public static void SetDelegate(bool enable) { DelegateEnabled = enable; }

		public static void MeasureSession() { SessionCount++; }

		public static void SetUserId(string userId) { UserId = userId; }

		public static void MeasureEvent(string eventName) { Events.Add(eventName); }
	}
}
