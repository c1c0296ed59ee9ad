/*
 * Abstract base that each data record subclass completes by giving its table name and primary key
 * strings.
 */
namespace Assets.src.datas
{
		public abstract class DNData
		{
				public abstract string[] getPrimaryKey();

				public abstract string getTableName();
		}
}
