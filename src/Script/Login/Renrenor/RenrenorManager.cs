// Plain stand-in for the game's bridge to its sign-in SDK: the SDK's account screen is not there,
// so Login signs in the account this device used last (or a new one made from the device id),
// GuestLogin signs in the device's guest account; both answer through onLoginEvent as the SDK's
// callback would, with a fresh token. The session is kept in PlayerPrefs for silent logins.
using System;
using UnityEngine;

namespace Script.Login.Renrenor
{
	public class RenrenorManager : NonCreateSingleton<RenrenorManager>
	{
		/// <summary>Login types the SDK reports with a login.</summary>
		public const int LOGIN_TYPE_ACCOUNT = 1;
		public const int LOGIN_TYPE_GUEST = 2;

		private const string SESSION_UID = "RENRENOR_UID";
		private const string SESSION_TYPE = "RENRENOR_LOGIN_TYPE";

		public static event Init onInit;
		public static event LoginEvent onLoginEvent;

		/// <summary>Whether the SDK's floating button is shown.</summary>
		public bool IsButtonEnabled { get; private set; }

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		void Start()
		{
			IsButtonEnabled = true;
			if (onInit != null)
			{
				onInit(true, null);
			}
		}

		public void Login()
		{
			string uid = PlayerPrefs.GetString(SESSION_UID, string.Empty);
			if (string.IsNullOrEmpty(uid) || PlayerPrefs.GetInt(SESSION_TYPE, 0) != LOGIN_TYPE_ACCOUNT)
			{
				uid = "rr" + deviceId();
			}
			signIn(uid, LOGIN_TYPE_ACCOUNT);
		}

		public void GuestLogin()
		{
			signIn("rrguest" + deviceId(), LOGIN_TYPE_GUEST);
		}

		public void Logout()
		{
			PlayerPrefs.DeleteKey(SESSION_UID);
			PlayerPrefs.DeleteKey(SESSION_TYPE);
			IsButtonEnabled = true;
		}

		/// <summary>A session kept from an earlier login signs in without the account screen.</summary>
		public bool IsCanSilentLogin()
		{
			return !string.IsNullOrEmpty(PlayerPrefs.GetString(SESSION_UID, string.Empty));
		}

		public void ButtonDisable()
		{
			IsButtonEnabled = false;
		}

		private void signIn(string uid, int loginType)
		{
			PlayerPrefs.SetString(SESSION_UID, uid);
			PlayerPrefs.SetInt(SESSION_TYPE, loginType);
			if (onLoginEvent != null)
			{
				onLoginEvent(uid, uid, Guid.NewGuid().ToString("N"), loginType);
			}
		}

		private static string deviceId()
		{
			return SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty).ToLower();
		}
	}
}
