using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Script.Data.Enum;
using Script.Data.Manager.Base;
using Script.GameSystem.Manager;
using Script.UI.Control;
using Script.UI.MessageBox;
using Script.UI.Title;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;

/// <summary>
/// Persistent connection to the servers. After the login process has an ID, the network step
/// (mLoginState = ResourceUpdate or Connect) logs in to the login server, asks it for the game
/// server (LOGIN_SERVER_INFO), logs in there, syncs the clock, checks the data versions, downloads
/// what changed, loads the animation sets and reads the data tables; the title then waits for a
/// touch, and SendUserInfo takes the account's data and opens character selection. Requests go out
/// as extension messages named by the Protocol key, and each reply goes back to Protocol.Receive of
/// the same key.
/// </summary>
public partial class NetworkManager : NonCreateSingleton<NetworkManager>
{
	public enum E_ServerState
	{
		/// <summary>Not connected: the title waits for a login.</summary>
		None,
		/// <summary>The stored data versions belong to another client version and are dropped first.</summary>
		ResourceUpdate,
		/// <summary>Connecting to the login server.</summary>
		Connect,
		/// <summary>Logging in to the login server and asking it for the game server.</summary>
		AuthLogin,
		/// <summary>Connecting to the game server.</summary>
		GameConnect,
		/// <summary>Logging in to the game server.</summary>
		GameLogin,
		/// <summary>Downloading changed data and reading the data tables.</summary>
		LoadData,
		/// <summary>Logged in and loaded: the account's characters can be listed.</summary>
		Enter,
		/// <summary>Playing with a character.</summary>
		TownEnter,
	}

	/// <summary>
	/// One request waiting for its reply: it is sent again after a reconnection.
	/// </summary>
	private class PendingRequest
	{
		public readonly Protocol Protocol;
		public readonly SFSObject Data;
		public readonly bool IsShowLoading;

		public PendingRequest(Protocol protocol, SFSObject data, bool isShowLoading)
		{
			Protocol = protocol;
			Data = data;
			IsShowLoading = isShowLoading;
		}
	}

	/// <summary>Port the login server listens on when no setting names another.</summary>
	public const int DEFAULT_LOGIN_PORT = 9933;
	/// <summary>Environment setting with the login server's port.</summary>
	public const string LOGIN_PORT_SETTING = "GAME_SERVER_PORT";
	/// <summary>PlayerPrefs key of the client version the stored data versions belong to.</summary>
	private const string RESOURCE_VERSION_KEY = "res_ver";
	/// <summary>Seconds a message shown before an automatic quit or return to the title stays up.</summary>
	private const float AUTO_WAIT_TIME = 3f;
	private const string LOGIN_ZONE = "Login";
	private const string GAME_ZONE = "Game";
	/// <summary>Folder of the asset bundles that hold the characters' animations.</summary>
	private const string ANIMATION_BUNDLES = "Public/Animation/";

	/// <summary>The servers to use; ServerType names their host names.</summary>
	public GameServerType mServerType = GameServerType.BrisaVioReal;

	/// <summary>Port of the login server (the setting GAME_SERVER_PORT replaces it at start).</summary>
	public int LoginServerPort = DEFAULT_LOGIN_PORT;

	/// <summary>Version of this client, sent at login and kept with the stored data versions.</summary>
	public readonly string DN_VERSION = "1.0.0";

	#region events
	public event Action onStartCheckSession;
	public event Action onStartAuthConnect;
	public event Action onStartAuthLogin;
	public event Action onStartGameConnect;
	public event Action onStartGameLogin;
	public event Action onFinishedDownload;
	public event Action onFinishedLoad;
	public event LoadingTotalProcessEvent onDownloadData;
	public event LoadingTotalProcessEvent onLoadData;
	public event LoadingTotalProcessEvent onLoadAnimation;
	public event LoadingSubProcessEvent onDownloadSubData;
	public event LoadingSubProcessEvent onLoadSubData;
	public event LoadingSubProcessEvent onLoadSubAnimation;
	/// <summary>Raised when the game server's connection is lost, or closed to go back to the title.</summary>
	public event Action EventDisconnect;
	#endregion

	private static readonly byte[] cipherKey = Encoding.ASCII.GetBytes("tk7Qm2Lx9Vb4Rn8W");
	private static readonly byte[] cipherIv = Encoding.ASCII.GetBytes("c3Hp6Zs1Jd5Fy0Ug");

