/*
 * Defines a fixed set of value kinds, each a byte key with a description, built on the shared enum
 * base so instances can be listed or found by key. IsInteger marks the kinds whose stored value is
 * a whole number.
 */
using System.Collections.ObjectModel;

public class DataUnit : EnhancedEnum.EnumBaseType<DataUnit, byte, string>
{
	public DataUnit(byte key, string desc) : base(key, desc)
	{
	}

	public static readonly DataUnit BOOLEAN = new DataUnit(0, "BOOL");			// true/false
	public static readonly DataUnit INTEGER = new DataUnit(1, "정수");			// 정해진 정수
	public static readonly DataUnit PERCENT = new DataUnit(2, "백분율");		// 100분율
	public static readonly DataUnit PERMILLE = new DataUnit(3, "천분율");		// 1000분율
	public static readonly DataUnit STRING = new DataUnit(4, "문자열");			// 문자열

	public static ReadOnlyCollection<DataUnit> GetValues()
	{
		return GetBaseValues();
	}

	public static DataUnit GetByKey(byte key)
	{
		return GetBaseByKey(key);
	}

	/// <summary>
	/// PERCENT and PERMILLE count as integers because they are stored as whole numbers;
	/// BasisType.GetFloat reads them through GetInt and scales them afterwards.
	/// </summary>
	public bool IsInteger
	{
		get { return this == INTEGER || this == PERCENT || this == PERMILLE; }
	}
}
