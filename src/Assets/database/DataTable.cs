using System;
using System.Collections.Generic;

namespace Assets.database
{
    /// <summary>
    /// Result of one query: the column names in select order and one row per result row. Integers
    /// that fit an int are kept as int, so QueryUtil can store them in int fields as they are.
    /// </summary>
    public class DataTable
    {
        public readonly List<string> Columns = new List<string>();
        public readonly List<DataRow> Rows = new List<DataRow>();

        public DataRow AddRow()
        {
            DataRow row = new DataRow(this, new object[Columns.Count]);
            Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Index of the column with that name; column names compare without case, as in SQL.
        /// </summary>
        public int GetColumnIndex(string column)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                if (string.Equals(Columns[i], column, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// One row of a DataTable, read by column name or position. A NULL cell reads as null.
    /// </summary>
    public class DataRow
    {
        readonly DataTable table;
        readonly object[] values;

        internal DataRow(DataTable table, object[] values)
        {
            this.table = table;
            this.values = values;
        }

        public object this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        /// <summary>
        /// Asking for a column the query did not return is an error, as it is for a field of the
        /// row class that has no column.
        /// </summary>
        public object this[string column]
        {
            get
            {
                int index = table.GetColumnIndex(column);
                if (index < 0)
                {
                    throw new KeyNotFoundException("No column named " + column);
                }
                return values[index];
            }
        }
    }
}
