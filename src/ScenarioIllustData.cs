using System.Xml;

/// <summary>
/// One illustration of the in-game dialogs, read from an element of the illustration table:
/// &lt;Illust id="1" illust_img="texture name"/&gt;.
/// </summary>
public class ScenarioIllustData
{
	public readonly int id;
	/// <summary>Texture name under the dialog image folder.</summary>
	public readonly string illustImg;

	public ScenarioIllustData(XmlNode node)
	{
		id = ScenarioData.ReadInt(node, "id", 0);
		illustImg = ScenarioData.ReadText(node, "illust_img");
	}
}
