/*
 * Shows a tab bar and summary labels for rank, best score and best wave. init builds a TabHelper
 * from the "basicTab" object and fills the labels with zeros. OnChangeTab writes into that helper,
 * so it can only be assigned after init. Callers refresh the labels through SetData.
 */
using Script.Data.Enum;
using Script.UI.Common;
using Script.UI.InfinityForest.Data;
using System;

namespace Script.UI.InfinityForest
{
	public class InfinityForestTabWindow : Base.WindowObject
	{
		private TabHelper<E_Tab> tabHelper;

		private UILabel labelRank;
		private UILabel labelPoint;
		private UILabel labelWaveCount;
		private UILabel labelWave;

		public InfinityForestTabWindow()
		{
		}

		/// <summary>
		/// Setter only: it replaces the helper's handler, so only the last assigned action receives
		/// tab changes.
		/// </summary>
		public Action<E_Tab> OnChangeTab
		{
			set => tabHelper.onChangedTab = value;
		}

		protected override void init()
		{
			tabHelper = new TabHelper<E_Tab>(GetUIContainer.Get<UnityEngine.Transform>("basicTab").gameObject);
			tabHelper.FindChildsInToggleHelper();

			labelRank = GetUIContainer.Get<UILabel>("labelRank");
			labelPoint = GetUIContainer.Get<UILabel>("labelPoint");
			labelWaveCount = GetUIContainer.Get<UILabel>("labelWaveCount");
			labelWave = GetUIContainer.Get<UILabel>("labelWave");

			// Rank 0 takes the unranked branch, so the window opens with the unranked text, score
			// 0 and wave "0".
			SetData(0, 0, 0);
		}


		protected override void destroy()
		{
		}


		protected override void overrideShowWindow(bool show)
		{
		}


		protected override void onLocalize()
		{
			labelWave.text = "Wave";
			tabHelper.GetToggle(E_Tab.Info).DefaultText = LocalUtil.ToText(E_LocalizeKey.A1182);
			tabHelper.GetToggle(E_Tab.Rank).DefaultText = LocalUtil.ToText(E_LocalizeKey.A1169);
			tabHelper.GetToggle(E_Tab.Reward).DefaultText = LocalUtil.ToText(E_LocalizeKey.A615);
		}

		public void SetData(int rank, int maxScore, short maxWave)
		{
			// Zero means no rank. For example, rank 5 produces the rank title, then " : ", then
			// the formatted rank wrapped in the [fece0d]...[-] colour tags.
			if (rank == 0)
			{
				labelRank.text = LocalUtil.ToText(E_LocalizeKey.A1168);
			}
			else
			{
				labelRank.text = LocalUtil.ToText(E_LocalizeKey.A1169) + " : [fece0d]" + LocalUtil.ToText(E_LocalizeKey.A1010, rank) + "[-]";
			}

			labelPoint.text = LocalUtil.ToText(E_LocalizeKey.A1153, maxScore);
			// The wave is printed as a plain number, without localisation.
			labelWaveCount.text = maxWave.ToString();
		}
	}
}
