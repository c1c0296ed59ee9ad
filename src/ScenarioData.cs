using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The dialogs of the scenario by scene, then mission, then area, and the attribute readers the
/// dialog tables share.
/// </summary>
public class ScenarioData
{
	/// <summary>The missions of one scene, by mission name.</summary>
	public class Mission
	{
		public readonly Dictionary<string, Area> MissionDic = new Dictionary<string, Area>();
	}

	/// <summary>The dialogs of one mission, by area name, each a list of lines in order.</summary>
	public class Area
	{
		public readonly Dictionary<string, List<DialogData>> AreaDic = new Dictionary<string, List<DialogData>>();
	}

	/// <summary>The attribute's text, empty when the element has no such attribute.</summary>
	public static string ReadText(XmlNode node, string name)
	{
		XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
		return attribute == null ? string.Empty : attribute.Value;
	}

	/// <summary>The attribute as a number, defaultValue when it is missing or not a number.</summary>
	public static int ReadInt(XmlNode node, string name, int defaultValue)
	{
		int value;
		return int.TryParse(ReadText(node, name), out value) ? value : defaultValue;
	}
}
