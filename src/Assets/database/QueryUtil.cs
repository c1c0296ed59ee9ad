/*
 * Builds SQL text from a type's public fields by reflection and maps result rows back into
 * objects. The create-table, insert and parameter methods all walk typeof(T).GetFields(), so the
 * column list, the placeholders and the value arrays line up only because each call lists the same
 * fields in the same order. The select builders read the table name and the primary key columns
 * from a fresh DNData instance. GetResultValue turns one DataTable row into a string, a primitive,
 * or an object whose field names must match the column names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using Assets.src.datas;

namespace Assets.database
{
    public class QueryUtil
    {
        public static bool GetResultValue<T>(int rowIndex, DataTable data, out T rtnValue)
            where T : new()
        {
            Type type = typeof(T);
            FieldInfo[] fieldInfos;
            // Value types start from their default. Reference types, whose default is null, get a
            // new instance so their fields can be set.
            rtnValue = default(T) != null ? default(T) : new T();

            object tempValue;
            // An empty result returns false. rowIndex itself is not range-checked against the row
            // count.
            if (data.Rows.Count == 0) return false;

            if (type == typeof(String)) // 문자열
            {
                // Strings and primitives are taken from the first column of the row, with a direct
                // cast.
                rtnValue = (T)(data.Rows[rowIndex][data.Columns[0]]);
            }
            else if (type.IsPrimitive) // 원시
            {
                rtnValue = (T)(data.Rows[rowIndex][data.Columns[0]]);
            }
            else
            {
                fieldInfos = type.GetFields();
                foreach (FieldInfo fieldInfo in fieldInfos)
                {
                    // Each public field is read from the column with the same name, then converted
                    // to that field's type.
                    tempValue = data.Rows[rowIndex][fieldInfo.Name];
                    if (fieldInfo.FieldType == typeof(Byte)) // Byte
                    {
                        fieldInfo.SetValue(rtnValue, Convert.ToByte(tempValue));
                    }
                    else if (fieldInfo.FieldType == typeof(Int16)) // Short
                    {
                        fieldInfo.SetValue(rtnValue, Convert.ToInt16(tempValue));
                    }
                    else if (fieldInfo.FieldType == typeof(Int32)) // Int
                    {
                        fieldInfo.SetValue(rtnValue, tempValue);
                    }
                    else if (fieldInfo.FieldType == typeof(String)) // String
                    {
                        fieldInfo.SetValue(rtnValue, Convert.ToString(tempValue));
                    }
                    else if (fieldInfo.FieldType == typeof(Single)) // Float
                    {
                        fieldInfo.SetValue(rtnValue, Convert.ToSingle(tempValue));
                    }
                    else if (fieldInfo.FieldType == typeof(Int64)) // Long
                    {
                        fieldInfo.SetValue(rtnValue, Convert.ToInt64(tempValue));
                    }
                    else
                    {
                        // Returns false on the first unsupported field type, and fields set before
                        // it keep their values.
                        Constants.LogError("정의되지 않은 형식입니다: " + fieldInfo.FieldType);
                        return false;
                    }
                }
            }

            return true;
        }

        public static string GetCreateTableQuery<T>(string tableName, string primaryKey)
            where T : class
        {
            Type type = typeof(T);

            string rtnStr = "CREATE TABLE " + tableName + "(";
            // Example: public fields name (string) and id (int) with primaryKey "id" give "CREATE
            // TABLE T(name TEXT NOT NULL,id INTEGER NOT NULL, PRIMARY KEY (id))". The trailing
            // comma after each column is valid because the PRIMARY KEY clause always follows.
            foreach (FieldInfo fieldInfo in type.GetFields())
            {
                if (fieldInfo.FieldType == typeof(String))
                {
                    rtnStr += fieldInfo.Name + " TEXT NOT NULL,";
                }
                else if (fieldInfo.FieldType == typeof(Single))
                {
                    rtnStr += fieldInfo.Name + " REAL NOT NULL,";
                }
                else if (fieldInfo.FieldType.IsPrimitive)
                {
                    if (fieldInfo.FieldType == typeof(Byte))
                    {
                        rtnStr += fieldInfo.Name + " TINYINT NOT NULL,";
                    }
                    else if (fieldInfo.FieldType == typeof(Int16))
                    {
                        rtnStr += fieldInfo.Name + " SAMLLINT NOT NULL,";
                    }
                    else rtnStr += fieldInfo.Name + " INTEGER NOT NULL,";
                }
                else
                {
                    // Any non-primitive field other than string stops query building with an
                    // exception.
                    throw new Exception("Unsupported Type Exception : " + fieldInfo.FieldType.Name);
                }
            }

            // Primary Key
            rtnStr += " PRIMARY KEY (" + primaryKey + "))";

            return rtnStr;
        }

        public static string GetInsertTableQuery<T>()
            where T : DNData, new()
        {
            T value = new T();
            // Uses the table name the DNData type reports for itself.
            return GetInsertTableQuery<T>(value.getTableName());
        }

        public static string GetInsertTableQuery<T>(string tableName)
            where T : class
        {
            Type type = typeof(T);

            StringBuilder rtnStrColumns = new StringBuilder();
            StringBuilder rtnStrValues = new StringBuilder();

            rtnStrColumns.Append("INSERT INTO ").Append(tableName).Append("(");
            rtnStrValues.Append(") VALUES(");

            // Example: fields a and b in table X give "INSERT INTO X(a,b) VALUES(?,?)". Column
            // names and placeholders are built side by side, so their counts always match.
            foreach (FieldInfo fieldInfo in type.GetFields())
            {
                rtnStrColumns.Append(fieldInfo.Name).Append(",");
                rtnStrValues.Append("?,");
            }

            // Drops the trailing comma from each half before joining them, which assumes T has at
            // least one public field.
            rtnStrColumns.Remove(rtnStrColumns.Length - 1, 1);
            rtnStrValues.Remove(rtnStrValues.Length - 1, 1);
            rtnStrColumns.Append(rtnStrValues).Append(")");

            return rtnStrColumns.ToString();
        }

        public static object[] GetParmas<T>(T obj)
            where T : class
        {
            FieldInfo[] fieldInfos = typeof(T).GetFields();
            object[] objs = new object[fieldInfos.Length];

            for (int i = 0; i < fieldInfos.Length; i++)
            {
                // Values are read in GetFields order, matching the column order of
                // GetInsertTableQuery for the same type.
                objs[i] = fieldInfos[i].GetValue(obj);
            }

            return objs;
        }

        public static List<object[]> GetParmas<T>(List<T> obj)
            where T : class
        {
            List<object[]> objs = new List<object[]>();

            for (int i = 0; i < obj.Count; i++)
            {
                // One value array per object, ready for a batched insert.
                objs.Add(GetParmas<T>(obj[i]));
            }

            return objs;
        }

        public static string GetDSDataSelectQuery<T>(params object[] primaryKeys)
            where T : DNData, new()
        {
            DNData data = new T();
            StringBuilder rtnQuery = new StringBuilder("SELECT * FROM ").Append(data.getTableName()).Append(" WHERE ");

            string[] primaryKey = data.getPrimaryKey();
            // Exactly one value per primary key column is required; a null key array or a count
            // mismatch throws.
            if (primaryKey == null || primaryKey.Length != primaryKeys.Length)
            {
                throw new Exception("파라메터 갯수와 PK 갯수가 다릅니다.");
            }

            // Example: primary key {"a","b"} gives "SELECT * FROM X WHERE a=? AND b=? ".
            rtnQuery.Append(primaryKey[0]).Append("=? ");
            for (int i = 1; i < primaryKey.Length; i++)
            {
                rtnQuery.Append("AND ").Append(primaryKey[i]).Append("=? ");
            }

            Constants.LogWarning("<color=yellow>", rtnQuery, "</color>");

            return rtnQuery.ToString();
        }

        public static string GetDSDataSelectQuery<T>(List<int> param)
            where T : DNData, new()
        {
            DNData data = new T();
            StringBuilder rtnQuery = new StringBuilder("SELECT * FROM ").Append(data.getTableName()).Append(" WHERE ");

            // Only the first primary key column is filtered. Example: ids [3, 5] give "WHERE id IN
            // (3, 5)", with the values written directly into the SQL.
            rtnQuery.Append(data.getPrimaryKey()[0]).Append(" IN (");

            for (int i = 0; i < param.Count; i++)
            {
                rtnQuery.Append(param[i]);
                if (i < param.Count - 1) rtnQuery.Append(", ");
            }

            rtnQuery.Append(")");

            Constants.LogWarning("<color=yellow>", rtnQuery, "</color>");

            return rtnQuery.ToString();
        }
    }
}
