using System;
using System.Xml;

namespace Script.Data.Manager
{
	/// <summary>
	/// Where a dialog line is spoken: scene, mission and area. Two infos with the same names are
	/// equal, so the info works as a dictionary key.
	/// </summary>
	public class DialogSceneInfo : IEquatable<DialogSceneInfo>
	{
		public readonly string SceneName;
		public readonly string MissionName;
		public readonly string AreaName;

		public DialogSceneInfo(string sceneName, string missionName, string areaName)
		{
			SceneName = sceneName ?? string.Empty;
			MissionName = missionName ?? string.Empty;
			AreaName = areaName ?? string.Empty;
		}

		/// <summary>Reads the scene, mission and area attributes of a dialog element.</summary>
		public DialogSceneInfo(XmlNode node)
			: this(ScenarioData.ReadText(node, "scene"), ScenarioData.ReadText(node, "mission"), ScenarioData.ReadText(node, "area"))
		{
		}

		public bool Equals(DialogSceneInfo other)
		{
			return other != null && SceneName == other.SceneName && MissionName == other.MissionName && AreaName == other.AreaName;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as DialogSceneInfo);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(SceneName, MissionName, AreaName);
		}

		public override string ToString()
		{
			return SceneName + "/" + MissionName + "/" + AreaName;
		}
	}
}
