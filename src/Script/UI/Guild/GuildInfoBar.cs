/*
 * Fills one guild row inside a scroll view. SetData writes the level, name and member count
 * labels, hides the rank icon label, and picks the info icon and text by InfoType. The join and
 * cancel buttons get localized text through onLocalize when they are assigned.
 */
using UnityEngine;
using Script.UI.Common;
using Script.Data.Enum;

namespace Script.UI.Guild{
public class GuildInfoBar : BaseLocalizeLabel {
	public enum E_InfoType{
		GuildMaster = 0,
		GuildPoint,
		GuildWarPoint

	}

	//스크롤뷰 내부 정보창
	[SerializeField]
	UIIconLabel iconLabelRank;
	
	[SerializeField]
	UIIconLabel iconLabelInfo;

	[SerializeField]
	UIWidget info;

	[SerializeField]
	UILabel labelGuildLevel, labelGuildName, labelMemberCount;

	[SerializeField]
	UITexture emblemIcon;

	[SerializeField]
	UISprite emblemBg;


	//최초 신청 정보창
	[SerializeField]
	UIButtonHelper btnView, btnJoin, btnCancel;

	public E_InfoType InfoType;

	public bool isRank;

	protected override void Awake()
	{
		base.Awake();
	}

	public void SetData(){
		labelGuildLevel.text	= string.Format("Lv.{0}", 5);
		labelGuildName.text		= "GuildName(temp)";
		labelMemberCount.text	= string.Format("({0}/{1})", 5, 30);

		isRank					= false;
		iconLabelRank.SetActive(isRank);

		//마을과 이름 x 좌표 값 조정
		info.leftAnchor.absolute	= isRank ? 56 : 0;

		InfoType				= E_InfoType.GuildMaster;
		// InfoType is set to GuildMaster just above, so this switch takes the first case and shows
		// the level and master name with the GuildMaster icon.
		switch(InfoType){
		case E_InfoType.GuildMaster:
			iconLabelInfo.LabelText	= string.Format("Lv.{0} {1}", 5, "GuildMaster(temp)");
			iconLabelInfo.IconSpriteName = "Icon GuildMaster";
			break;
		case E_InfoType.GuildPoint:
			iconLabelInfo.LabelText	= "9999";
			iconLabelInfo.IconSpriteName = "Goods Icon GuildPoint";
			break;
		case E_InfoType.GuildWarPoint:
			iconLabelInfo.LabelText	= "9999";
			iconLabelInfo.IconSpriteName = "Icon Attack";
			break;
		}
	}

	protected override void onLocalize(){
		// Either button may be unassigned in the inspector, so each one is checked before use.
		if (btnJoin != null)
			btnJoin.ButtonText		= LocalUtil.ToText(E_LocalizeKey.A1199);
		if (btnCancel != null)
			btnCancel.ButtonText	= LocalUtil.ToText(E_LocalizeKey.A95);
	}
	
	#region FindComponent overrides
	
	public override void Find ()
	{
	}

	#endregion
}
}
