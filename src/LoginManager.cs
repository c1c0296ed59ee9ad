/*
 * Keeps the login session alive across scenes and drives the login flow. Awake picks a platform
 * login process from LoginType, and the public Login, GuestLogin, Logout and AutoLogin methods
 * forward to it. The session holds the access token, login ID, a UUID taken from the device, the
 * profile URL and the nickname. Setting LoginState to Login shows the notice page and then starts
 * the network step, while Logout or Unregisted return to the title. Profile images are loaded into
 * NGUI UITextures in three steps: an in-memory dictionary keyed by URL, then PNG files listed in
 * PlayerPrefs slots, then WWW downloads taken one at a time from paired queues.
 */
using Script.Data.Enum;
using Script.Login.LoginProcess;
using Script.UI.Base;
using Script.UI.MessageBox;
using Script.UI.Title;
using Script.UI.Webview;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UniRx;
using UnityEngine;

public class LoginManager : NonCreateSingleton<LoginManager>
{
	public enum E_LoginState
	{
		None,
		Login,
		Logout,
		Unregisted,
	}
	private E_LoginState _loginState;
	public E_LoginState LoginState
	{
		get { return _loginState; }
		// The setter has side effects. Login opens the notice page, Logout and Unregisted go back
		// to the title, and None only stores the value.
		set
		{
			_loginState = value;
			switch (_loginState)
			{
				case E_LoginState.Login:
					ShowNoticeWebPage();
					break;
				case E_LoginState.Logout:
				case E_LoginState.Unregisted:
					// Storing None before going to the title makes a later AutoLogin take the
					// first branch and run the platform's auto-login check.
					_loginState = E_LoginState.None;
					NetworkManager.Instance.GoToTitle();
					break;
				default:
					break;
			}
		}
	}
	
	public enum E_LoginType
	{
		InputLogin,
        Line,
 
		JalnoRex,
		Renrenor,
        Wayi,
	}
	/// <summary>
	/// True while downloadDequeue is waiting on a textureDownload step. getCacheTexture reads it to
	/// decide whether a drain coroutine must be started.
	/// </summary>
	private bool isDownload;
	/// <summary>
	/// DownloadQueue and DownloadQueue2 always change together, so the nth tuple (Item1
	/// isDuplicate, Item2 URL) belongs to the nth UITexture.
	/// </summary>
	private Queue<UniRx.Tuple<bool, string>> DownloadQueue = new Queue<UniRx.Tuple<bool, string>>();
	private Queue<UITexture> DownloadQueue2 = new Queue<UITexture>();
    public E_LoginType LoginType;

	private LoginProcessBase loginProcess;
	
	private string accessToken;
	public string AccessToken
	{
		get { return accessToken; }
		set { accessToken = value; }
	}
	
	private string loginID;
	public string LoginID
	{
		get { return loginID; }
		set { loginID = value; }
	}
	public string TestID;
	
