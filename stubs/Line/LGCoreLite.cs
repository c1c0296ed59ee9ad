// Plain stand-in for the LINE messenger's game SDK (namespace LGCoreLite): the calls the game
// makes, answered as the SDK would on a device with no LINE account. Init succeeds, a login is
// cancelled (OnLoginResult with CANCEL and no auth info), and every call that needs a logged-in
// user answers with an error. No tamper or root state is ever reported.
using System;
using System.Collections;
using System.Collections.Generic;

namespace LGCoreLite
{
	public enum LGCLogLevel { verbose, debug, info, warning, error }

	public enum LGCInitState { SUCCESS, FAILURE, INVALID_PARAMETER }

	public enum LGCLoginState { SUCCESS, FAILURE, CANCEL }

	public enum LGCLitmusState { NONE, ROOT_NORMAL, ROOT_SUPER, ROOT_OTHER, DEBUG_MODE_GAME_CLIENT, MOD_HACK_GAME_CLIENT }

	/// <summary>Whether the notices could be fetched over the network.</summary>
	public enum LGCLanState { NONE, ONLINE, OFFLINE }

	public class Error
	{
		readonly int code;
		readonly string message;

		public Error(int code, string message) { this.code = code; this.message = message; }

		public int getCode() { return code; }
		public string getMessage() { return message; }
		public override string ToString() { return "Error(" + code + "): " + message; }
	}

	public class UserProfile
	{
		readonly string userId, displayName, pictureUrl, statusMessage;

		public UserProfile(string userId, string displayName, string pictureUrl, string statusMessage)
		{
			this.userId = userId;
			this.displayName = displayName;
			this.pictureUrl = pictureUrl;
			this.statusMessage = statusMessage;
		}

		public string getUserId() { return userId; }
		public string getDisplayName() { return displayName; }
		public string getPictureUrl() { return pictureUrl; }
		public string getStatusMessage() { return statusMessage; }
	}

	public class UserAuth
	{
		readonly string accessToken;
		readonly UserProfile profile;

		public UserAuth(string accessToken, UserProfile profile) { this.accessToken = accessToken; this.profile = profile; }

		public string getAccessToken() { return accessToken; }
		public UserProfile getUserProfile() { return profile; }
		public override string ToString() { return "UserAuth(" + (profile != null ? profile.getUserId() : "no profile") + ")"; }
	}

	public class UserProfileList : IEnumerable<UserProfile>
	{
		readonly List<UserProfile> items = new List<UserProfile>();

		public int Count { get { return items.Count; } }
		public void Add(UserProfile profile) { items.Add(profile); }
		public IEnumerator<UserProfile> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}

	public class StringList : List<string>
	{
	}

	public class StringStringMap : Dictionary<string, string>
	{
	}

	/// <summary>A message built from a template registered with the messenger.</summary>
	public class Message
	{
		string templateId;
		StringStringMap mainText;

		public void setTemplateId(string id) { templateId = id; }
		public void setMainText(StringStringMap text) { mainText = text; }
		internal string TemplateId { get { return templateId; } }
		internal StringStringMap MainText { get { return mainText; } }
	}

	/// <summary>The game's store information sent with the notices.</summary>
	public class AppInfo
	{
		internal string version = "", marketAppLink = "", marketBrowserLink = "", extras = "";

		public string getVersion() { return version; }
		public string getMarketAppLink() { return marketAppLink; }
		public string getMarketBrowserLink() { return marketBrowserLink; }
		public string getExtras() { return extras; }
	}

	/// <summary>One notice of the notice service.</summary>
	public class Notification
	{
		internal long noticeId, open, close, markTime;
		internal int revision, repeat, interval, type;
		internal bool immediately, startupOnly, confirmed;
		internal string status = "", title = "", content = "", contentUrl = "", targets = "", typeString = "", format = "", link = "", extras = "";

		public long getNoticeId() { return noticeId; }
		public int getRevision() { return revision; }
		public string getStatus() { return status; }
		public string getTitle() { return title; }
		public string getContent() { return content; }
		public string getContentUrl() { return contentUrl; }
		public long getOpen() { return open; }
		public long getClose() { return close; }
		public string getTargets() { return targets; }
		public bool getImmediately() { return immediately; }
		public bool getStartupOnly() { return startupOnly; }
		public int getRepeat() { return repeat; }
		public int getInterval() { return interval; }
		public string getTypeString() { return typeString; }
		public int getType() { return type; }
		public string getFormat() { return format; }
		public string getLink() { return link; }
		public bool getConfirmed() { return confirmed; }
		public long getMarkTime() { return markTime; }
		public string getExtras() { return extras; }
	}

