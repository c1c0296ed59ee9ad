/*
 * Wraps one BaseProcessor, created from a path and a hex key, and sends it SQL strings to set up
 * tables, insert rows and read game data, with positional ? parameters passed beside the SQL. The
 * table setup methods drop and then recreate a table. The generic readers build their SQL from the
 * table name and primary key that a fresh DNData instance reports, and QueryUtil supplies the
 * reflection-built query text. Close passes shutdown on to the processor, so it belongs after the
 * last query.
 */
using System.Collections.Generic;
using System.Text;
using Assets.src.datas;

namespace Assets.database
{
    public class GameDatabase
    {
        /// <summary>
        /// Created in the constructor; every query in this class goes through it, and it is
        /// released only through Close.
        /// </summary>
        BaseProcessor proc;

        public GameDatabase(string path, string hexkey)
        {
            proc = new BaseProcessor(path, hexkey);
        }

        public void Close()
        {
            proc.Close();
        }

        public bool createUserTable()
        {
            // The table is dropped first so the CREATE below never meets an existing table. A
            // failed drop stops the method before any CREATE is tried.
            bool rtn = proc.Update("DROP TABLE IF EXISTS user");
            if (rtn == false)
                return false;

            return proc.Update("CREATE TABLE user(" +
                "user_id INTEGER NOT NULL, " +
                "user_name TEXT NOT NULL, " +
                "PRIMARY KEY (user_id));");
        }

        public bool createUser(Test user)
        {
            // Array order must match the two ? placeholders: id first, then name.
            object[] param = { user.user_id, user.user_name };
            return proc.Update("INSERT INTO user(user_id, user_name) VALUES(?, ?)", param);
        }

        public bool createUsers(List<Test> users)
        {
            // Builds one two-element parameter array per user, so UpdateMulti runs the same INSERT
            // once for each entry in the list.
            List<object[]> list = new List<object[]>();
            object[] temp;
            for (int i = 0; i < users.Count; i++)
            {
                temp = new object[2];
                temp[0] = users[i].user_id;
                temp[1] = users[i].user_name;
                list.Add(temp);
            }
            return proc.UpdateMulti("INSERT INTO user(user_id, user_name) VALUES(?, ?)", list);
        }

        public List<Test> getUsers()
        {
            return proc.SelectList<Test>("SELECT * FROM user");
        }

        public bool createTestTable()
        {
            // The table is named after the class itself, so getTests must query the literal "Test"
            // to hit the same table.
            string tableName = typeof(Test).Name;
            bool rtn = proc.Update("DROP TABLE IF EXISTS " + tableName);
            if (rtn == false)
                return false;

            // Columns come from Test's public fields by reflection, with user_id as the primary
            // key.
            return proc.Update(QueryUtil.GetCreateTableQuery<Test>(tableName, "user_id"));
        }

        public bool insertTestTable(List<Test> list)
        {
            string insertSQL = QueryUtil.GetInsertTableQuery<Test>();
            return proc.UpdateMulti(insertSQL, QueryUtil.GetParmas<Test>(list));
        }

        public List<Test> getTests()
        {
            return proc.SelectList<Test>("SELECT * FROM Test");
        }

        // database에서 객체 가져오기
        public T ReadObject<T>(params object[] param) where T : DNData, new()
        {
            T rtn;
            // The same param values size the WHERE clause (one "=?" per primary key column) and
            // are bound to those placeholders. A count that differs from the primary key count
            // throws inside the query builder.
            if (proc.SelectOne<T>(QueryUtil.GetDSDataSelectQuery<T>(param), out rtn, param))
            {
                return rtn;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The ids are written straight into an IN (...) list, so no bound parameters are passed
        /// here.
        /// </summary>
        public List<T> ReadObjectList<T>(List<int> param) where T : DNData, new()
        {
            return proc.SelectList<T>(QueryUtil.GetDSDataSelectQuery<T>(param), null);
        }

        public List<T> ReadTable<T>() where T : DNData, new()
        {
            // A throwaway instance exists only to ask for the table name.
            T data = new T();
            return proc.SelectList<T>("SELECT * FROM " + data.getTableName());
        }

        // database에서 가져오기
        public List<T> ReadTable<T>(string orderByColumn, bool asc) where T : DNData, new()
        {
            T data = new T();
            // Example: orderByColumn "level" with asc false gives "SELECT * FROM <table> ORDER BY
            // level DESC".
            return proc.SelectList<T>(
                    "SELECT * FROM " + data.getTableName() +
                    " ORDER BY " + orderByColumn + (asc ? " ASC" : " DESC")
                );
        }

        // database에서 가져오기
        public List<T> ReadTable<T>(Dictionary<string, bool> order) where T : DNData, new()
        {
            T data = new T();
            System.Text.StringBuilder rtnQuery = new System.Text.StringBuilder();

            rtnQuery.Append("SELECT * FROM ");
            rtnQuery.Append(data.getTableName());
            rtnQuery.Append(" ORDER BY ");

            // Each entry adds "column ASC, " or "column DESC, ". The line after the loop cuts the
            // final ", ", which assumes at least one entry was appended.
            foreach (var value in order)
            {
                rtnQuery.Append(value.Key);
                rtnQuery.Append(value.Value ? " ASC" : " DESC");
                rtnQuery.Append(", ");
            }
            rtnQuery.Length -= 2;

            return proc.SelectList<T>(rtnQuery.ToString());
        }

        /// <summary>
        /// Unlike the other overloads, T need not be a DNData, so the caller supplies the table
        /// name.
        /// </summary>
        public T[] ReadTable<T>(string tableName) where T : new()
        {
            return proc.SelectArray<T>("SELECT * FROM " + tableName);
        }

        public List<Script.Data.DNData.DNItemShopData> GetShopItemData(byte shop_num, byte shop_tab)
        {
            // Arguments are bound in placeholder order: shop_num first, then shop_tab.
            return proc.SelectList<Script.Data.DNData.DNItemShopData>(getShopItemSelectQuery(), shop_num, shop_tab);
        }

        private string getShopItemSelectQuery()
        {
            DNData data = new Script.Data.DNData.DNItemShopData();
            StringBuilder rtnQuery = new StringBuilder("SELECT * FROM ").Append(data.getTableName()).Append(" WHERE ");

            // Rows come back with the highest shop_order first.
            rtnQuery.Append("shop_num = ? AND shop_tab = ? ORDER BY shop_order DESC");

            Constants.LogWarning(rtnQuery.ToString());

            return rtnQuery.ToString();
        }

        public List<Script.Data.DNData.LoginBonusData> GetLoginBonusDataYYMM(string yymm)
        {
            // The yymm string is bound to the single placeholder rather than pasted into the SQL.
            return proc.SelectList<Script.Data.DNData.LoginBonusData>(getLoginBonusDataYYMMSelectQuery(), yymm);
        }

        private string getLoginBonusDataYYMMSelectQuery()
        {
            DNData data = new Script.Data.DNData.LoginBonusData();
            StringBuilder rtnQuery = new StringBuilder("SELECT * FROM ").Append(data.getTableName()).Append(" WHERE ");

            rtnQuery.Append("yymm = ?");

            Constants.LogWarning(rtnQuery.ToString());

            return rtnQuery.ToString();
        }

        public int[] GetRandomTable()
        {
            // Reads the single data column of every row as an int.
            return proc.SelectArray<int>("SELECT data FROM RandomTableData");
        }
    }
}
