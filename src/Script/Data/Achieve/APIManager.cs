namespace Script.Data.Achieve
{
	/// <summary>
	/// Text conventions of the data tables.
	/// </summary>
	public static class APIManager
	{
		/// <summary>
		/// Separates the values of a list column, e.g. the conditions "3,10" of an achievement.
		/// </summary>
		public const char SPLIT_CATEGORY = ',';
	}
}
