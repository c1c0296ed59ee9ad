/*
 * Collider trigger conditions; NONE is 0 and the rest count up implicitly, ending with OnClick at
 * 8.
 */
using UnityEngine;

namespace Script.UI.Event
{
    public enum e_ColliderEvent
    {
        NONE = 0,
        OnTouched,
        OnCollision,
        OnCollisionAndAutotargeting,
        OnCollisionAndTouched,
        OnCollisionAndButtonACliked,
        OnCollisionAndTouchedAndACliked,
        OnCollisionAndAClikedOrTouched,
        OnClick,
    }
}
