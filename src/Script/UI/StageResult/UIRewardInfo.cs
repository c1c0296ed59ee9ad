/*
 * Shows the gold, exp and optional Dia earned from a stage, with bonus icon lists for gold and
 * exp. SetData stores the numbers and bonuses, and ShowUI applies the labels for success or
 * failure, then re-lays out the grid.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.Data.Enum;

namespace Script.UI.StageResult
{
	public class UIRewardInfo : FindComponent
	{
		[SerializeField]
		UILabel labelGetDia;
		[SerializeField]
		UILabel labelGetGold;
		[SerializeField]
		UILabel labelGetExp;

		[SerializeField]
		UILabel labelDia;
		[SerializeField]
		UILabel labelGold;
		[SerializeField]
		UILabel labelExp;

		[SerializeField]
		ClearBonusIconList diaBonusIcon;
		[SerializeField]
		ClearBonusIconList goldBonusIcon;
		[SerializeField]
		ClearBonusIconList expBonusIcon;

		[SerializeField]
		UIGrid grid;
		GameObject goLabelGetDia;

		/// <summary>
		/// Set by SetData and read by ShowUI, so SetData must come first for the Dia row to be
		/// right.
		/// </summary>
		bool isDia = false;

		void Awake()
		{
			goLabelGetDia = labelGetDia.gameObject;
		}

		public void SetData( int addGold, List<int> bonusGoldList, int addExp, List<int> bonusExpList, int addDia )
		{
			isDia = addDia > 0;

			labelDia.text = addDia.ToString();
			labelGold.text = addGold.ToString();
			labelExp.text = addExp.ToString();

			goldBonusIcon.InitBonus( bonusGoldList );
			expBonusIcon.InitBonus( bonusExpList );
		}

		public void ShowUI(bool isFail)
		{
			// The Dia row is shown only when addDia was above 0.
			CustomUtils.SetActive(goLabelGetDia, isDia);
			if (isDia)
			{
				labelGetDia.text = LocalUtil.ToText(E_LocalizeKey.A400);
			}
			labelGetGold.text = LocalUtil.ToText(E_LocalizeKey.A316);
			labelGetExp.text = LocalUtil.ToText(E_LocalizeKey.A317);

			// On failure gold and exp read "0" whatever SetData stored, and the bonus icons are
			// not shown.
			if (isFail)
			{
				labelGold.text = "0";
				labelExp.text = "0";
			}
			else
			{
				goldBonusIcon.ShowUI();
				expBonusIcon.ShowUI();
			}

			// Repositions after the Dia row may have been toggled, so the rows close up.
			grid.Reposition();
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UILabel>(this);
			FindComponentUtil.FindField<ClearBonusIconList>(this);

			grid = GetComponent<UIGrid>();
		}
	}
}
