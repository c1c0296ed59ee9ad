using System.Collections.Generic;
using Script.GameSystem.Job;
using UnityEngine;

namespace Script.GameSystem.Manager
{
	public partial class ChainComboManager
	{
		/// <summary>
		/// Builds each job's combo list and its longest combo from JobComboList, then gives the
		/// keys that combos of a job share their own copies.
		/// </summary>
		void Parse()
		{
			if (JobComboList == null)
				return;
			foreach (JobComboContent jobCombo in JobComboList)
			{
				var list = new List<ComboContent>();
				int maxComboIndex = 0;
				if (jobCombo.ComboList != null)
				{
					foreach (ComboContent combo in jobCombo.ComboList)
					{
						list.Add(new ComboContent(combo));
						if (combo.keyList != null)
							maxComboIndex = Mathf.Max(maxComboIndex, combo.keyList.Count);
					}
				}
				comboListDic[jobCombo.Job] = list;
				maxComboIndexDic[jobCombo.Job] = maxComboIndex;
				SetComboOverlap(list);
			}
		}
	}
}
