// Plain stand-in for the LINE messenger's game SDK (namespace LGCoreLite): the calls the game
// makes, answered as the SDK would for the LINE account signed in on the device. That account is
// a setting: the file line.json in the data folder (STANDIN_DATA), the user and its friends:
//   {"id": "U1001", "name": "Aki", "friends": [{"id": "U1002", "name": "Ben", "game": true}, ...]}
// ("game": the friend has signed in to this game with LINE, so it is one of the game friends).
// With no setting there is no account: a login is cancelled (OnLoginResult with CANCEL and no auth
// info) and every call that needs a logged-in user answers with an error. The access token names
// the user and its friends (JSON), which the game's server stand-in reads in place of asking LINE.
// No tamper or root state is ever reported.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.StandIn;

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
		public void setTemplateId(string id) { }
		public void setMainText(StringStringMap text) { }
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
		/// <summary>The setting's file in the data folder.</summary>
		const string SettingFile = "line.json";

		/// <summary>The signed-in user and its friends (with whether each plays the game); none before a login with the setting.</summary>
		static UserAuth auth;
		static List<(UserProfile profile, bool game)> friends = new List<(UserProfile, bool)>();

		internal LGCoreLiteAPI() { }

		public LGCInitState init(string appId, LGCLogLevel logLevel, int timeoutInterval)
		{
			if (string.IsNullOrEmpty(appId) || timeoutInterval <= 0) return LGCInitState.INVALID_PARAMETER;
			return LGCInitState.SUCCESS;
		}

		/// <summary>Signs in the setting's user; with no setting there is no account, so the login screen is closed unfinished.</summary>
		public void login()
		{
			signIn();
			if (auth != null) { OnLoginResult?.Invoke(LGCLoginState.SUCCESS, auth, null); return; }
			OnLoginResult?.Invoke(LGCLoginState.CANCEL, null, null);
		}

		/// <summary>Reads the setting: its user becomes the signed-in one, with its friends; none without the file.</summary>
		static void signIn()
		{
			auth = null;
			friends = new List<(UserProfile, bool)>();
			string path = Path.Combine(Settings.DataFolder, SettingFile);
			if (!File.Exists(path)) return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				JsonElement user = doc.RootElement, list;
				if (user.TryGetProperty("friends", out list))
				{
					foreach (JsonElement f in list.EnumerateArray())
					{
						JsonElement game;
						friends.Add((profile(f), f.TryGetProperty("game", out game) && game.GetBoolean()));
					}
				}
				UserProfile me = profile(user);
				string token = JsonSerializer.Serialize(new
				{
					id = me.getUserId(), name = me.getDisplayName(),
					friends = friends.Select(f => new { id = f.profile.getUserId(), name = f.profile.getDisplayName() }),
				});
				auth = new UserAuth(token, me);
			}
		}

		static UserProfile profile(JsonElement e)
		{
			JsonElement name;
			return new UserProfile(e.GetProperty("id").GetString(), e.TryGetProperty("name", out name) ? name.GetString() : "", "", "");
		}

		public void deleteAuthInfo() { auth = null; }

		public void pause(bool pause) { }
		public void resume() { }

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
			AnswerProfiles(friends.Select(f => f.profile), startIndex, count, callback);
		}

		/// <summary>The friends who have signed in to this game with LINE.</summary>
		public void getGameFriends(int startIndex, int count, Action<bool, int, int, int, UserProfileList, Error> callback)
		{
			AnswerProfiles(friends.Where(f => f.game).Select(f => f.profile), startIndex, count, callback);
		}

		/// <summary>The profiles of those named among the user and its friends.</summary>
		public void getProfiles(StringList users, Action<bool, int, int, int, UserProfileList, Error> callback)
		{
			IEnumerable<UserProfile> known = auth == null ? new UserProfile[0] : friends.Select(f => f.profile).Prepend(auth.getUserProfile());
			List<UserProfile> named = known.Where(p => users != null && users.Contains(p.getUserId())).ToList();
			AnswerProfiles(named, 1, named.Count, callback);
		}

		public void sendMessage(StringList receivers, Message message, Action<bool, Error> callback)
		{
			if (auth == null) { callback?.Invoke(false, NotLoggedInError()); return; }
			callback?.Invoke(true, null);
		}

		/// <summary>The page of the profiles from startIndex (from 1), with how many there are; an error without a login.</summary>
		static void AnswerProfiles(IEnumerable<UserProfile> profiles, int startIndex, int count, Action<bool, int, int, int, UserProfileList, Error> callback)
		{
			if (auth == null) { callback?.Invoke(false, startIndex, count, 0, null, NotLoggedInError()); return; }
			var page = new UserProfileList();
			foreach (UserProfile p in profiles.Skip(startIndex - 1).Take(count)) page.Add(p);
			callback?.Invoke(true, startIndex, count, profiles.Count(), page, null);
		}

		static Error NotLoggedInError() { return new Error(NotLoggedIn, "No LINE account is logged in on this device."); }

		public void Dispose() { }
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
