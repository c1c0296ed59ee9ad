/*
 * A Unity test component that opens a GameDatabase file in persistent storage on Start, closes it
 * on OnDestroy, and draws IMGUI buttons that each run one database exercise. The basic tests
 * create a table, insert rows singly or as a 1000-row list, read them back and log each id and
 * name. The second button row imports a packaged resource table through DSDatabase and
 * SQLiteManager, then reads it back through db as an int array and logs the time taken and the
 * element count.
 */
using UnityEngine;
using Assets.common;
using Assets.database;

public class MyDemo : MonoBehaviour
{
    GameDatabase db;
    /// <summary>
    /// Passed as the second GameDatabase constructor argument on every open.
    /// </summary>
    private static string AES_IV = "00000000000000000000000000000000";

    void Start()
    {
        // Every button handler uses db, so it must be built here before any click is handled.
        db = new GameDatabase(Application.persistentDataPath + "/data.ds", AES_IV);
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        // db stays null if Start never ran, so Close is skipped then.
        if (db != null)
        {
            db.Close();
        }
    }

    void OnGUI()
    {
        // Top-row buttons are 150 wide at x = 0, 150, 300 and 450; the second row sits at y = 100.
        if (GUI.Button(new Rect(0, 0, 150, 50), "BasicTest"))
        {
            BasicTest();
        }
        if (GUI.Button(new Rect(150, 0, 150, 50), "BasicTest2"))
        {
            BasicTest2();
        }
        if (GUI.Button(new Rect(300, 0, 150, 50), "ResourceToDBTest"))
        {
            ResourceToDBTest();
        }
        if (GUI.Button(new Rect(450, 0, 150, 50), "ReadDBTest"))
        {
            ReadDBTest();
        }

        if (GUI.Button(new Rect(0, 100, 150, 50), "ResourceToDBTest2"))
        {
            ResourceToDBTest2();
        }
        if (GUI.Button(new Rect(150, 100, 150, 50), "ReadDBTest2"))
        {
            ReadDBTest2();
        }
    }

    void BasicTest()
    {
        db.createUserTable();
        db.createUser(new Test(0, "test1"));
        db.createUser(new Test(1, "test2"));
        var tests = db.getUsers();
        for (int i = 0; i < tests.Count; i++)
        {
            var test = tests[i];
            Constants.Log("id:" + test.user_id + " name:" + test.user_name);
        }

        db.createUserTable();
        tests = new System.Collections.Generic.List<Test>();
        for (int i = 0; i < 1000; i++)
        {
            tests.Add(new Test(i, "test" + i));
        }
        // The list holds ids 0 to 999 and names test0 to test999.
        db.createUsers(tests);
        tests = db.getUsers();
        for (int i = 0; i < tests.Count; i++)
        {
            var test = tests[i];
            Constants.Log("id:" + test.user_id + " name:" + test.user_name);
        }

        Constants.Log("BasicTest finish");
    }

    void BasicTest2()
    {
        db.createTestTable();
        var tests = new System.Collections.Generic.List<Test>();
        for (int i = 0; i < 1000; i++)
        {
            tests.Add(new Test(i, "test" + i));
        }
        db.insertTestTable(tests);
            
        tests = db.getTests();
        foreach (var test in tests)
        {
            Constants.Log("id:" + test.user_id + " name:" + test.user_name);
        }
        Constants.Log("BasicTest2 finish");
    }


    void ResourceToDBTest()
    {
        Constants.Log("ResourceToDBTest Finish");
    }

    void ReadDBTest()
    {
    }

    void ResourceToDBTest2()
    {
        // The import targets SQLiteManager's main database path, the data.ds file opened by db.
        DSDatabase.ResourceToDB("RandomTableData", SQLiteManager.PATH_OF_PACKAGED_DATA + "RandomTableData", SQLiteManager.Instance.MainDBPath);
        // Called only after ResourceToDB has finished writing the main database file.
        SQLiteManager.Instance.Open (null);
    }

    void ReadDBTest2()
    {
        // realtimeSinceStartup ignores time scale, so the logged difference is the wall-clock
        // seconds spent in ReadTable.
        var time = Time.realtimeSinceStartup;
        var array = db.ReadTable<int> ("RandomTableData");
        Debug.Log ("total:"+(Time.realtimeSinceStartup-time));
        Debug.Log ("array size:"+array.Length);
    }
}
