using System;
using System.Collections.Generic;
using Assets.common;
using Assets.database;
using UnityEngine;

/// <summary>
/// Keeps the game's local database open for the data managers. Its tables are written by
/// DSDatabase.ResourceToDB: from each downloaded resource, and, when the database is opened, from
/// the data shipped under Resources/Data/DB for every table the file lacks or whose shipped data
/// has changed since it was last installed, unless a download wrote it.
/// </summary>
public class SQLiteManager : NonCreateSingleton<SQLiteManager>
{
    /// <summary>
    /// Folder under Resources with the shipped data, one file per table named as the table.
    /// </summary>
    public const string PATH_OF_PACKAGED_DATA = "Data/DB/";

    /// <summary>
    /// PlayerPrefs key prefix under which the hash of each installed shipped table is kept.
    /// </summary>
    const string PREFS_PACKAGED_HASH = "res_pack_";

    /// <summary>
    /// One row of the list of tables.
    /// </summary>
    class TableRow
    {
        public string name;
    }

    GameDatabase gameDatabase;

    /// <summary>
    /// The database file. The game reads every table through one GameDatabase, so the item table
    /// and the other data tables are kept in this one file.
    /// </summary>
    public string MainDBPath
    {
        get { return Application.persistentDataPath + "/data.ds"; }
    }

    public string DataDBPath
    {
        get { return MainDBPath; }
    }

    /// <summary>
    /// The open database; opened on first use.
    /// </summary>
    public GameDatabase GameDatabase
    {
        get
        {
            if (gameDatabase == null)
            {
                Open(null);
            }
            return gameDatabase;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        Close();
    }

    /// <summary>
    /// (Re)opens the database at path, MainDBPath when null, after installing the shipped tables
    /// it needs. A file that cannot be opened with the key is not the game's: it is replaced.
    /// </summary>
    public void Open(string path)
    {
        Close();

        if (string.IsNullOrEmpty(path))
        {
            path = MainDBPath;
        }

        if (!canOpen(path))
        {
            Constants.LogError("Database cannot be opened, making it anew: ", path);
            System.IO.File.Delete(path);
        }

        installPackagedData(path);

        gameDatabase = new GameDatabase(path, DSDatabase.HexKey);
    }

    public void Close()
    {
        if (gameDatabase != null)
        {
            gameDatabase.Close();
            gameDatabase = null;
        }
    }

    static bool canOpen(string path)
    {
        if (!System.IO.File.Exists(path))
        {
            return true;
        }

        try
        {
            new BaseProcessor(path, DSDatabase.HexKey).Close();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Writes each shipped table that the database at path is missing, or whose shipped file has
    /// changed since it was installed. A table written by a download (its version is kept under
    /// the resource key) is the server's and stays.
    /// </summary>
    void installPackagedData(string path)
    {
        HashSet<string> tables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        BaseProcessor proc = new BaseProcessor(path, DSDatabase.HexKey);
        List<TableRow> rows = proc.SelectList<TableRow>("SELECT name FROM sqlite_master WHERE type = ?", "table");
        proc.Close();
        if (rows != null)
        {
            foreach (TableRow row in rows)
            {
                tables.Add(row.name);
            }
        }

        foreach (Constants.Resource.E_DataType type in Enum.GetValues(typeof(Constants.Resource.E_DataType)))
        {
            if (!Constants.Resource.IsUseDB(type))
            {
                continue;
            }

            string resPath = PATH_OF_PACKAGED_DATA + type;
            TextAsset asset = Resources.Load<TextAsset>(resPath);
            if (asset == null)
            {
                continue;
            }

            string hash = MD5HAshCompare.GetHash(asset.bytes);
            string key = PREFS_PACKAGED_HASH + type;
            if (tables.Contains(type.ToString()) && (PlayerPrefs.HasKey(Constants.Resource.GetEnumResKey(type)) || PlayerPrefs.GetString(key, string.Empty) == hash))
            {
                continue;
            }

            if (DSDatabase.ResourceToDB(type.ToString(), resPath, path))
            {
                PlayerPrefs.SetString(key, hash);
            }
        }
    }
}
