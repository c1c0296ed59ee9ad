/*
 * Serializable holder mapping each job to its list of saved combos.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Script.GameSystem.Job;

[Serializable]
public class ChainComboManagerSaveData {
	public Dictionary<BaseJob.E_Job, List<ComboContent>> ComboDic;


	/// <summary>
	/// Leaves ComboDic null until a caller assigns it.
	/// </summary>
	public ChainComboManagerSaveData() {
	}
}