	private SmartFox sfs;
	private E_ServerState loginState = E_ServerState.None;
	private DServerInfo serverInfo;
	private readonly List<PendingRequest> pendingList = new List<PendingRequest>();
	private bool isGameServer;
	private bool isReconnect;
	private bool isResumeAfterReconnect;
	private bool isQuitting;
	/// <summary>The data managers keep their tables across logins: only the managers' scene clears them.</summary>
	private bool isDataLoaded;
	private long delayTime;
	private string channelName;

	/// <summary>
	/// The network step: ResourceUpdate or Connect starts the login; the other states are set as
	/// the steps go (TownEnter once a character has joined the game map).
	/// </summary>
	public E_ServerState mLoginState
	{
		get { return loginState; }
		set
		{
			loginState = value;
			switch (value)
			{
				case E_ServerState.ResourceUpdate:
					updateResource();
					break;
				case E_ServerState.Connect:
					connectLoginServer();
					break;
			}
		}
	}

	/// <summary>
	/// True when the stored data versions were not made by this client version (first start,
	/// another version, or data that failed to load), so they are dropped before the login.
	/// </summary>
	public bool IsNewResource
	{
		get { return PlayerPrefs.GetString(RESOURCE_VERSION_KEY, string.Empty) != DN_VERSION; }
	}

	public bool IsConnected
	{
		get { return sfs != null && sfs.IsConnected; }
	}

	/// <summary>Server clock minus this device's clock, in ticks; add it to UtcNow for the server's time.</summary>
	public long DelayTime
	{
		get { return delayTime; }
	}

