/*
 * Declares a loading callback that reports progress through a ref float.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Script.Data.Manager.Base
{
    public delegate void LoadingDelegate(ref float progress);
}
