// Plain stand-in for the game's SmartFox server: the game's shipped tables (Resources/Data/DB, tab
// separated, the first line names the columns), read once, for the values replies take from them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace GameServer
{
	public static class Tables
	{
		private static readonly Dictionary<string, List<Dictionary<string, string>>> read = new Dictionary<string, List<Dictionary<string, string>>>();

		/// <summary>The rows of the table (e.g. "SkillData"), each by column name.</summary>
		public static List<Dictionary<string, string>> Rows(string table)
		{
			lock (read)
			{
				List<Dictionary<string, string>> rows;
				if (read.TryGetValue(table, out rows)) return rows;
				rows = new List<Dictionary<string, string>>();
				string[] lines = File.ReadAllLines(Path.Combine(Settings.ResourcesFolder, "Data", "DB", table + ".txt"));
				string[] columns = lines[0].Split('\t');
				for (int i = 1; i < lines.Length; i++)
				{
					if (lines[i].Trim().Length == 0) continue;
					string[] cells = lines[i].Split('\t');
					var row = new Dictionary<string, string>();
					for (int c = 0; c < columns.Length && c < cells.Length; c++) row[columns[c]] = cells[c];
					rows.Add(row);
				}
				read[table] = rows;
				return rows;
			}
		}

		/// <summary>The row whose column has the value, or null.</summary>
		public static Dictionary<string, string> Find(string table, string column, object value)
		{
			return Rows(table).Find(r => r[column] == Convert.ToString(value));
		}

		/// <summary>A basis value (BasisData "data" of that id).</summary>
		public static int Basis(int id)
		{
			return int.Parse(Find("BasisData", "id", id)["data"]);
		}
	}
}