	/// <summary>Store whose purchases this client makes.</summary>
	public StoreManager.E_StoreType StoreType
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer ? StoreManager.E_StoreType.Apple : StoreManager.E_StoreType.Google; }
	}

	#region Unity
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		int port;
		string setting = Environment.GetEnvironmentVariable(LOGIN_PORT_SETTING);
		if (!string.IsNullOrEmpty(setting) && int.TryParse(setting, out port))
		{
			LoginServerPort = port;
		}
	}

	IEnumerator Start()
	{
		// The managers' scene leads to the title once every manager in it has started.
		if (LoadingManager.loadedLevelName == "ManagerLoading")
		{
			yield return null;
			LoadingManager.Instance.LoadLevel("Title");
		}
	}

	void Update()
	{
		if (sfs != null)
		{
			sfs.ProcessEvents();
		}
	}

	void OnDestroy()
	{
		closeConnection();
	}

	protected override void OnApplicationQuit()
	{
		base.OnApplicationQuit();
		closeConnection();
	}
	#endregion

	#region login steps
	/// <summary>
	/// Drops the stored versions of every data table, so the data is taken again as the server
	/// lists it, and records this client version with them.
	/// </summary>
	private void updateResource()
	{
		if (onStartCheckSession != null)
		{
			onStartCheckSession();
		}
		foreach (Constants.Resource.E_DataType type in Enum.GetValues(typeof(Constants.Resource.E_DataType)))
		{
			PlayerPrefs.DeleteKey(Constants.Resource.GetEnumResKey(type));
			PlayerPrefs.DeleteKey(Constants.Resource.GetEnumResHashKey(type));
		}
		PlayerPrefs.SetString(RESOURCE_VERSION_KEY, DN_VERSION);
		PlayerPrefs.Save();
		mLoginState = E_ServerState.Connect;
	}

	private void connectLoginServer()
	{
		isGameServer = false;
		isReconnect = false;
		if (onStartAuthConnect != null)
		{
			onStartAuthConnect();
		}
		connect(ServerType.GetByKey(mServerType).Value, LoginServerPort);
	}

	private void connectGameServer()
	{
		isGameServer = true;
		loginState = E_ServerState.GameConnect;
		if (onStartGameConnect != null)
		{
			onStartGameConnect();
		}
		connect(serverInfo.ip, serverInfo.port);
	}

	private void connect(string host, int port)
	{
		closeConnection();
		sfs = new SmartFox();
		sfs.AddEventListener(SFSEvent.CONNECTION, onConnection);
		sfs.AddEventListener(SFSEvent.CONNECTION_LOST, onConnectionLost);
		sfs.AddEventListener(SFSEvent.LOGIN, onLogin);
		sfs.AddEventListener(SFSEvent.LOGIN_ERROR, onLoginError);
		sfs.AddEventListener(SFSEvent.LOGOUT, onLogout);
		sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
		Constants.Log("Connect ", host, ":", port);
		sfs.Connect(host, port);
	}

	/// <summary>Closes the connection without raising EventDisconnect.</summary>
	private void closeConnection()
	{
		if (sfs == null)
		{
			return;
		}
		SmartFox old = sfs;
		sfs = null;
		old.RemoveAllEventListeners();
		old.Disconnect();
	}

	private void onConnection(BaseEvent evt)
	{
		if ((bool)evt.Params[SFSCustom.CONNECTION.Key.SUCCESS])
		{
			sendLogin();
			return;
		}
		string error = evt.Params.ContainsKey(SFSCustom.CONNECTION.Key.ERROR) ? (string)evt.Params[SFSCustom.CONNECTION.Key.ERROR] : string.Empty;
		Constants.LogError("Connection failed: ", error);
		closeConnection();
		showNetworkError(error, retry);
	}

	private void sendLogin()
	{
		LoginManager loginManager = NonCreateSingleton<LoginManager>.Instance;
		SFSObject loginData = SFSObject.NewInstance();
		loginData.PutByte("1", (byte)loginManager.LoginType);
		loginData.PutUtfString("2", DN_VERSION);
		if (!string.IsNullOrEmpty(loginManager.AccessToken))
		{
			loginData.PutByteArray("3", GetEncrypterWithKeyIv(loginManager.AccessToken));
		}
		string zone = LOGIN_ZONE;
		if (isGameServer)
		{
			loginState = E_ServerState.GameLogin;
			if (!isReconnect && onStartGameLogin != null)
			{
				onStartGameLogin();
			}
			loginData.PutInt("4", serverInfo.updateKey);
			zone = GAME_ZONE + serverInfo.zoneIndex;
		}
		else
		{
			loginState = E_ServerState.AuthLogin;
			if (onStartAuthLogin != null)
			{
				onStartAuthLogin();
			}
		}
		sfs.Send(new LoginRequest(loginManager.LoginID, string.Empty, zone, loginData));
	}

	private void onLogin(BaseEvent evt)
	{
		if (!isGameServer)
		{
			Protocol.LOGIN_SERVER_INFO.Send(onLoginServerInfo);
			return;
		}
		if (isReconnect)
		{
			rejoin();
			return;
		}
		Protocol.SERVER_SYNC_TIME.Send(onServerSyncTime);
	}

	private void onLoginError(BaseEvent evt)
	{
		short code = (short)evt.Params[SFSCustom.LoginError.Key.CODE];
		string message = (string)evt.Params[SFSCustom.LoginError.Key.MESSAGE];
		Constants.LogError("Login failed: ", code, " ", message);
		closeConnection();
		switch (code)
		{
			case SFSCustom.LoginError.DUPLICATION_LOGIN_ERROR:
				// The other login may end: the same step is tried again.
				MessageBoxUIManager.ShowOK(ResultCode.DUPLICATION_LOGIN.Message, retry);
				break;
			case SFSCustom.LoginError.ZONE_IS_FULL:
			case SFSCustom.LoginError.SERVER_IS_FULL:
				MessageBoxUIManager.ShowOK(ResultCode.SERVER_IS_BUSY.Message, retry);
				break;
			case SFSCustom.LoginError.LOGIN_BAD_USER_NAME:
				AutoGoToTitle(ResultCode.LOGIN_BAD_USERNAME.Message);
				break;
			default:
				AutoGoToTitle(message);
				break;
		}
	}

	/// <summary>The login server names the game server; this login ends before that one starts.</summary>
	private void onLoginServerInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			closeConnection();
			showNetworkError(rCode.Message, retry);
			return;
		}
		serverInfo = new DServerInfo();
		serverInfo.SetData(sfsObject);
		sfs.Send(new LogoutRequest());
	}

	private void onLogout(BaseEvent evt)
	{
		if (!isGameServer)
		{
			closeConnection();
			connectGameServer();
		}
	}

	/// <summary>The reply's "1" is the server's UTC time in milliseconds since 1970.</summary>
	private void onServerSyncTime(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			delayTime = Constants.TimeStampToDelay(sfsObject.GetLong("1"));
		}
		Protocol.RESOURCE_VERSION.Send(onResourceVersion);
	}

	private void onResourceVersion(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			showNetworkError(rCode.Message, () => Protocol.RESOURCE_VERSION.Send(onResourceVersion));
			return;
		}
		List<DResourceVersion> changed = new List<DResourceVersion>();
		if (sfsObject.ContainsKey("1"))
		{
			ISFSArray versions = sfsObject.GetSFSArray("1");
			for (int i = 0; i < versions.Size(); i++)
			{
				DResourceVersion version = new DResourceVersion(versions.GetSFSObject(i));
				if (version.server_only == 0 && version.Init() && version.isChangeResource())
				{
					changed.Add(version);
				}
			}
		}
		loginState = E_ServerState.LoadData;
		StartCoroutine(loadData(changed));
	}

	/// <summary>Downloads the changed tables one after another, then reads every data table, at the first login or when a table changed.</summary>
	private IEnumerator loadData(List<DResourceVersion> changed)
	{
		ServerType serverType = ServerType.GetByKey(mServerType);
		for (int i = 0; i < changed.Count; i++)
		{
			if (onDownloadData != null)
			{
				onDownloadData(E_ProcessType.DownloadData, i, changed.Count);
			}
			changed[i].SetEvent(onDownloadSubData);
			yield return StartCoroutine(changed[i].DownloadRes(serverType.DownServerIP, serverType.DownloadPort));
		}
		if (onFinishedDownload != null)
		{
			onFinishedDownload();
		}

		yield return StartCoroutine(loadAnimation());
		if (!isDataLoaded || changed.Count > 0)
		{
			yield return StartCoroutine(DataReader.Load(onLoadData, onLoadSubData));
			isDataLoaded = true;
		}

		loginState = E_ServerState.Enter;
		// Logged in, the device's push token can be registered with the game server.
		if (NonCreateSingleton<PushNotification>.Instance != null)
		{
			NonCreateSingleton<PushNotification>.Instance.PushCheck();
		}
		if (onFinishedLoad != null)
		{
			onFinishedLoad();
		}
	}

	/// <summary>Loads the characters' animation sets once, one set a frame, so the screens after the title have them.</summary>
	private IEnumerator loadAnimation()
	{
		List<Constants.AssetBundle.AssetBundleNames> animationSets = new List<Constants.AssetBundle.AssetBundleNames>();
		foreach (Constants.AssetBundle.AssetBundleNames bundleName in Constants.AssetBundle.AssetBundleNames.GetValues())
		{
			if (bundleName.Value.StartsWith(ANIMATION_BUNDLES))
			{
				animationSets.Add(bundleName);
			}
		}
		for (int i = 0; i < animationSets.Count; i++)
		{
			if (onLoadAnimation != null)
			{
				onLoadAnimation(E_ProcessType.LoadAnimation, i, animationSets.Count);
			}
			Singleton<BundlePatchManager>.Instance.ResourcesLoadAll<AnimationClip>(animationSets[i]);
			if (onLoadSubAnimation != null)
			{
				onLoadSubAnimation(E_ProcessType.LoadAnimation, (i + 1) / (float)animationSets.Count);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Takes the account's data and opens character selection; called on the title's touch once
	/// the data is loaded.
	/// </summary>
	public void SendUserInfo()
	{
		if (loginState != E_ServerState.Enter)
		{
			return;
		}
		Protocol.USER_INFO.Send(onUserInfo);
	}

	/// <summary>
	/// The reply: "1" user id, "2" diamonds, "3" friend points, "4" character slots opened,
	/// "5" storage slots, "6" friend point gifts sent today.
	/// </summary>
	private void onUserInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			AutoGoToTitle(rCode.Message);
			return;
		}
		SaveData saveData = SaveDataManager.Instance.SaveData;
		saveData.UserID = sfsObject.GetInt("1");
		saveData.Dia = sfsObject.GetInt("2");
		saveData.FriendPoint = sfsObject.GetInt("3");
		saveData.CharacterSlot = sfsObject.GetByte("4");
		saveData.StorageCount = sfsObject.GetInt("5");
		InventoryManager.Instance.StorageCount = saveData.StorageCount;
		saveData.DailyFriendPointCount = sfsObject.GetByte("6");
		// The battle and town controls are made once the account has entered: hidden on the
		// character screen, set up for the chosen character and shown by their own code in the town.
		if (!ControlUIManager.IsCreated)
		{
			ControlUIManager.CreateUI();
		}
		LoadingManager.Instance.LoadLevel("Char_Create", E_FADE_EFFECT.FadeInOut, true);
	}

	/// <summary>Tries the step that failed again.</summary>
	private void retry()
	{
		if (isReconnect)
		{
			connect(serverInfo.ip, serverInfo.port);
		}
		else if (loginState == E_ServerState.GameConnect || loginState == E_ServerState.GameLogin)
		{
			connectGameServer();
		}
		else
		{
			mLoginState = E_ServerState.Connect;
		}
	}

	private void showNetworkError(string detail, EventDelegate.Callback onOK)
	{
		string message = LocalUtil.ToText(E_LocalizeKey.A129);
		if (!string.IsNullOrEmpty(detail))
		{
			message += "\n" + detail;
		}
		MessageBoxUIManager.ShowOK(message, onOK);
	}
	#endregion

	#region connection lost and reconnection
	private void onConnectionLost(BaseEvent evt)
	{
		Constants.LogError("Connection lost: ", evt.Params["reason"]);
		sfs.RemoveAllEventListeners();
		sfs = null;
		if (EventDisconnect != null)
		{
			EventDisconnect();
		}
		if (isQuitting)
		{
			return;
		}
		if (loginState == E_ServerState.Enter || loginState == E_ServerState.TownEnter)
		{
			// In the game the same account logs in again and takes back its character.
			showNetworkError(null, () => ReConnect(false));
		}
		else
		{
			showNetworkError(null, retry);
		}
	}

	/// <summary>
	/// Logs in to the game server again after the connection was lost (or finds it still there),
	/// brings the character back into the game map, and sends again what had no reply; with
	/// isResume the paused game goes on afterwards.
	/// </summary>
	public void ReConnect(bool isResume)
	{
		if (IsConnected || serverInfo == null || loginState < E_ServerState.Enter)
		{
			if (isResume)
			{
				resumeGame();
			}
			return;
		}
		isReconnect = true;
		isResumeAfterReconnect = isResume;
		isGameServer = true;
		connect(serverInfo.ip, serverInfo.port);
	}

	private void rejoin()
	{
		if (loginState == E_ServerState.TownEnter && SaveDataManager.IsPlayerData)
		{
			SFSObject data = SFSObject.NewInstance();
			data.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
			Protocol.REJOIN_GAME_MAP.Send(data, onRejoinGameMap);
		}
		else
		{
			loginState = E_ServerState.Enter;
			finishReconnect();
		}
	}

	private void onRejoinGameMap(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			AutoGoToTitle(rCode.Message);
			return;
		}
		loginState = E_ServerState.TownEnter;
		finishReconnect();
	}

	private void finishReconnect()
	{
		isReconnect = false;
		foreach (PendingRequest request in pendingList.ToArray())
		{
			Send(request.Protocol, true);
		}
		if (isResumeAfterReconnect)
		{
			isResumeAfterReconnect = false;
			resumeGame();
		}
	}

	/// <summary>Goes on with a game paused while the application was away (NetworkManager.Pause.cs).</summary>
	partial void resumeGame();

	/// <summary>
	/// Closes the connection and goes back to the title, where the login starts anew; the town and
	/// chat are told the connection is gone (EventDisconnect), so the next login joins them again.
	/// </summary>
	public void GoToTitle()
	{
		if (isQuitting)
		{
			return;
		}
		closeConnection();
		clearPending();
		loginState = E_ServerState.None;
		isReconnect = false;
		channelName = null;
		if (EventDisconnect != null)
		{
			EventDisconnect();
		}
		LoadingManager.Instance.LoadLevel("Title", E_FADE_EFFECT.FadeInOut);
	}

	/// <summary>Shows the message, then goes to the title on OK or after a few seconds.</summary>
	public void AutoGoToTitle(string message)
	{
		closeConnection();
		bool done = false;
		EventDelegate.Callback go = () =>
		{
			if (done)
			{
				return;
			}
			done = true;
			GoToTitle();
		};
		MessageBoxUIManager.ShowOK(message, go);
		StartCoroutine(invokeAfter(AUTO_WAIT_TIME, go));
	}

	/// <summary>
	/// Shows the message and quits a few seconds later (or on OK); the connection closes at once
	/// and no return to the title happens meanwhile.
	/// </summary>
	public void AutoApplicationQuit(E_LocalizeKey messageKey)
	{
		if (isQuitting)
		{
			return;
		}
		isQuitting = true;
		closeConnection();
		clearPending();
		MessageBoxUIManager.ShowOK(LocalUtil.ToText(messageKey), Application.Quit);
		StartCoroutine(invokeAfter(AUTO_WAIT_TIME, Application.Quit));
	}

	private IEnumerator invokeAfter(float seconds, EventDelegate.Callback callback)
	{
		yield return new WaitForSeconds(seconds);
		callback();
	}
	#endregion

	#region send and receive
	/// <summary>
	/// Sends the protocol's next queued payload (Protocol.Send queued it). A request that expects
	/// a reply waits in the pending list, behind the loading overlay when the protocol shows one,
	/// until the reply comes; isResend sends a pending one again after a reconnection.
	/// </summary>
	public void Send(Protocol protocol, bool isResend)
	{
		SFSObject data;
		if (isResend)
		{
			PendingRequest request = pendingList.Find(r => r.Protocol == protocol);
			if (request == null)
			{
				return;
			}
			data = request.Data;
		}
		else
		{
			if (protocol.SendSFSObjectQueue.Count == 0)
			{
				return;
			}
			data = protocol.SendSFSObjectQueue.Dequeue();
			if (protocol.IsResponse)
			{
				bool isShowLoading = protocol.IsShowLoading;
				pendingList.Add(new PendingRequest(protocol, data, isShowLoading));
				if (isShowLoading)
				{
					GlobalLoadingPig.Show(true);
				}
			}
		}
		if (!IsConnected)
		{
			Constants.LogWarning("Not connected, ", protocol.Key, " waits for the connection");
			return;
		}
		sfs.Send(new ExtensionRequest(protocol.Key, data));
	}

	/// <summary>Sends an extension message that expects no reply, by its command string.</summary>
	public void Send(string cmd, SFSObject data)
	{
		if (!IsConnected)
		{
			Constants.LogWarning("Not connected, ", cmd, " is dropped");
			return;
		}
		sfs.Send(new ExtensionRequest(cmd, data));
	}

	private void onExtensionResponse(BaseEvent evt)
	{
		string cmd = (string)evt.Params["cmd"];
		SFSObject data = evt.Params["params"] as SFSObject;
		Protocol protocol = Protocol.GetByKey(cmd);
		if (protocol == null || data == null)
		{
			Constants.LogWarning("Reply to an unknown command: ", cmd);
			return;
		}
		int index = pendingList.FindIndex(r => r.Protocol == protocol);
		if (index >= 0)
		{
			PendingRequest request = pendingList[index];
			pendingList.RemoveAt(index);
			if (request.IsShowLoading)
			{
				GlobalLoadingPig.Show(false);
			}
		}
		protocol.Receive(data);
	}

	private void clearPending()
	{
		foreach (PendingRequest request in pendingList)
		{
			if (request.IsShowLoading)
			{
				GlobalLoadingPig.Show(false);
			}
		}
		pendingList.Clear();
	}
	#endregion

	#region channel rooms
	/// <summary>The town channel the character is in, from the join and change replies ("3" name).</summary>
	public void OnJoinChannelRoom(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		keepChannel(isSuccess, sfsObject);
	}

	public void OnChangeChannelRoom(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		keepChannel(isSuccess, sfsObject);
	}

	public void OnChangeChannelRoomWithName(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		keepChannel(isSuccess, sfsObject);
	}

	private void keepChannel(bool isSuccess, SFSObject sfsObject)
	{
		if (!isSuccess)
		{
			return;
		}
		if (sfsObject.ContainsKey("3"))
		{
			channelName = sfsObject.GetUtfString("3");
		}
	}

	/// <summary>Moves to the town room of that name ("1"); nothing is sent for the room the character is in.</summary>
	public void ConnectChangeChannelRoomName(string roomName)
	{
		if (string.IsNullOrEmpty(roomName) || roomName == channelName)
		{
			return;
		}
		SFSObject data = SFSObject.NewInstance();
		data.PutUtfString("1", roomName);
		Protocol.REQUEST_CHANGE_TOWN_ROOM_WITHNAME.Send(data);
	}
	#endregion

	#region token encryption
	/// <summary>The text's UTF-8 bytes encrypted with the client's AES key and IV, as the login and purchase messages carry them.</summary>
	public ByteArray GetEncrypterWithKeyIv(string text)
	{
		return new ByteArray(encrypt(text));
	}

	public string GetEncrypterWithKeyIvToBase64(string text)
	{
		return Convert.ToBase64String(encrypt(text));
	}

	private static byte[] encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = cipherKey;
			aes.IV = cipherIv;
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
				return encryptor.TransformFinalBlock(plain, 0, plain.Length);
			}
		}
	}
	#endregion
}