	/// <summary>The notices fetched from the messenger's notice service.</summary>
	public class NotificationPayload
	{
		readonly List<Notification> notifications;
		readonly AppInfo appInfo;

		public NotificationPayload(AppInfo appInfo, List<Notification> notifications)
		{
			this.appInfo = appInfo;
			this.notifications = notifications;
		}

		public int getAddedNoticesCount() { return notifications.Count; }
		public AppInfo getAppInfo() { return appInfo; }
		public List<Notification> getNotificationList() { return notifications; }
	}

	/// <summary>
	/// A handle on the SDK. Disposing a handle does not end the SDK session: the factory hands
	/// out new handles on the same session.
	/// </summary>
	public class LGCoreLiteAPI : IDisposable
	{
		/// <summary>Error code of the calls that need a logged-in user.</summary>
		const int NotLoggedIn = 401;

		public static Action OnRetryLogin;
		public static Action<LGCLitmusState> OnLitmusState;
		public static Action<LGCLoginState, UserAuth, Error> OnLoginResult;
		public static Action<bool, LGCLanState, NotificationPayload, Error> OnNoticeResult;

		internal static bool Initialized { get; private set; }
		internal static bool Paused { get; private set; }
		/// <summary>The signed-in user; the stand-in has no account, so this stays null.</summary>
		static UserAuth auth;

		bool disposed;

		internal LGCoreLiteAPI() { }

		public LGCInitState init(string appId, LGCLogLevel logLevel, int timeoutInterval)
		{
			if (string.IsNullOrEmpty(appId) || timeoutInterval <= 0) return LGCInitState.INVALID_PARAMETER;
			Initialized = true;
			return LGCInitState.SUCCESS;
		}

		/// <summary>There is no account on this device, so the login screen is closed unfinished.</summary>
		public void login()
		{
			if (auth != null) { OnLoginResult?.Invoke(LGCLoginState.SUCCESS, auth, null); return; }
			OnLoginResult?.Invoke(LGCLoginState.CANCEL, null, null);
		}

		public void deleteAuthInfo() { auth = null; }

		public void pause(bool pause) { Paused = pause; }
		public void resume() { Paused = false; }

		public void getNotice(bool showDialog)
		{
			var payload = new NotificationPayload(new AppInfo(), new List<Notification>());
			OnNoticeResult?.Invoke(true, LGCLanState.OFFLINE, payload, null);
		}

		public void getUserProfile(Action<bool, UserProfile, Error> callback)
		{
			if (auth == null) { callback?.Invoke(false, null, NotLoggedInError()); return; }
			callback?.Invoke(true, auth.getUserProfile(), null);
		}

		public void getUserFriends(int startIndex, int count, Action<bool, int, int, int, UserProfileList, Error> callback)
		{
			AnswerProfiles(startIndex, count, callback);
		}

		public void getGameFriends(int startIndex, int count, Action<bool, int, int, int, UserProfileList, Error> callback)
		{
			AnswerProfiles(startIndex, count, callback);
		}

		public void getProfiles(StringList users, Action<bool, int, int, int, UserProfileList, Error> callback)
		{
			AnswerProfiles(1, users == null ? 0 : users.Count, callback);
		}

		public void sendMessage(StringList receivers, Message message, Action<bool, Error> callback)
		{
			if (auth == null) { callback?.Invoke(false, NotLoggedInError()); return; }
			callback?.Invoke(true, null);
		}

		/// <summary>The user has no friends on the stand-in: an empty page, or an error without a login.</summary>
		static void AnswerProfiles(int startIndex, int count, Action<bool, int, int, int, UserProfileList, Error> callback)
		{
			if (auth == null) { callback?.Invoke(false, startIndex, count, 0, null, NotLoggedInError()); return; }
			callback?.Invoke(true, startIndex, count, 0, new UserProfileList(), null);
		}

		static Error NotLoggedInError() { return new Error(NotLoggedIn, "No LINE account is logged in on this device."); }

		public void Dispose() { disposed = true; }

		internal bool IsDisposed { get { return disposed; } }
	}

	public static class LGCoreLiteAPIFactory
	{
		static bool created;

		/// <summary>Starts the SDK session (once) and returns a handle on it.</summary>
		public static LGCoreLiteAPI createInstance()
		{
			created = true;
			return new LGCoreLiteAPI();
		}

		/// <summary>A handle on the session, or null before createInstance.</summary>
		public static LGCoreLiteAPI getInstance()
		{
			return created ? new LGCoreLiteAPI() : null;
		}
	}
}
