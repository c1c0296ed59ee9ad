/*
 * Plays the live material box's half of the transition. Out grows and fades it at the end
 * position; in slides it from the start position at full scale and target alpha.
 */
using UnityEngine;

public class MaterialBoxAni : MonoBehaviour
{
    [SerializeField]
    UIWidget myWidget;
    public TweenPosition tweenPosition;
    public TweenScale tweenScale;
    public TweenAlpha tweenAlpha;

    public void PlayOutAni()
    {
        transform.localPosition = tweenPosition.to;
        transform.localScale = tweenScale.from;
        myWidget.alpha = tweenAlpha.from;

        TweenScale.Begin(gameObject, tweenScale.duration, tweenScale.to);
        TweenAlpha.Begin(gameObject, 0.4f, tweenAlpha.to);
    }

    public void PlayInAni()
    {
        transform.localPosition = tweenPosition.from;
        transform.localScale = tweenScale.to;
        myWidget.alpha = tweenAlpha.to;

        TweenPosition.Begin(gameObject, tweenPosition.duration, tweenPosition.to);
        // A zero duration applies the target alpha at once.
        TweenAlpha.Begin(gameObject, 0.0f, tweenAlpha.to);
    }
}
