/*
 * Draws one skill upgrade option: its name, the skill point cost from UpgradeType, an icon and a
 * level gauge, with selection held by a wrapped toggle. UpgradeType must be set before SetData,
 * because both the cost and the icon suffix come from it.
 */
using Script.Data.Enum;
using UnityEngine;

namespace Script.UI.Skill.Data
{
	public class SkillUpgradeSlot : MonoBehaviour
	{
		#region Public Field

		public SkillUpgradeType	UpgradeType	{ get; set; }
		
		/// <summary>
		/// Without a toggle, the slot always reads as selected and assignments are ignored.
		/// </summary>
		public bool 			IsSelected
		{ get { return Toggle != null ? Toggle.value : true;}
			set	{ if (Toggle != null)	Toggle.value = value;
			}}

		public System.Collections.Generic.List<EventDelegate> onChange
		{
			get { return Toggle.onChange; }
		}
		
		#endregion

		#region Private Field

		[SerializeField]
		private UILabel				LabelUpgraeName			= null;
		[SerializeField]
		private UILabel				LabelNeedSkillPoint		= null;
		[SerializeField]
		private UITexture			Icon					= null;
		[SerializeField]
		private UIToggle 			Toggle					= null;

		/// <summary>
		/// 레벨을 나타낼 게이지
		/// </summary>
		[SerializeField]
		private System.Collections.Generic.List<GameObject> LevelBlockList = new System.Collections.Generic.List<GameObject>();

		#endregion

		#region Functions

		public void SetData(string _upgradeName, string _iconName, int _level)
		{
			LabelUpgraeName.text = _upgradeName;
			LabelNeedSkillPoint.text = UpgradeType.sp.ToString();

			string optionIconSuffix = null;

			// Keys 1 to 3 add an icon suffix and key 4 adds none; any other key leaves the suffix
			// null, which concatenates as empty.
			switch (UpgradeType.Key)
			{
				case 1:
					optionIconSuffix = "_range";
					break;
				case 2:
					optionIconSuffix = "_mp";
					break;
				case 3:
					optionIconSuffix = "_power";
					break;
				case 4:
					optionIconSuffix = string.Empty;
					break;
			}
			
			string iconPath = "Public/Texture/SkillIcon/" + _iconName + optionIconSuffix;
			UICustomUtils.SetTexture(Icon, iconPath);

			// If no texture loaded for the suffixed name, the plain skill icon is used instead.
			if(Icon.mainTexture==null)
            {
				iconPath = "Public/Texture/SkillIcon/" + _iconName;
				UICustomUtils.SetTexture(Icon, iconPath);
			}


            // Gauge blocks below the level are shown: level 2 with five blocks shows the first two
            // and hides the other three.
            for (int i = 0; i < LevelBlockList.Count; ++i)
			{
				LevelBlockList[i].SetActive(i < _level);
			}
		}
		
		#endregion
	}
}
