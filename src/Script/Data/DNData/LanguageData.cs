/*
 * Maps one row of the language table: an integer id with one text column per supported language.
 * The table name comes from the E_DataType enum.
 */
using Assets.src.datas;
using Script.Data.Enum;
using UnityEngine;

namespace Script.Data.DNData
{
    /// <summary> 게임 로딩시 읽어 올 데이터 </summary>
    public class LanguageData : Assets.src.datas.DNData {

	#region 멤버변수

    public int 		        id;
	public string korean;
	public string english;
	public string thailand;
	public string vietnamese;
	public string indonesian;
	public string japanese;
	public string chinese;
	public string french;
	
	/// <summary>
	/// id is the only key column, and LanguageDataManager indexes rows by it.
	/// </summary>
	readonly string[] primaryKey = {"id"};
	readonly string tableName = Constants.Resource.E_DataType.LanguageData.ToString();
	
	#endregion	//멤버변수

	#region 프로퍼티

    public override string[] getPrimaryKey()
    {
        return primaryKey;
    }

    public override string getTableName()
    {
        return tableName;
    }
	
	#endregion	//프로퍼티
	}
}
