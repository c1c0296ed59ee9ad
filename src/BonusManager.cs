using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bonus objects of a bonus stage. Each bonus box registers itself until it is opened, and the
/// portal waits for the list to empty. Hitting a statue wakes the scene's monsters: the other
/// statues are walled off until those monsters are dead, and then a bonus box appears.
/// </summary>
public class BonusManager : NonCreateSingleton<BonusManager>
{
	private List<GameObject> bonusObjectList = new List<GameObject>();

	/// <summary>
	/// Bonus boxes not yet opened.
	/// </summary>
	public List<GameObject> BonusObjectList
	{
		get
		{
			// Boxes destroyed without being opened are dropped, so they never hold the portal.
			bonusObjectList.RemoveAll(go => go == null);
			return bonusObjectList;
		}
	}

	public void AddBonus(GameObject bonus)
	{
		if (bonus != null && !bonusObjectList.Contains(bonus))
			bonusObjectList.Add(bonus);
	}

	public void RemoveBonus(GameObject bonus)
	{
		bonusObjectList.Remove(bonus);
	}

	/// <summary>
	/// A statue was struck: the spawner sends its next group of monsters and the statues left
	/// standing are disabled until all enemies are dead.
	/// </summary>
	public void onHitTarget(GameObject statue)
	{
		if (EnemySpawner.Instance == null)
			return;

		foreach (BonusStatue other in FindObjectsOfType<BonusStatue>())
		{
			if (other.gameObject != statue && !other.IsDie)
				other.Disable();
		}

		EnemySpawner.Instance.SpawnMonster();

		StopCoroutine("waitMonsters");
		StartCoroutine("waitMonsters");
	}

	private IEnumerator waitMonsters()
	{
		// The spawned group is registered this frame; the check starts on the next.
		yield return null;

		while (EnemyManager.Instance != null && !EnemyManager.Instance.IsAllEnemyDie)
			yield return null;

		if (EnemySpawner.Instance != null)
			EnemySpawner.Instance.SpawnBonusBox();

		foreach (BonusStatue statue in FindObjectsOfType<BonusStatue>())
		{
			if (!statue.IsDie)
				statue.Enable();
		}
	}
}
