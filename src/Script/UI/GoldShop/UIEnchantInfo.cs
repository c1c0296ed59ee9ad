/*
 * Holds three UISoulEnchantor rows for the three options of the main item and serves both
 * soul-enchant and option-change modes. Awake connects each row's clicks to events that carry the
 * row number 1 to 3, and these reach the owner through onClickedBtnSoul and onClickedBtnOption.
 * SetSoulData and SetOptionData fill the rows from option_index1 to 3 and value1 to 3 and then
 * re-lay the grid. SetSoulCount and SetCapsuleData push the same soul count or gold cost to all
 * three rows.
 */
using System;
using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Job;
using Script.UI;
using Script.UI.Common;
using Script.UI.GoldShop;
using UnityEngine;

namespace Script.UI.GoldShop
{
	/// <summary>
	/// 인챈트 정보 표시기
	/// </summary>
	public class UIEnchantInfo : MonoBehaviour
	{
		// Field
		private GameObject myGameObject;
		[SerializeField]
		private UIGrid grid;
		[SerializeField]
		private UISoulEnchantor enchantInfo01;
		[SerializeField]
		private UISoulEnchantor enchantInfo02;
		[SerializeField]
		private UISoulEnchantor enchantInfo03;

		// Property

		public Action<byte, short> onClickedBtnSoul		// 소울 인챈트 버튼 클릭 이벤트
		{
			get;
			set;
		}

		/// <summary>
		/// Arguments are the row number (1 to 3) and that row's option text.
		/// </summary>
		public Action<byte, string> onClickedBtnOption	// 옵션 변경 버튼 클릭 이벤트
		{
			get;
			set;
		}

		// Function

		private void Awake()
		{
			myGameObject = gameObject;

			// Row numbers are fixed by the field: 01 is 1, 02 is 2 and 03 is 3, whatever order the
			// grid shows them in.
			enchantInfo01.onClickedSoul = (needSoul) =>
				{ onClickedSoul(1, needSoul); };

			enchantInfo02.onClickedSoul = (needSoul) =>
				{ onClickedSoul(2, needSoul); };

			enchantInfo03.onClickedSoul = (needSoul) =>
				{ onClickedSoul(3, needSoul); };

			enchantInfo01.onClickedOption = (option) =>
				{ onClickedOption(1, option); };

			enchantInfo02.onClickedOption = (option) =>
				{ onClickedOption(2, option); };

			enchantInfo03.onClickedOption = (option) =>
				{ onClickedOption(3, option); };
		}

		/// <summary>
		/// 초기화
		/// </summary>
		/// <param name="isOptionChange">옵션 변경아이템 여부</param>
		public void Reset(bool isOptionChange)
		{
			// The flag selects whether the rows reset in option-change style; the grid is re-laid
			// afterwards.
			enchantInfo01.Reset(isOptionChange);
			enchantInfo02.Reset(isOptionChange);
			enchantInfo03.Reset(isOptionChange);
			grid.Reposition();
		}

		/// <summary>
		/// 소울 인챈트 데이터 설정
		/// </summary>
		/// <param name="itemInfo">아이템 정보</param>
		public void SetSoulData(DCharItem itemInfo, bool isShowChangeValue)
		{
			// A null item resets the rows in soul style, while SetOptionData resets them in option
			// style.
			if (itemInfo == null) {
				Reset(false);
				return;
			}

			// The grade groups B, A and S each map to their own soul icon; any other group gives a
			// null sprite name.
			string spriteName = getIconName(ItemGradeUtil.GetGradeGroup(itemInfo.mItem.item_grade));
			enchantInfo01.SetData(itemInfo.option_index1, itemInfo.value1, isShowChangeValue, spriteName);
			enchantInfo02.SetData(itemInfo.option_index2, itemInfo.value2, isShowChangeValue, spriteName);
			enchantInfo03.SetData(itemInfo.option_index3, itemInfo.value3, isShowChangeValue, spriteName);
			grid.Reposition();
		}

		/// <summary>
		/// 소울 갯수 설정
		/// </summary>
		/// <param name="soulCount">소울 갯수</param>
		public void SetSoulCount(int soulCount)
		{
			// All three rows receive the same soul count, which is the size of the sub slot.
			enchantInfo01.SetSoulCount(soulCount);
			enchantInfo02.SetSoulCount(soulCount);
			enchantInfo03.SetSoulCount(soulCount);
		}

		/// <summary>
		/// 옵션 변경 데이터 설정
		/// </summary>
		/// <param name="itemInfo">아이템 정보</param>
		public void SetOptionData(DCharItem itemInfo)
		{
			if (itemInfo == null) {
				Reset(true);
				return;
			}

			// In option mode every row shows the gold coin sprite instead of a soul icon.
			string iconName = E_CoinType.Gold.GetSpriteName();
			enchantInfo01.SetData(itemInfo.option_index1, itemInfo.value1, iconName);
			enchantInfo02.SetData(itemInfo.option_index2, itemInfo.value2, iconName);
			enchantInfo03.SetData(itemInfo.option_index3, itemInfo.value3, iconName);
			grid.Reposition();
		}

		/// <summary>
		/// 캡슐 아이템 데이터 설정
		/// </summary>
		/// <param name="itemInfo">아이템 정보</param>
		public void SetCapsuleData(DCharItem itemInfo)
		{
			// The cost is 500 when a capsule is present and 0 otherwise. Gold is the player's
			// current gold, or 0 when no player data is loaded. Each row receives both values.
			int cost = itemInfo != null ? 500 : 0;
			int gold = !SaveDataManager.IsPlayerData ? 0 : SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold;
			enchantInfo01.SetNeedGold(cost, gold);
			enchantInfo02.SetNeedGold(cost, gold);
			enchantInfo03.SetNeedGold(cost, gold);
		}

		/// <summary>
		/// Returns null for grade groups outside B, A and S, and that null is passed on to every
		/// row.
		/// </summary>
		private string getIconName(E_ItemGradeGroup gradeGroup)
		{
			switch (gradeGroup) {
				case E_ItemGradeGroup.B_GROUP:
					return "Icon_Soul_002";

				case E_ItemGradeGroup.A_GROUP:
					return "Icon_Soul_003";

				case E_ItemGradeGroup.S_GROUP:
					return "Icon_Soul_004";

				default:
					return null;
			}
		}

		private void onClickedSoul(byte index, short needSoul)
		{
			CustomUtils.Execute(onClickedBtnSoul, index, needSoul);
		}

		private void onClickedOption(byte index, string option)
		{
			CustomUtils.Execute(onClickedBtnOption, index, option);
		}
	}
}
