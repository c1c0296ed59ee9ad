/*
 * Keeps one scene-wide SaveDataManager that owns the SaveData object and the index of the selected
 * player entry in its SaveDataList. The Action fields are callback slots that listeners fill in,
 * and property setters on SaveData and UserCharacterData invoke them after values change. Changing
 * SaveIndex resets the usable item manager, and loading the title scene sets the index back to 0.
 */
using UnityEngine;
using System;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;

public class SaveDataManager : MonoBehaviour
{
    #region Static
    static SaveDataManager instance = null;
    #endregion

    #region Events
    public Action<int> OnUpdateDia;
    public Action<int> OnUpdateGold;
    public Action<int> OnUpdateFriendPoint;
    public Action<int> OnUpdateLevel;
    public Action<int, int> OnUpdateExp;
    public Action<int> OnUpdateMaxAP;
    public Action<int> OnUpdateMaxWP;
    #endregion

    #region Private
    int saveIndex = 0;
    SaveData saveData = new SaveData();
    #endregion

    private SaveDataManager()
    {
    }

    #region Simple Get/Set
    public static SaveDataManager Instance
    {
        get
        {
            // Lazily finds the scene instance on first access; stays null if no such component
            // exists.
            if (null == instance) { instance = FindObjectOfType(typeof(SaveDataManager)) as SaveDataManager; }
            return instance;
        }
    }
    /// <summary>
    /// Clears the static reference so IsManager reports false after quitting.
    /// </summary>
    void OnApplicationQuit() { instance = null; }
    public SaveData SaveData
    {
        get { return saveData; }
    }
    public SaveDataNamespace.PlayerData m_PlayerData
    {
        get
        {
            // Null when the list is empty or SaveIndex points past its end, e.g. index 2 with two
            // entries.
            if (saveData.SaveDataList.Count > SaveIndex &&
                saveData.SaveDataList.Count != 0)
                return saveData.SaveDataList[SaveIndex];
            return null;
        }
    }
    public int m_PlayerLevel
    {
        get { return saveData.SaveDataList.Count != 0 ? Instance.m_PlayerData.m_UserCharacterData.Level : -1; }
    }
    public string m_PlayerName
    {
        get { return saveData.SaveDataList.Count != 0 ? Instance.m_PlayerData.m_UserCharacterData.UserName : string.Empty; }
    }
    public int SaveIndex
    {
        get { return saveIndex; }
        set
        {
            saveIndex = value;
            resetDatas();
        }
    }
    public static bool IsManager
    {
        get { return instance != null; }
    }
    public static bool IsPlayerData
    {
        get { return IsManager && instance.m_PlayerData != null; }
    }
    #endregion

    #region Unity
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A second copy destroys its whole root object, so the first instance stays the only
            // one.
            Destroy(transform.root.gameObject);
            return;
        }
    }
    public void OnLevelWasLoaded(int level)
    {
        if (Script.GameSystem.Manager.LoadingManager.preLoadedLevelName == "ManagerLoading")
        {
            return;
        }

        if (Script.GameSystem.Manager.LoadingManager.LevelIsTitle)
        {
            SaveIndex = 0;
        }
    }
    #endregion

    #region Method

    void resetDatas()
    {
        UsableItemManager.Instance.Reset();
    }

    #endregion
}
