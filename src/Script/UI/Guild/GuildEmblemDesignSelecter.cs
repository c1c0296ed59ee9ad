/*
 * Represents one design choice for the icon or the background of a guild emblem, as chosen by the
 * serialized type. SetData stores the design number and loads that design's texture into both the
 * normal and the selected image. Turning the toggle on reports the number through OnChnageDesign.
 */
using UnityEngine;
using Script.UI.Common;
using Script.Data.Enum;

namespace Script.UI.Guild{
public class GuildEmblemDesignSelecter : FindComponent {
	[SerializeField]
	UITexture icon, select;

	[SerializeField]
	UIToggleHelper toggle;

	[SerializeField]
	E_GuildEmblem type;				//문양 타입

	/// <summary>
	/// DesignNo stays 0 until SetData runs, so a toggle switched on before then reports 0.
	/// </summary>
	int DesignNo;					//문양 번호

	public System.Action<int> OnChnageDesign;

	void Awake(){
		EventDelegate.Add(toggle.onChange, onChangeDesign);
	}

	public void SetData(int designNo){
		this.DesignNo	= designNo;

		UICustomUtils.SetTexture(icon, GuildEmblemInfo.GetEmblemPath(type, DesignNo), false);
		UICustomUtils.SetTexture(select, GuildEmblemInfo.GetEmblemPath(type, DesignNo), false);
	}
	
	public void ToggleValueTrue(){
		toggle.GetToggle.Set(true);
	}

	void onChangeDesign(){
		if (UIToggle.current.value)
			CustomUtils.Execute(OnChnageDesign, DesignNo);
	}

	#region FindComponent overrides

	public override void Find ()
	{
		icon		= this.FindByName<UITexture>("Icon");
		select		= this.FindByName<UITexture>("Select");
		toggle		= GetComponent<UIToggleHelper>();
	}

	#endregion
}
}
