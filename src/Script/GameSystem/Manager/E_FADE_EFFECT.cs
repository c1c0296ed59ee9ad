/*
 * Fade modes, where FadeIn, FadeOut and FadeInOut implicitly take 1, 2 and 3.
 */
using UnityEngine;

namespace Script.GameSystem.Manager
{
    public enum E_FADE_EFFECT
    {
        None = 0,
        FadeIn,
        FadeOut,
        FadeInOut,
    }


}// namespace Script.GameSystem.Manager