	private string uuid;
	public string UUID
	{
		get
		{
			if (string.IsNullOrEmpty(uuid))
			{
				// Removes hyphens, keeps the first 32 characters and lowercases them. This needs
				// at least 32 characters after the hyphens are removed. Setting null or empty
				// makes the next get build the value again.
				uuid = SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty).Substring(0, 32).ToLower();
			}
			return uuid;
		}
		set
		{
			uuid = value;
		}
	}

	/// <summary>
	/// Shared memory cache from URL to texture. ImageFromURL reads it, getCacheTexture and
	/// downloadStart fill it, and OnLevelWasLoaded destroys and clears it.
	/// </summary>
	private Dictionary<string, Texture2D> TextureDic = new Dictionary<string, Texture2D>();

	private String profileURL = string.Empty;

	public string ProfileURL
	{
		get
		{
			return profileURL;
		}

		set
		{
			profileURL = value;
			Constants.Log("URL = ", profileURL);
		}
	}

	private String nickname = string.Empty;

	public string Nickname
	{
		get
		{
			return nickname;
		}

		set
		{
			nickname = value;
		}
	}

    public bool IsLineGuestMode
    {
        get;
        set;
    }

	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);

		// Destroy runs before the process is replaced so the old process drops its SDK event
		// subscriptions. Init must run before Login, because the Line and Renrenor processes
		// subscribe to their SDK events there.
		if (loginProcess != null)
		{
			loginProcess.Destroy();
		}
		
		loginProcess = LoginProcessBase.NewLoginProcessWithLoginType(LoginType);
		loginProcess.Init();
	}
	
	void Start()
	{
		// The Facebook init callback posts its log to the main thread through MainThreadDispatcher
		// and then activates the app.
		FB.Init(() =>
		{
			MainThreadDispatcher.Post(() =>
				{
					Constants.Log("FaceBook Init");
				});
			
			FB.ActivateApp();
		});

		LoginState = E_LoginState.None;
	}
	
	void OnDestroy()
	{
		// Skipped while isApplicationIsQuitting is set. Otherwise the process unsubscribes and the
		// reference is cleared.
		if (isApplicationIsQuitting == false)
		{
			loginProcess.Destroy();
			loginProcess = null;
		}
	}

	void OnLevelWasLoaded(int level)
	{
		// Every scene load destroys the cached textures. Later requests for the same URL then go
		// through the disk cache.
		if (TextureDic.Count > 0)
		{
			foreach (var tex in TextureDic.Values)
			{
				Destroy(tex);
			}
			TextureDic.Clear();
		}

        // Runs once per manager lifetime, because nothing shown sets loginCheck back. HealthPoint
        // is truncated to an int and sent only if it is larger than loginValue. For example,
        // loginValue 0 and HealthPoint 1500.9 send "q,1500" under key "1" with protocol 270.
        if (loginCheck == false)
        {
            loginCheck = true;

            if (CharacterManager.Instance != null && CharacterManager.Instance.m_CharacterStatus != null)
            {
                int loginNowValue = (int)CharacterManager.Instance.m_CharacterStatus.FinalStatus.HealthPoint;

                if (loginNowValue > loginValue)
                {
					SFSObject sendObj = SFSObject.NewInstance();
					sendObj.PutUtfString("1", "q," + loginNowValue);
					int protocol = 270;
					NetworkManager.Instance.Send(protocol.ToString(), sendObj);
                }
            }
        }
	}

    public int loginValue = 0;
	private bool loginCheck = false;
	
	public void AutoLogin()
	{
		if (LoginState == E_LoginState.None)
		{
			// The token is cleared before auto-login so a stale value can't outlive a new attempt.
			AccessToken = null;
			
			if (loginProcess.AutoLogin() == false)
			{
				// False means neither auto-login flag is set, so the player has to press the login
				// button.
				TitleUIManager.Instance.ShowLoginButton(true);
			}
		}
		else if (LoginState == E_LoginState.Login)
		{
			ShowNoticeWebPage();
		}
		else
		{
			AccessToken = null;
			TitleUIManager.Instance.ShowLoginButton(true);
		}
	}
	
	public void Login()
	{
		loginProcess.Login();
	}
	
	public void GuestLogin()
	{
		// The process records the guest identity first. Setting Login afterwards opens the notice
		// page and starts the network step.
		loginProcess.GuestLogin();
		LoginState = E_LoginState.Login;
	}
	
	public void Logout()
	{
        // IsLineGuestMode is passed so the Line process skips the SDK logout for guests. Setting
        // Logout then resets the state to None and returns to the title.
        loginProcess.Logout(IsLineGuestMode);
		LoginState = E_LoginState.Logout;
	}
	
	public void ShowNoticeWebPage()
	{
		// Only these three platforms show the notice web view, with startNetworkStep as its
		// callback. Every other platform moves on straight away with a null message.
		if (Application.platform == RuntimePlatform.IPhonePlayer
		    || Application.platform == RuntimePlatform.Android
		    || Application.platform == RuntimePlatform.OSXEditor)
		{
			WebViewUIManager.CreateUI("http://notice.example/notice/" + "?lang=" + OptionManager.Instance.LanguageByCountry, startNetworkStep);
		}
		else
		{
			startNetworkStep(null);
		}
	}
	
	/// <summary>
	/// Waits one frame at a time until TitleUIManager exists. LineLoginProcess starts and stops it
	/// by its name string, so renaming it breaks that call.
	/// </summary>
	private IEnumerator waitShowLoginButton()
	{
		while (TitleUIManager.IsCreated == false)
		{
			yield return null;
		}
		TitleUIManager.Instance.ShowLoginButton(true);
	}
	
	private void startNetworkStep(string message)
	{
		// The message argument is ignored. The server state becomes ResourceUpdate if new
		// resources exist, otherwise Connect.
		NetworkManager.Instance.mLoginState = (NetworkManager.Instance.IsNewResource) ? NetworkManager.E_ServerState.ResourceUpdate : NetworkManager.E_ServerState.Connect;
	}
	
	/// <summary>
	/// A null GameObject does nothing, and a null, empty or whitespace URL hides it. Otherwise the
	/// object is activated and given a UITexture, which is filled at once on a memory hit or later
	/// from disk or network. isDuplicate assigns a copy made with Instantiate instead of the shared
	/// cached texture.
	/// </summary>
	public void ImageFromURL(string imageURL, GameObject go, bool isDuplicate = false)
	{
		if (go)
		{
			if (string.IsNullOrEmpty(imageURL))
			{
				if (go.activeSelf)
				{
					go.SetActive(false);
				}
			}
			else if (string.IsNullOrEmpty(imageURL.Trim()))
			{
				if (go.activeSelf)
				{
					go.SetActive(false);
				}
			}
			else
			{
				if (go.activeSelf == false)
				{
					go.SetActive(true);
				}
				
				UITexture uiTexture = go.GetComponent<UITexture>();
				
				if (uiTexture == null)
				{
					uiTexture = go.AddComponent<UITexture>();
				}
				
				if (TextureDic.ContainsKey(imageURL))
				{
					Texture2D tex = TextureDic[imageURL];
                    // An entry that compares as null leaves the UITexture's current texture in
                    // place.
                    if (tex != null)
                    {
                        if (isDuplicate == true)
                        {
                            tex = Instantiate(tex) as Texture2D;
                        }

                        uiTexture.mainTexture = tex;
                    }
				}
				else
				{
					StartCoroutine(this.getCacheTexture(imageURL, isDuplicate, uiTexture));
				}
			}
		}
	}

    /// <summary>
    /// Handles one download at a time. The count is checked again after each one, so items queued
    /// during a download are handled by the same coroutine.
    /// </summary>
    IEnumerator downloadDequeue()
    {
        while (DownloadQueue.Count > 0)
        {
            isDownload = true;
            yield return StartCoroutine(textureDownload(DownloadQueue.Dequeue(), DownloadQueue2.Dequeue()));
            isDownload = false;
        }
    }

    private IEnumerator textureDownload(UniRx.Tuple<bool, string> url, UITexture uiTexture)
    {
        // An earlier item in the queue may already have fetched this URL, and then the network is
        // skipped.
        if (TextureDic.ContainsKey(url.Item2) == false)
        {
            yield return StartCoroutine(downloadStart(url.Item2));
        }

        if (uiTexture != null)
        {
            if (TextureDic.ContainsKey(url.Item2))
            {
                Texture2D mTex = TextureDic[url.Item2];
                if (mTex != null)
                {
                    if (url.Item1)
                    {
                        mTex = Instantiate(mTex) as Texture2D;
                    }
                    uiTexture.mainTexture = mTex;
                }
            }
            else
            {
                // No entry after the attempt means the download failed, so the image's object is
                // hidden.
                uiTexture.gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// On error it logs and stops without caching. On success the texture goes into the memory
	/// cache and is written to a disk cache slot.
	/// </summary>
	private IEnumerator downloadStart(string url)
	{
		using (WWW www = new WWW(url))
		{
			yield return www;
			
			while (!www.isDone)
			{
				yield return null;
			}
			
			if (string.IsNullOrEmpty(www.error) == false)
			{
				Constants.LogError(www.error, ": ", url);
				yield break;
			}
			
			TextureDic.Add(url, www.texture);
			setCacheTexture(url, www.texture);
		}
	}

	#region 이미지 캐시

	/// <summary>
	/// The slot's PATH key holds only a file name. The cache directory is added in front of it
	/// here.
	/// </summary>
	private string getImagePath(int keyIndex)
	{
		return Application.temporaryCachePath + "/ImageCache/" + PlayerPrefs.GetString(getPathKey(keyIndex));
	}
	
	private string getNewImagePath()
	{
		return Application.temporaryCachePath + "/ImageCache/" + Guid.NewGuid() + ".png";
	}
	
	/// <summary>
	/// Scans slots 0, 1, 2 and so on while the URL key exists, stopping at the first missing index.
	/// Slots therefore have to stay contiguous. For example, with slots 0 and 1 where slot 1 holds
	/// the URL, it loads that file; with no match the scan ends at index 2.
	/// </summary>
	private IEnumerator getCacheTexture(string url, bool isDuplicate, UITexture uiTexture)
	{
		bool success = false;
		int keyIndex = 0;
		WWW www = null;
		
		while(true)
		{
			if (PlayerPrefs.HasKey(getURLKey(keyIndex)))
			{
				if (PlayerPrefs.GetString(getURLKey(keyIndex)) == url)
				{
					string path = "file:///" + getImagePath(keyIndex);
					
					www = new WWW(path);
					yield return www;
					
					if (string.IsNullOrEmpty(www.error))
					{
						success = true;
					}
					else
					{
						Constants.LogError(www.error);
						www.Dispose();
					}
					
					break;
				}
			}
			else
			{
				break;
			}
			keyIndex++;
		}
		
		if (success)
		{
			Texture2D mTex = www.texture;
			www.Dispose();
			
			if (TextureDic.ContainsKey(url) == false)
			{
				TextureDic.Add(url, mTex);
			}

			if (isDuplicate == true)
			{
				mTex = Instantiate(mTex) as Texture2D;
			}
			
			uiTexture.mainTexture = mTex;
		}
		else
		{
            // A cache miss or a file read error queues a download. A drain coroutine starts only
            // if this is the only queued item and nothing is downloading; otherwise the running
            // coroutine picks it up.
            DownloadQueue.Enqueue(UniRx.Tuple.Create(isDuplicate, url));
            DownloadQueue2.Enqueue(uiTexture);

            if (DownloadQueue.Count == 1 && isDownload == false)
            {
                StartCoroutine(downloadDequeue());
            }
		}
	}

	/// <summary>
	/// Encodes the texture to PNG and creates the directory if needed. It replaces any existing
	/// file, then records the URL and the bare file name under the slot index.
	/// </summary>
	private void writePngFile(String url, String path, Texture2D texture, int keyIndex)
	{
		byte[] bytes = texture.EncodeToPNG();
		
		if (Directory.Exists(Path.GetDirectoryName(path)) == false)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
		}
		
		if (File.Exists(path) == true)
		{
			File.Delete(path);
		}
		
		File.WriteAllBytes(path, bytes);
		
		PlayerPrefs.SetString(getURLKey(keyIndex), url);
		PlayerPrefs.SetString(getPathKey(keyIndex), Path.GetFileName(path));
	}
	
	/// <summary>
	/// Reuses the slot that already holds this URL and a path, overwriting the same file. Otherwise
	/// it takes the first free index with a new file named by a GUID, which keeps slots contiguous.
	/// </summary>
	private void setCacheTexture(string url, Texture2D texture)
	{
		int keyIndex = 0;
		while(true)
		{
			if (PlayerPrefs.HasKey(getURLKey(keyIndex)) == false)
			{
				writePngFile(url, getNewImagePath(), texture, keyIndex);
				break;
			}
			else if (PlayerPrefs.GetString(getURLKey(keyIndex)) == url && PlayerPrefs.HasKey(getPathKey(keyIndex)))
			{
				writePngFile(url, getImagePath(keyIndex), texture, keyIndex);
				break;
			}
			keyIndex++;
		}
	}
	
	/// <summary>
	/// Slot 3, for example, uses keys IMAGE_CACHE_URL3 and IMAGE_CACHE_PATH3.
	/// </summary>
	private string getURLKey(int keyIndex)
	{
		return "IMAGE_CACHE_URL" + keyIndex;
	}
	
	private string getPathKey(int keyIndex)
	{
		return "IMAGE_CACHE_PATH" + keyIndex;
	}
	#endregion 이미지 캐시
}
