using System;
using UnityEngine;

/// <summary>
/// Easing curves by iTween's ease type names: EaseFunc gives a function from start to end over a
/// value of 0..1 that follows the named curve (linear for a name it does not know).
/// </summary>
public class EaseUtil
{
    public delegate float EasingFunction(float start, float end, float value);

    public EasingFunction EaseFunc(iTween.EaseType easeType)
    {
        Func<float, float> curve = Curve(easeType.ToString());
        return (start, end, value) => start + (end - start) * curve(value);
    }

    /// <summary>
    /// The curve of a named ease, as a map of 0..1 progress to 0..1 (overshooting for back,
    /// elastic, spring and punch).
    /// </summary>
    private static Func<float, float> Curve(string name)
    {
        switch (name)
        {
            case "easeInQuad": return t => t * t;
            case "easeOutQuad": return t => Out(t, x => x * x);
            case "easeInOutQuad": return t => InOut(t, x => x * x);
            case "easeInCubic": return t => t * t * t;
            case "easeOutCubic": return t => Out(t, x => x * x * x);
            case "easeInOutCubic": return t => InOut(t, x => x * x * x);
            case "easeInQuart": return t => t * t * t * t;
            case "easeOutQuart": return t => Out(t, x => x * x * x * x);
            case "easeInOutQuart": return t => InOut(t, x => x * x * x * x);
            case "easeInQuint": return t => t * t * t * t * t;
            case "easeOutQuint": return t => Out(t, x => x * x * x * x * x);
            case "easeInOutQuint": return t => InOut(t, x => x * x * x * x * x);
            case "easeInSine": return SineIn;
            case "easeOutSine": return t => Out(t, SineIn);
            case "easeInOutSine": return t => InOut(t, SineIn);
            case "easeInExpo": return ExpoIn;
            case "easeOutExpo": return t => Out(t, ExpoIn);
            case "easeInOutExpo": return t => InOut(t, ExpoIn);
            case "easeInCirc": return CircIn;
            case "easeOutCirc": return t => Out(t, CircIn);
            case "easeInOutCirc": return t => InOut(t, CircIn);
            case "easeInBounce": return t => 1f - BounceOut(1f - t);
            case "easeOutBounce": return BounceOut;
            case "easeInOutBounce": return t => t < 0.5f ? (1f - BounceOut(1f - 2f * t)) * 0.5f : BounceOut(2f * t - 1f) * 0.5f + 0.5f;
            case "easeInBack": return BackIn;
            case "easeOutBack": return t => Out(t, BackIn);
            case "easeInOutBack": return t => InOut(t, BackIn);
            case "easeInElastic": return ElasticIn;
            case "easeOutElastic": return t => Out(t, ElasticIn);
            case "easeInOutElastic": return t => InOut(t, ElasticIn);
            case "spring": return Spring;
            case "punch": return Punch;
            default: return t => t;
        }
    }

    /// <summary>The mirror of an in-curve: fast first, slow at the end.</summary>
    private static float Out(float t, Func<float, float> curveIn)
    {
        return 1f - curveIn(1f - t);
    }

    /// <summary>The in-curve over the first half and its mirror over the second.</summary>
    private static float InOut(float t, Func<float, float> curveIn)
    {
        return t < 0.5f ? curveIn(2f * t) * 0.5f : 1f - curveIn(2f - 2f * t) * 0.5f;
    }

    private static float SineIn(float t)
    {
        return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
    }

    private static float ExpoIn(float t)
    {
        return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
    }

    private static float CircIn(float t)
    {
        return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
    }

    /// <summary>Pulls back a little before moving on.</summary>
    private static float BackIn(float t)
    {
        const float overshoot = 1.70158f;
        return t * t * ((overshoot + 1f) * t - overshoot);
    }

    /// <summary>Four bounces of shrinking height, landing at 1.</summary>
    private static float BounceOut(float t)
    {
        const float k = 7.5625f;
        if (t < 1f / 2.75f)
            return k * t * t;
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return k * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return k * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }

    /// <summary>A growing wobble that ends at 1.</summary>
    private static float ElasticIn(float t)
    {
        if (t <= 0f || t >= 1f)
            return Mathf.Clamp01(t);
        const float period = 0.3f;
        return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1f - period / 4f) * (2f * Mathf.PI) / period);
    }

    /// <summary>Overshoots and settles at 1 with a dying swing.</summary>
    private static float Spring(float t)
    {
        t = Mathf.Clamp01(t);
        return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
    }

    /// <summary>Jumps out and swings back to 0: the end value is the size of the kick.</summary>
    private static float Punch(float t)
    {
        if (t <= 0f || t >= 1f)
            return 0f;
        const float period = 0.3f;
        return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * (2f * Mathf.PI) / period);
    }
}
