/*
 * Draws a guild emblem as an icon texture and a background texture, each tinted by a color number.
 * SetData reapplies all four parts from one GuildEmblemData, so callers change one number and pass
 * the whole object again.
 */
using UnityEngine;
using Script.Data.Enum;

namespace Script.UI.Guild{
public class GuildEmblem : MonoBehaviour {
	[SerializeField]
	UITexture icon, bg;

	public void SetData( GuildEmblemData data){
		//아이콘 이미지
		UICustomUtils.SetTexture(icon, GuildEmblemInfo.GetEmblemPath(E_GuildEmblem.Icon, data.IconDesignNo), true);

		//배경 이미지
		UICustomUtils.SetTexture(bg, GuildEmblemInfo.GetEmblemPath(E_GuildEmblem.Background, data.BgDesignNo), true);

		//아이콘 색상 적용
		icon.color	= GuildEmblemInfo.GetEmblemColor(E_GuildEmblem.Icon, data.IconColorNo);

		//배경 색상 적용
		bg.color	= GuildEmblemInfo.GetEmblemColor(E_GuildEmblem.Background, data.BgColorNo);
	}

}
}
