/*
 * Opens the file once in the constructor, checks that it can be read, and keeps the connection
 * until Close. Every statement goes through prepare, which renames each ? to @p0, @p1 and so on,
 * and bind, which fills them from the values in order; selects are read into a DataTable whose
 * rows QueryUtil turns into objects. Public methods catch exceptions, log them with the SQL and
 * return false or null, while the constructor rethrows so the caller learns the file did not open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;

namespace Assets.database
{
    /// <summary>
    /// One open SQLite database file. Statements take their values as parameters written "?" in
    /// the SQL, bound in order. A hex key opens the file encrypted with that key (a SQLite build
    /// with encryption is needed for that; a plain build ignores the key). Errors are logged and
    /// reported as false or null, as the readers expect.
    /// </summary>
    public class BaseProcessor
    {
        SqliteConnection connection;

        public BaseProcessor(string path, string hexkey)
        {
            // The folder is created first, so a new database file can be made where no folder
            // exists yet.
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            builder.DataSource = path;
            // With pooling off, disposing the connection closes the file instead of keeping it
            // open for reuse.
            builder.Pooling = false;
            connection = new SqliteConnection(builder.ToString());
            connection.Open();

            try
            {
                if (!string.IsNullOrEmpty(hexkey))
                {
                    if (!isHex(hexkey))
                    {
                        throw new ArgumentException("The key is not a hex string", "hexkey");
                    }
                    execute("PRAGMA hexkey='" + hexkey + "'", null);
                }

                // Reading the schema fails at once when the key does not open the file.
                execute("SELECT count(*) FROM sqlite_master", null);
            }
            catch
            {
                // A failed key or read leaves no open connection behind before the exception is
                // passed on.
                connection.Dispose();
                connection = null;
                throw;
            }
        }

        public bool IsOpen
        {
            get { return connection != null; }
        }

        public void Close()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
        }

        /// <summary>
        /// Runs one statement that returns no rows.
        /// </summary>
        public bool Update(string sql, params object[] param)
        {
            try
            {
                // A closed database or a wrong count of values throws here and is reported as
                // false.
                execute(sql, param);
                return true;
            }
            catch (Exception ex)
            {
                logError(sql, ex);
                return false;
            }
        }

        /// <summary>
        /// Runs one statement once for each parameter array, all in one transaction: either every
        /// row is written or none is.
        /// </summary>
        public bool UpdateMulti(string sql, List<object[]> paramList)
        {
            if (connection == null)
            {
                logError(sql, new InvalidOperationException("The database is closed"));
                return false;
            }

            using (SqliteTransaction transaction = connection.BeginTransaction())
            {
                try
                {
                    using (SqliteCommand command = prepare(sql))
                    {
                        command.Transaction = transaction;
                        // One command is prepared and reused; each row's values overwrite the
                        // previous row's before it runs. A null list runs nothing and commits an
                        // empty transaction.
                        for (int i = 0; paramList != null && i < paramList.Count; i++)
                        {
                            bind(command, paramList[i]);
                            command.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    // Any failing row rolls back the rows already run in this transaction.
                    transaction.Rollback();
                    logError(sql, ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Every row of the result as a T; null when the query fails (a table that is not there).
        /// </summary>
        public List<T> SelectList<T>(string sql, params object[] param) where T : new()
        {
            DataTable table = selectTable(sql, param);
            if (table == null)
            {
                return null;
            }

            try
            {
                List<T> list = new List<T>(table.Rows.Count);
                T value;
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // A row that GetResultValue does not convert is left out, so the list can be
                    // shorter than the result.
                    if (QueryUtil.GetResultValue<T>(i, table, out value))
                    {
                        list.Add(value);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                logError(sql, ex);
                return null;
            }
        }

        public T[] SelectArray<T>(string sql, params object[] param) where T : new()
        {
            List<T> list = SelectList<T>(sql, param);
            return list == null ? null : list.ToArray();
        }

        /// <summary>
        /// The first row of the result; false when there is none or the query fails.
        /// </summary>
        public bool SelectOne<T>(string sql, out T value, params object[] param) where T : new()
        {
            // value is set to default first, so the caller sees default(T) on every false return.
            value = default(T);

            DataTable table = selectTable(sql, param);
            if (table == null || table.Rows.Count == 0)
            {
                return false;
            }

            try
            {
                return QueryUtil.GetResultValue<T>(0, table, out value);
            }
            catch (Exception ex)
            {
                logError(sql, ex);
                value = default(T);
                return false;
            }
        }

        DataTable selectTable(string sql, object[] param)
        {
            try
            {
                using (SqliteCommand command = createCommand(sql, param))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    // Column names come from the reader; values are stored after toValue, so NULL
                    // becomes null and small integers become int.
                    DataTable table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        table.Columns.Add(reader.GetName(i));
                    }

                    while (reader.Read())
                    {
                        DataRow row = table.AddRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            row[i] = toValue(reader.GetValue(i));
                        }
                    }
                    return table;
                }
            }
            catch (Exception ex)
            {
                logError(sql, ex);
                return null;
            }
        }

        void execute(string sql, object[] param)
        {
            using (SqliteCommand command = createCommand(sql, param))
            {
                command.ExecuteNonQuery();
            }
        }

        SqliteCommand createCommand(string sql, object[] param)
        {
            SqliteCommand command = prepare(sql);
            bind(command, param);
            return command;
        }

        /// <summary>
        /// A command for the statement with one parameter for each "?", not yet given values.
        /// </summary>
        SqliteCommand prepare(string sql)
        {
            if (connection == null)
            {
                throw new InvalidOperationException("The database is closed");
            }

            int count;
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = namePlaceholders(sql, out count);
            for (int i = 0; i < count; i++)
            {
                // Parameters start as NULL; bind gives them their values.
                command.Parameters.Add(new SqliteParameter("@p" + i, DBNull.Value));
            }
            return command;
        }

        static void bind(SqliteCommand command, object[] param)
        {
            int given = param == null ? 0 : param.Length;
            // Example: INSERT INTO t VALUES(?, ?) with {5, null} binds @p0 = 5 and @p1 = NULL; one
            // value or three throws.
            if (given != command.Parameters.Count)
            {
                throw new ArgumentException("The statement takes " + command.Parameters.Count + " values, " + given + " given");
            }

            for (int i = 0; i < given; i++)
            {
                command.Parameters[i].Value = param[i] ?? DBNull.Value;
            }
        }

        /// <summary>
        /// Gives each "?" outside quotes a name (@p0, @p1, ...) in order, since the provider binds
        /// parameters by name.
        /// </summary>
        static string namePlaceholders(string sql, out int count)
        {
            StringBuilder sb = new StringBuilder(sql.Length + 16);
            char quote = '\0';
            count = 0;

            foreach (char c in sql)
            {
                // Inside quotes every character is copied, so a ? in a string literal stays
                // literal; a doubled quote closes and reopens the literal, which keeps the state
                // right. Example: SELECT '?', ? becomes SELECT '?', @p0 with count 1.
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                    sb.Append(c);
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                    sb.Append(c);
                }
                else if (c == '?')
                {
                    sb.Append("@p").Append(count++);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        static object toValue(object value)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }
            if (value is long)
            {
                long l = (long)value;
                // SQLite integers come back as long; one that fits in int is returned as int, so
                // 42 becomes int 42 while 5000000000 stays long.
                if (l >= int.MinValue && l <= int.MaxValue)
                {
                    return (int)l;
                }
            }
            return value;
        }

        static bool isHex(string text)
        {
            foreach (char c in text)
            {
                // Uri.IsHexDigit accepts only 0-9, a-f and A-F.
                if (!Uri.IsHexDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        static void logError(string sql, Exception ex)
        {
            Constants.LogError("DB error: ", ex.Message, "\n", sql);
        }
    }
}
