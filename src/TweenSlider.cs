/*
 * Tweens a UISlider's value, blending linearly from "from" to "to" by the tweener's factor. The
 * slider is looked up on first use and then cached. Begin starts from the slider's current value.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Slider")]
[RequireComponent(typeof(UIWidget))]
public class TweenSlider : UITweener
{
    private UISlider mSlider;
    public float from = 100f;
    public float to = 100f;

    public UISlider cachedSlider
    {
        get
        {
            if (mSlider == null)
            {
                mSlider = GetComponent<UISlider>();
            }
            return mSlider;
        }
    }

    public float value
    {
        get
        {
            return cachedSlider.value;
        }
        set
        {
            cachedSlider.value = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }

    static public TweenSlider Begin(UISlider slider, float duration, float value)
    {
        TweenSlider comp = UITweener.Begin<TweenSlider>(slider.gameObject, duration);
        comp.from = slider.value;
        comp.to = value;
        // With no positive duration, the end value is applied at once and the tween is disabled,
        // so the slider jumps straight to the target.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
