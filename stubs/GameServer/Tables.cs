// Plain stand-in for the game's SmartFox server: the game's shipped tables (Resources/Data/DB/<name>.txt,
// tab-separated, the first line naming the columns), read once each, for replies whose values come from
// them (quests, missions, achievements).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace GameServer
{
	/// <summary>One row of a table: its values by column name.</summary>
	public class TableRow
	{
		private readonly Dictionary<string, string> values;

		public TableRow(Dictionary<string, string> values)
		{
			this.values = values;
		}

		public int Int(string column)
		{
			string value;
			int number;
			return values.TryGetValue(column, out value) && int.TryParse(value, out number) ? number : 0;
		}
	}

	public partial class ServerState
	{
		private readonly Dictionary<string, List<TableRow>> tables = new Dictionary<string, List<TableRow>>();

		/// <summary>The rows of the shipped table of that name, in file order (none when it is not there).</summary>
		public List<TableRow> Table(string name)
		{
			List<TableRow> rows;
			if (tables.TryGetValue(name, out rows)) return rows;
			rows = new List<TableRow>();
			string file = Path.Combine(Settings.ResourcesFolder, "Data", "DB", name + ".txt");
			if (File.Exists(file))
			{
				string[] lines = File.ReadAllLines(file);
				string[] columns = lines.Length > 0 ? lines[0].Split('\t') : new string[0];
				for (int i = 1; i < lines.Length; i++)
				{
					if (lines[i].Trim().Length == 0) continue;
					string[] cells = lines[i].Split('\t');
					var values = new Dictionary<string, string>(StringComparer.Ordinal);
					for (int c = 0; c < columns.Length && c < cells.Length; c++) values[columns[c].Trim()] = cells[c].Trim();
					rows.Add(new TableRow(values));
				}
			}
			tables[name] = rows;
			return rows;
		}
	}
}
