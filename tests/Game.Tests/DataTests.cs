using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.common;
using Assets.database;
using Assets.src.datas;
using Script.Data.DNData;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The local database: the test screen's reads and writes, resource import, and the shipped tables.</summary>
	public class DataTests : EngineTest
	{
		string DbPath { get { return Path.Combine(DataFolder, "test.ds"); } }

		[Fact]
		public void UsersAreWrittenAndReadBack()
		{
			var db = new GameDatabase(DbPath, DSDatabase.HexKey);
			Assert.True(db.createUserTable());
			Assert.True(db.createUser(new Test(0, "test1")));
			Assert.True(db.createUser(new Test(1, "test2")));
			Assert.Equal(new[] { "0 test1", "1 test2" }, db.getUsers().Select(t => t.user_id + " " + t.user_name));

			// The table is made anew, then many rows go in at once.
			Assert.True(db.createUserTable());
			var users = Enumerable.Range(0, 1000).Select(i => new Test(i, "test" + i)).ToList();
			Assert.True(db.createUsers(users));
			var read = db.getUsers();
			Assert.Equal(1000, read.Count);
			Assert.Equal("test999", read.Single(t => t.user_id == 999).user_name);

			// A second row with the same key breaks the whole batch: nothing of it is written.
			Assert.False(db.createUsers(new List<Test> { new Test(2000, "new"), new Test(1, "again") }));
			Assert.Equal(1000, db.getUsers().Count);
			db.Close();
		}

		[Fact]
		public void TestTableIsBuiltFromTheClassFields()
		{
			var db = new GameDatabase(DbPath, DSDatabase.HexKey);
			Assert.True(db.createTestTable());
			Assert.True(db.insertTestTable(Enumerable.Range(0, 10).Select(i => new Test(i, "test" + i)).ToList()));
			var tests = db.getTests();
			Assert.Equal(10, tests.Count);
			Assert.Equal("test7", tests.Single(t => t.user_id == 7).user_name);
			db.Close();
		}

		[Fact]
		public void ResourceToDBMakesATableOfTheRows()
		{
			string res = Path.Combine(DataFolder, "RandomTableDataDB");
			File.WriteAllText(res, "data\n5\n3\n9\n");
			Assert.True(DSDatabase.ResourceToDB("RandomTableData", res, DbPath));

			var db = new GameDatabase(DbPath, DSDatabase.HexKey);
			Assert.Equal(new[] { 5, 3, 9 }, db.GetRandomTable());
			Assert.Equal(new[] { 5, 3, 9 }, db.ReadTable<int>("RandomTableData"));
			db.Close();

			// Importing again replaces the table.
			File.WriteAllText(res, "data\n1\n");
			Assert.True(DSDatabase.ResourceToDB("RandomTableData", res, DbPath));
			db = new GameDatabase(DbPath, DSDatabase.HexKey);
			Assert.Equal(new[] { 1 }, db.GetRandomTable());
			// A table that is not there reads as null, as the managers expect.
			Assert.Null(db.ReadTable<int>("NoSuchTable"));
			db.Close();

			Assert.False(DSDatabase.ResourceToDB("RandomTableData", Path.Combine(DataFolder, "missing"), DbPath));
		}

		[Fact]
		public void ObjectsAreReadByKeyAndAMissingKeyGivesNull()
		{
			var manager = new GameObject("SQLiteManager").AddComponent<SQLiteManager>();
			var db = manager.GameDatabase;

			var bonus = db.ReadObject<LoginBonusData>(1);
			Assert.NotNull(bonus);
			Assert.Equal("2612", bonus.yymm);
			Assert.Null(db.ReadObject<LoginBonusData>(253));
			Assert.Equal(28, db.GetLoginBonusDataYYMM("2612").Count);
			Assert.Empty(db.GetLoginBonusDataYYMM("9912"));

			var items = db.ReadObjectList<DNItemData>(new List<int> { 280001, 290001, 5 });
			Assert.Equal(new[] { 280001, 290001 }, items.Select(i => i.item_id).OrderBy(i => i));

			// The shop rows of one tab come highest shop_order first.
			var shop = db.GetShopItemData(3, 1);
			Assert.Single(shop);
			Assert.Empty(db.GetShopItemData(3, 9));
			manager.Close();
		}

		[Fact]
		public void EveryShippedTableReadsIntoItsRowClass()
		{
			var manager = new GameObject("SQLiteManager").AddComponent<SQLiteManager>();
			manager.Open(null);
			Assert.True(File.Exists(manager.MainDBPath));
			var db = manager.GameDatabase;

			// The row class of each table is the DNData whose table name is the data type's name.
			var rowTypes = new Dictionary<string, Type>();
			foreach (Type type in typeof(SQLiteManager).Assembly.GetTypes())
			{
				if (type.IsAbstract || !typeof(DNData).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
					continue;
				rowTypes[((DNData)Activator.CreateInstance(type)).getTableName()] = type;
			}

			MethodInfo readTable = typeof(GameDatabase).GetMethods().Single(m => m.Name == "ReadTable" && m.IsGenericMethod && m.GetParameters().Length == 0);
			int checkedTables = 0;
			foreach (Constants.Resource.E_DataType dataType in Enum.GetValues(typeof(Constants.Resource.E_DataType)))
			{
				var asset = Resources.Load<TextAsset>(SQLiteManager.PATH_OF_PACKAGED_DATA + dataType);
				if (asset == null || dataType == Constants.Resource.E_DataType.RandomTableData)
					continue;
				// A row class that is not in the build yet (it needs other parts) is checked once it is.
				if (!rowTypes.ContainsKey(dataType.ToString()))
					continue;

				int lines = asset.text.Split('\n').Count(l => l.Trim().Length > 0) - 1;
				var rows = (System.Collections.IList)readTable.MakeGenericMethod(rowTypes[dataType.ToString()]).Invoke(db, null);
				Assert.True(rows != null, dataType + " did not read");
				Assert.Equal(lines, rows.Count);
				checkedTables++;
			}
			Assert.True(checkedTables >= 20, "only " + checkedTables + " tables checked");
			Assert.Equal(200, db.GetRandomTable().Length);
			manager.Close();
		}

		[Fact]
		public void ShippedTablesAreInstalledOnceAndAgainWhenMissing()
		{
			var manager = new GameObject("SQLiteManager").AddComponent<SQLiteManager>();
			manager.Open(null);
			var db = manager.GameDatabase;
			Assert.True(db.createUserTable());
			manager.Close();

			// Opening again keeps what is there; a table dropped from the file is installed again.
			var proc = new BaseProcessor(manager.MainDBPath, DSDatabase.HexKey);
			Assert.True(proc.Update("DROP TABLE SkillData"));
			proc.Close();
			manager.Open(null);
			Assert.NotEmpty(manager.GameDatabase.ReadTable<SkillDataHelper>());
			Assert.NotNull(manager.GameDatabase.getUsers());
			manager.Close();
		}

		[Fact]
		public void ADownloadedTableIsKeptWhenTheDatabaseFirstOpens()
		{
			// As the title's download does before the tables are read: the table goes into the file
			// and its version into the settings.
			var manager = new GameObject("SQLiteManager").AddComponent<SQLiteManager>();
			string res = Path.Combine(DataFolder, "RouletteDataDB");
			File.WriteAllText(res, "id\tgift_type\tgift\tgift_option\titem_count\teffect_type\n1\t2\t0\t0\t777\t0\n");
			Assert.True(DSDatabase.ResourceToDB("RouletteData", res, manager.DataDBPath));
			PlayerPrefs.SetInt(Constants.Resource.GetEnumResKey(Constants.Resource.E_DataType.RouletteData), 5);

			var rows = manager.GameDatabase.ReadTable<RouletteData>();
			Assert.Equal(777, rows.Single().item_count);
			// A table never downloaded is installed from the shipped data.
			Assert.Equal(19, manager.GameDatabase.ReadTable<VIPBenefitsDataHelper>().Count);
			manager.Close();
		}

		[Fact]
		public void TheTestScreenImportsTheRandomTableAndReadsItBack()
		{
			var output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			UnityEngine.Debug.ShowLogs = true;
			try
			{
				Player.Program.Start("MyDemo");
				Player.Program.Run("click ResourceToDBTest2");
				Player.Program.Run("click ReadDBTest2");
			}
			finally { Console.SetOut(console); }

			Assert.Contains("array size:200", output.ToString());
		}
	}
}
