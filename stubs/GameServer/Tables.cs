// Plain stand-in for the game's SmartFox server: the shipped tables its replies read
// (Resources/Data/DB/<name>.txt, tab-separated, the first line naming the columns), read once each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.StandIn;

namespace GameServer
{
	public static class Tables
	{
		private static readonly Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>();

		/// <summary>The rows of a table, each by column name; none when the table is not shipped.</summary>
		public static List<Dictionary<string, string>> Rows(string table)
		{
			lock (tables)
			{
				List<Dictionary<string, string>> rows;
				if (tables.TryGetValue(table, out rows)) return rows;
				rows = new List<Dictionary<string, string>>();
				string file = Path.Combine(Settings.ResourcesFolder, "Data", "DB", table + ".txt");
				if (File.Exists(file))
				{
					string[] lines = File.ReadAllLines(file);
					string[] columns = lines.Length > 0 ? lines[0].Split('\t') : new string[0];
					for (int i = 1; i < lines.Length; i++)
					{
						if (lines[i].Trim().Length == 0) continue;
						string[] cells = lines[i].Split('\t');
						var row = new Dictionary<string, string>();
						for (int c = 0; c < columns.Length; c++) row[columns[c].Trim()] = c < cells.Length ? cells[c].Trim() : string.Empty;
						rows.Add(row);
					}
				}
				tables[table] = rows;
				return rows;
			}
		}

		/// <summary>The rows whose column has the value.</summary>
		public static List<Dictionary<string, string>> Where(string table, string column, object value)
		{
			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			return Rows(table).FindAll(row => row.TryGetValue(column, out string cell) && cell == text);
		}

		/// <summary>The first row whose column has the value, or null.</summary>
		public static Dictionary<string, string> Find(string table, string column, object value)
		{
			List<Dictionary<string, string>> rows = Where(table, column, value);
			return rows.Count > 0 ? rows[0] : null;
		}

		/// <summary>A cell as a whole number; 0 when it is empty or missing.</summary>
		public static int Int(this Dictionary<string, string> row, string column)
		{
			string cell;
			return row != null && row.TryGetValue(column, out cell) && int.TryParse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
		}

		/// <summary>A setting of BasisData (id), or of BasisDetailData (id, seq) for the settings with details.</summary>
		public static int Basis(int id, int seq = -1)
		{
			return seq < 0 ? Find("BasisData", "id", id).Int("data")
				: Rows("BasisDetailData").Find(row => row.Int("id") == id && row.Int("seq") == seq).Int("data");
		}
	}
}
