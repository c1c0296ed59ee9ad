/// <summary>
/// Town graphics levels the character code compares the option against.
/// </summary>
public static class EnumGraphicMode
{
	/// <summary>Middle or better: every character in town gets its pet.</summary>
	public const OptionManager.E_TownGraphicMode MID = OptionManager.E_TownGraphicMode.Middle;
}
