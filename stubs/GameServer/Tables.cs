// Plain stand-in for the game's SmartFox server: the shipped tables it takes its values from
// (Resources/Data/DB/<name>.txt, tab-separated, the first line naming the columns), read once.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace GameServer
{
	public partial class ServerState
	{
		private readonly Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>();

		/// <summary>The rows of a shipped table, each by column name; none when the table is not there.</summary>
		public List<Dictionary<string, string>> Table(string name)
		{
			List<Dictionary<string, string>> rows;
			if (tables.TryGetValue(name, out rows)) return rows;
			rows = new List<Dictionary<string, string>>();
			string file = Path.Combine(Settings.ResourcesFolder, "Data", "DB", name + ".txt");
			if (File.Exists(file))
			{
				string[] lines = File.ReadAllLines(file);
				string[] columns = lines.Length > 0 ? lines[0].Split('\t') : new string[0];
				for (int i = 1; i < lines.Length; i++)
				{
					if (lines[i].Trim().Length == 0) continue;
					string[] cells = lines[i].Split('\t');
					Dictionary<string, string> row = new Dictionary<string, string>();
					for (int c = 0; c < columns.Length && c < cells.Length; c++) row[columns[c]] = cells[c];
					rows.Add(row);
				}
			}
			tables[name] = rows;
			return rows;
		}

		/// <summary>A value of the basis table (BasisData) by its id; 0 when it has none.</summary>
		public int Basis(int id)
		{
			Dictionary<string, string> row = Table("BasisData").Find(r => r["id"] == id.ToString());
			return row == null ? 0 : int.Parse(row["data"]);
		}
	}

	public static class TableRow
	{
		public static int Int(this Dictionary<string, string> row, string column)
		{
			string value;
			return row.TryGetValue(column, out value) && value.Length > 0 ? int.Parse(value) : 0;
		}
	}
}
