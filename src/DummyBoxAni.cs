/*
 * Shows a snapshot texture cut to this box's area and animates it during material window
 * transitions. InitRect runs once the texture is assigned; each Play method then snaps the object
 * to the tweens' start values and launches tweens.
 */
using UnityEngine;

public class DummyBoxAni : MonoBehaviour
{
    [SerializeField]
    UIWidget myWidget;
    [SerializeField]
    UIPanel myPanel;
    [SerializeField]
    UIPanel basePanel;
    [SerializeField]
    UIPanel materialPanel;

    public TweenPosition tweenPosition;
    public TweenScale tweenScale;
    public TweenAlpha tweenAlpha;

    public UITexture texture;

    /// <summary>
    /// Maps this widget's rectangle into the UV space of basePanel's first child widget, offset by
    /// that widget's own first child. Example: base width 1000, child x 0, this x 100, width 200
    /// gives u = (500+0+100-100)/1000 = 0.5 and w = 0.2. The halved widths use integer division.
    /// </summary>
    public void InitRect()
    {
        float u, v, w, h;
        UIWidget baseWidget = basePanel.transform.GetChild(0).GetComponent<UIWidget>();
        Transform basePos = baseWidget.transform.GetChild(0);
        u = (baseWidget.width  / 2 + basePos.localPosition.x + myWidget.transform.localPosition.x - myWidget.width  / 2) / baseWidget.width;
        v = (baseWidget.height / 2 + basePos.localPosition.y + myWidget.transform.localPosition.y - myWidget.height / 2) / baseWidget.height;
        w = (float)myWidget.width / (float)baseWidget.width;
        h = (float)myWidget.height / (float)baseWidget.height;
        texture.uvRect = new Rect(u, v, w, h);
    }

    public void PlayOutAni()
    {
        // One depth above the material panel, so the sliding snapshot covers the live box.
        myPanel.depth = materialPanel.depth + 1;

        // Resetting to the from values first makes each Begin start from them rather than from
        // wherever the last tween stopped.
        transform.localPosition = tweenPosition.from;
        transform.localScale = tweenScale.from;
        myWidget.alpha = tweenAlpha.from;

        TweenPosition.Begin(gameObject, tweenPosition.duration, tweenPosition.to);
    }

    public void PlayInAni()
    {
        myPanel.depth = basePanel.depth;

        transform.localPosition = tweenPosition.from;
        transform.localScale = tweenScale.from;
        myWidget.alpha = tweenAlpha.from;

        TweenScale.Begin(gameObject, tweenScale.duration, tweenScale.to);
        TweenAlpha.Begin(gameObject, tweenAlpha.duration, tweenAlpha.to);
    }
}
