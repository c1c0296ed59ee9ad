/*
 * Shows the equipped pet's icon, name, level and an experience bar animated from the values given
 * to SetData up to the item's current values. With no pet equipped it shows a placeholder
 * background and a two-line localized message instead.
 */
using UnityEngine;
using Script.UI.Common;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.StageResult
{
	public class UIPetInfo : FindComponent
	{
		[SerializeField]
		UIItem petIcon;
		[SerializeField]
		ExpAnimation petExp;
		[SerializeField]
		UILabel labelPetName;
		[SerializeField]
		UILabel labelPetLevel;
		[SerializeField]
		UILabel labelPetDescription;
		[SerializeField]
		GameObject goBackGround;
		[SerializeField]
		GameObject goPetLevelUp;

		int prePetLevel;
		int prePetExp;

		public void SetData(int prePetLevel, int prePetExp)
		{
			this.prePetLevel = prePetLevel;
			this.prePetExp = prePetExp;
			petExp.OnLevelChange = level => { labelPetLevel.text = "Lv. "+level; };
		}

		public void ShowUI(bool isFail)
		{
			var itemInfo = NonCreateSingleton<InventoryManager>.Instance.GetEquipItem(ItemPos.PET);
			petIcon.SetData(itemInfo);
			// The background placeholder is shown only when there is no equipped pet.
			CustomUtils.SetActive( goBackGround, itemInfo == null);

			if (itemInfo != null)
			{
				// The pet's level is taken from base_value1 and its exp from item_exppoint.
				var curLevel = itemInfo.base_value1;
				var curExp = itemInfo.item_exppoint;
				// On failure the bar starts at the current values, so no gain is animated and the
				// level-up marker stays hidden.
				if (isFail)
				{
					prePetLevel = curLevel;
					prePetExp = curExp;
				}

				petExp.SetActive(true);
				petExp.SetExp(prePetLevel, prePetExp, curLevel, curExp);

				labelPetName.text = itemInfo.mItem.Name;
				labelPetLevel.text = "Lv. "+prePetLevel;
				labelPetDescription.text = string.Empty;

				CustomUtils.SetActive(goPetLevelUp, curLevel > prePetLevel);
			}
			else
			{
				petExp.SetActive(false);
				labelPetName.text = string.Empty;
				labelPetLevel.text = string.Empty;
				// The second line is tinted with an inline colour tag in the label text.
				labelPetDescription.text = LocalUtil.ToText( E_LocalizeKey.A171) + "\n[a4884f]" + LocalUtil.ToText( E_LocalizeKey.A634);
				CustomUtils.SetActive(goPetLevelUp, false);
			}
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UIItem>(this);
			FindComponentUtil.FindField<ExpAnimation>(this);
			FindComponentUtil.FindField<UILabel>(this);

			goBackGround = FindByName("PetIcon/Background/BackgroundIcon");
			goPetLevelUp = FindByName("PetIcon/PetLevelUp");
		}
	}
}
