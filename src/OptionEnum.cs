/// <summary>
/// Option levels the town code compares the settings against.
/// </summary>
public static class OptionEnum
{
	public static class TownGraphicMode
	{
		/// <summary>Middle or better: other players in town are built with their equipment.</summary>
		public const OptionManager.E_TownGraphicMode MORE_BETTER = OptionManager.E_TownGraphicMode.Middle;
	}
}
