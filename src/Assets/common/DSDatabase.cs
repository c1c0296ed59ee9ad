/*
 * Reads the resource text, splits it into rows of tab-separated cells, checks the table and column
 * names, picks each column's type from its cells and converts every cell to long, double, string
 * or null. The names go straight into the SQL text, so isName limits them to ASCII letters, digits
 * and underscores; the values are bound as parameters. The table is dropped, created and filled
 * through BaseProcessor, which is closed in every case, and the result is true only when all three
 * steps succeed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Assets.database;
using UnityEngine;

namespace Assets.common
{
    /// <summary>
    /// Turns a data resource into a table of a database file. A resource is text: the first line
    /// holds the column names and every further line one row, the cells split by tabs. A column
    /// whose cells are all whole numbers becomes INTEGER, all numbers REAL, anything else TEXT; an
    /// empty cell is NULL.
    /// </summary>
    public static class DSDatabase
    {
        /// <summary>
        /// The key the game's database files are written and read with (hex, as BaseProcessor
        /// takes it).
        /// </summary>
        public const string HexKey = "00000000000000000000000000000000";

        /// <summary>
        /// Replaces table tableName in the database at dbPath with the rows of the resource.
        /// resPath is a file (a downloaded resource) or, when no such file exists, a path under
        /// Resources.
        /// </summary>
        public static bool ResourceToDB(string tableName, string resPath, string dbPath)
        {
            string text = readResource(resPath);
            if (text == null)
            {
                Constants.LogError("Resource not found: ", resPath);
                return false;
            }

            List<string[]> lines = splitLines(text);
            // A resource with no non-blank lines, or a bad table name, is refused before the
            // database is opened.
            if (lines.Count == 0 || !isName(tableName))
            {
                Constants.LogError("Bad resource for table ", tableName, ": ", resPath);
                return false;
            }

            string[] columns = lines[0];
            foreach (string column in columns)
            {
                if (!isName(column))
                {
                    Constants.LogError("Bad column name in ", resPath, ": ", column);
                    return false;
                }
            }

            string[] types = new string[columns.Length];
            for (int c = 0; c < columns.Length; c++)
            {
                types[c] = columnType(lines, c);
            }

            List<object[]> rows = new List<object[]>(lines.Count - 1);
            for (int i = 1; i < lines.Count; i++)
            {
                object[] row = new object[columns.Length];
                for (int c = 0; c < columns.Length; c++)
                {
                    // A short row is padded with empty cells, which become NULL; cells past the
                    // last column are ignored.
                    row[c] = cellValue(c < lines[i].Length ? lines[i][c] : string.Empty, types[c]);
                }
                rows.Add(row);
            }

            StringBuilder create = new StringBuilder("CREATE TABLE ").Append(tableName).Append("(");
            StringBuilder insert = new StringBuilder("INSERT INTO ").Append(tableName).Append(" VALUES(");
            for (int c = 0; c < columns.Length; c++)
            {
                if (c > 0)
                {
                    create.Append(", ");
                    insert.Append(", ");
                }
                // Example: columns id and name typed INTEGER and TEXT give CREATE TABLE t(id
                // INTEGER, name TEXT) and INSERT INTO t VALUES(?, ?).
                create.Append(columns[c]).Append(' ').Append(types[c]);
                insert.Append('?');
            }
            create.Append(")");
            insert.Append(")");

            BaseProcessor proc;
            try
            {
                // Opening throws when the file cannot be opened or the key does not read it; that
                // is reported as false.
                proc = new BaseProcessor(dbPath, HexKey);
            }
            catch (Exception ex)
            {
                Constants.LogError("Cannot open ", dbPath, ": ", ex.Message);
                return false;
            }

            try
            {
                // The && chain stops at the first step that fails; the inserts run in one
                // transaction, while the drop and the create each run on their own.
                return proc.Update("DROP TABLE IF EXISTS " + tableName)
                    && proc.Update(create.ToString())
                    && proc.UpdateMulti(insert.ToString(), rows);
            }
            finally
            {
                proc.Close();
            }
        }

        static string readResource(string resPath)
        {
            if (string.IsNullOrEmpty(resPath))
            {
                return null;
            }

            // A path naming an existing file wins; otherwise it is loaded as a TextAsset, whose
            // path is relative to a Resources folder and has no extension.
            if (File.Exists(resPath))
            {
                return File.ReadAllText(resPath, Encoding.UTF8);
            }

            TextAsset asset = Resources.Load<TextAsset>(resPath);
            return asset == null ? null : asset.text;
        }

        static List<string[]> splitLines(string text)
        {
            List<string[]> lines = new List<string[]>();
            // Splitting on '\n' and trimming '\r' reads both Unix and Windows line ends; blank
            // lines are skipped, so they never become rows.
            foreach (string line in text.Split('\n'))
            {
                string trimmed = line.TrimEnd('\r');
                if (trimmed.Length == 0)
                {
                    continue;
                }
                lines.Add(trimmed.Split('\t'));
            }
            return lines;
        }

        static string columnType(List<string[]> lines, int column)
        {
            // Both flags start true and empty cells are skipped, so a column with no values
            // becomes INTEGER. Example: 3, 7 gives INTEGER; 3, 2.5 gives REAL; 3, abc gives TEXT;
            // a whole number too large for long fails the integer test and gives REAL.
            bool integer = true, real = true;
            long l;
            double d;
            for (int i = 1; i < lines.Count; i++)
            {
                string cell = column < lines[i].Length ? lines[i][column] : string.Empty;
                if (cell.Length == 0)
                {
                    continue;
                }
                integer &= long.TryParse(cell, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out l);
                real &= double.TryParse(cell, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d);
            }
            return integer ? "INTEGER" : real ? "REAL" : "TEXT";
        }

        static object cellValue(string cell, string type)
        {
            // Parsing here cannot fail: columnType accepted every non-empty cell of the column
            // with the same culture and a style these parsers accept.
            if (cell.Length == 0)
            {
                return null;
            }
            switch (type)
            {
                case "INTEGER":
                    return long.Parse(cell, System.Globalization.CultureInfo.InvariantCulture);
                case "REAL":
                    return double.Parse(cell, System.Globalization.CultureInfo.InvariantCulture);
            }
            return cell;
        }

        static bool isName(string name)
        {
            if (string.IsNullOrEmpty(name) || char.IsDigit(name[0]))
            {
                return false;
            }
            foreach (char c in name)
            {
                // c < 128 keeps letters and digits of other scripts out, since
                // char.IsLetterOrDigit accepts them.
                if (!(c == '_' || (c < 128 && char.IsLetterOrDigit(c))))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
