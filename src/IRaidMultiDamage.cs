/*
 * Delivers a damage list from one attacker; optional power defaults to 1, burn and total time to
 * 0.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IRaidMultiDamage
{
	void MultiDamage(Transform attackerTF, int actCID, List<int> damageList, float damageDelay, bool isCritical, bool isDead, bool isDeaded, float power = 1f, int burnDamage = 0, float totalTime = 0f);
}
