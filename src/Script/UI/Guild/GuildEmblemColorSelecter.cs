/*
 * Represents one color choice for either the icon or the background of a guild emblem, as chosen
 * by the serialized type. SetData stores the color number and tints the swatch, and turning the
 * attached toggle on reports that number through OnChangeColor.
 */
using UnityEngine;
using Script.UI.Common;
using Script.Data.Enum;

namespace Script.UI.Guild{
public class GuildEmblemColorSelecter : FindComponent {
	[SerializeField]
	UISprite IconColor;

	[SerializeField]
	UIToggleHelper toggle;

	[SerializeField]
	E_GuildEmblem type;					//문양 타입

	int ColorNo;						//문양 색상 번호
	public System.Action<int> OnChangeColor;

	void Awake(){
		EventDelegate.Add(toggle.onChange, onChangeColor);
	}

	public void SetData(int colorNo){
		this.ColorNo		= colorNo;
		IconColor.color		= GuildEmblemInfo.GetEmblemColor(type, ColorNo);
	}

	public void ToggleValueTrue(){
		toggle.GetToggle.Set(true);
	}

	void onChangeColor(){
		// Only a toggle being switched on reports its number, so a toggle being switched off sends
		// nothing.
		if (UIToggle.current.value)
			CustomUtils.Execute(OnChangeColor, ColorNo);
	}

	#region FindComponent overrides

	public override void Find ()
	{
		IconColor	= this.FindByName<UISprite>("Color");
		toggle		= GetComponent<UIToggleHelper>();
	}

	#endregion

}
}
