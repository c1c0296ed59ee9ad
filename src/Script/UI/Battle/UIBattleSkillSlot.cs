/*
 * Displays one skill button: SetData stores its slot index and icon texture, a click sends that
 * index to the player input, and SetCooltime drives the cooldown fill.
 */
namespace Script.UI.Battle
{
	using UnityEngine;

	public class UIBattleSkillSlot : FindComponent
	{
		[SerializeField]
		private UITexture skillIcon;
		[SerializeField]
		private UISprite coolTime;

		private int index;

		/// <summary>
		/// NGUI sends OnClick to this component; nothing happens while there is no playerInput.
		/// </summary>
		private void OnClick()
		{
			if(CharacterManager.Instance.playerInput != null)
				CharacterManager.Instance.playerInput.Skill(index);
		}

		public void SetData(int index, string icon)
		{
			this.index = index;
			coolTime.fillAmount = 0;

			// An empty or null icon name clears the texture; otherwise the name is appended to the
			// skill icon folder, e.g. "abc" loads "Public/Texture/SkillIcon/abc".
			if(string.IsNullOrEmpty(icon))
			{
				UICustomUtils.SetTexture(skillIcon, null, true);
			}
			else
			{
				var path = "Public/Texture/SkillIcon/" + icon;
				UICustomUtils.SetTexture(skillIcon, path);
			}
		}

		public void SetCooltime(float coolTimeValue)
		{
			coolTime.fillAmount = coolTimeValue;
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UISprite>(this);
			// The icon is the UITexture on the slot's own GameObject; only the cooldown sprite is
			// searched for.
			this.skillIcon = this.GetComponent<UITexture>();
		}
	}
}
