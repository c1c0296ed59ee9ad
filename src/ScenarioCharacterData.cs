using System.Xml;

/// <summary>
/// One speaker of the in-game dialogs, read from an element of the character table:
/// &lt;Character id="1" char_name="name" image_name="portrait or NONE" main_char="0 or 1"/&gt;.
/// </summary>
public class ScenarioCharacterData
{
	public readonly int id;
	public readonly string charName;
	/// <summary>Portrait texture name; "NONE" for a speaker without a portrait.</summary>
	public readonly string imageName;
	/// <summary>True for the player's own character.</summary>
	public readonly bool isMainChar;

	public ScenarioCharacterData(XmlNode node)
	{
		id = ScenarioData.ReadInt(node, "id", 0);
		charName = ScenarioData.ReadText(node, "char_name");
		imageName = ScenarioData.ReadText(node, "image_name");
		isMainChar = ScenarioData.ReadInt(node, "main_char", 0) == 1;
	}
}
