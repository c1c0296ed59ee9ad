/*
 * Contract with one Setup call that takes any UnityEngine.Object.
 */
using System;
using UnityEngine;

public interface IObjectSetup
{
	void Setup(UnityEngine.Object obj);
}
