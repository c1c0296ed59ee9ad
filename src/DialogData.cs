using System.Xml;

/// <summary>
/// One line of an in-game dialog, read from an element of the dialog table: &lt;Dialog scene=""
/// mission="" area="" character="speaker id" illust="illustration id or -1" position="0 left,
/// 1 right, -1 none" text="line"/&gt;. A literal "\n" in the text is a line break.
/// </summary>
public class DialogData
{
	public readonly int CharacterTag;
	public readonly int IllustTag;
	public readonly int Position;
	public readonly string DialogText;

	public DialogData(XmlNode node)
	{
		CharacterTag = ScenarioData.ReadInt(node, "character", 0);
		IllustTag = ScenarioData.ReadInt(node, "illust", -1);
		Position = ScenarioData.ReadInt(node, "position", -1);
		DialogText = ScenarioData.ReadText(node, "text").Replace("\\n", "\n");
	}
}
