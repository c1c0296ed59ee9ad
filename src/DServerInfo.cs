/*
 * Keeps a game or toss server's connection details in ObscuredPrefs so they outlast a restart. The
 * constructor reloads each field from storage, SetData overwrites fields from an ISFSObject and
 * writes them back, and Reset deletes the keys and clears the fields.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// 유져가 첫 접속했을 때 게임서버(Zone) 또는 토스서버의 접속 정보를 Sfs2X.Entities.Data.ISFSObject 데이터로 받음
/// 받은 데이터를 ObscuredPrefs에 저장해놓고 생성 시 저장된 정보를 다시 읽어옴
/// </summary>
public class DServerInfo {
	// ObscuredPrefs의 Key
	private enum E_InfoType {
		/// <summary>
		/// Member names become storage keys through ToString, so renaming a member loses the value
		/// saved under the old name; Reset deletes one key per member.
		/// </summary>
		IP
		, PORT
		, UPDATE_KEY
		, ZONE_INDEX
		, TOSS_SERVER
		, SESSION_KEY
	}

	public string ip { get; private set; }
	public int port { get; private set; }
	public int updateKey { get; private set; }
	public int zoneIndex { get; private set; }
	public bool isTossServer { get; private set; }
	public int userSessionKey { get; private set; }

	/// <summary>
	/// Keys never written return the getter defaults: null for ip, -1 for each int, false for
	/// isTossServer.
	/// </summary>
	public DServerInfo() {
		ip = getPrefsString(E_InfoType.IP);
		port = getPrefsInt(E_InfoType.PORT);
		updateKey = getPrefsInt(E_InfoType.UPDATE_KEY);
        zoneIndex = getPrefsInt(E_InfoType.ZONE_INDEX);
        isTossServer = getPrefsBool(E_InfoType.TOSS_SERVER);
        userSessionKey = getPrefsInt(E_InfoType.SESSION_KEY);
	}

	/// <summary>
	/// Reads server fields "1" to "4" and saves them; isTossServer and userSessionKey keep their
	/// old values both in memory and in storage.
	/// </summary>
	public void SetData(ISFSObject serverInfo) {
		ip = SFSObjectUtil.GetString(serverInfo, "1");
		port = SFSObjectUtil.GetInt(serverInfo, "2");
		updateKey = SFSObjectUtil.GetInt(serverInfo, "3");
        zoneIndex = SFSObjectUtil.GetInt(serverInfo, "4");
		setPrefsString(E_InfoType.IP, ip);
		setPrefsInt(E_InfoType.PORT, port);
		setPrefsInt(E_InfoType.UPDATE_KEY, updateKey);
        setPrefsInt(E_InfoType.ZONE_INDEX, zoneIndex);
	}

	/// <summary>
	/// Runs the four-field overload first, then stores the toss flag and session key, so all six
	/// keys get written.
	/// </summary>
	public void SetData(ISFSObject serverInfo, bool isTossServer, int userSessionKey) {
		SetData(serverInfo);
		this.isTossServer = isTossServer;
		this.userSessionKey = userSessionKey;
        setPrefsBool(E_InfoType.TOSS_SERVER, isTossServer);
        setPrefsInt(E_InfoType.SESSION_KEY, userSessionKey);
	}

	public void Reset() {
        var values = System.Enum.GetValues(typeof(E_InfoType));

		foreach(E_InfoType infoType in values) {
			ObscuredPrefs.DeleteKey(infoType.ToString());
		}

		// These fields drop to 0, while a new instance reading the deleted int keys would get -1.
		ip = null;
		port = 0;
		updateKey = 0;
		zoneIndex = 0;
		isTossServer = false;
		userSessionKey = 0;
	}

	#region Preferences에 접근하는 메소드들
	private string getPrefsString(E_InfoType infoType) {
		return ObscuredPrefs.GetString(infoType.ToString(), null);
	}
	private int getPrefsInt(E_InfoType infoType) {
		return ObscuredPrefs.GetInt(infoType.ToString(), -1);
	}
	private bool getPrefsBool(E_InfoType infoType) {
		return ObscuredPrefs.GetBool(infoType.ToString(), false);
	}
	private void setPrefsString(E_InfoType infoType, string value) {
		ObscuredPrefs.SetString(infoType.ToString(), value);
	}
	private void setPrefsInt(E_InfoType infoType, int value) {
		ObscuredPrefs.SetInt(infoType.ToString(), value);
	}
	private void setPrefsBool(E_InfoType infoType, bool value) {
		ObscuredPrefs.SetBool(infoType.ToString(), value);
	}
	#endregion // Preferences에 접근하는 메소드들
}
