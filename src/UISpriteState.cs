using UnityEngine;

/// <summary>
/// Shows a sprite for the enabled state and another for the disabled state on its target (this
/// object unless another is set); a disabled state also turns off the object's collider, so it
/// takes no touches.
/// </summary>
public class UISpriteState : MonoBehaviour
{
    public GameObject tweenTarget;
    [SerializeField]
    private string enableSpriteName;
    [SerializeField]
    private string disableSpriteName;
    [SerializeField]
    private bool mIsEnabled = true;

    private UISprite mSprite;

    public bool isEnabled
    {
        get { return mIsEnabled; }
        set
        {
            mIsEnabled = value;
            applyState();
        }
    }

    protected virtual void Awake()
    {
        if (tweenTarget == null)
            tweenTarget = gameObject;
        mSprite = tweenTarget.GetComponent<UISprite>();
        if (mSprite != null && string.IsNullOrEmpty(enableSpriteName))
            enableSpriteName = mSprite.spriteName;
    }

    protected virtual void OnEnable()
    {
        applyState();
    }

    /// <summary>
    /// An object switched off mid-touch comes back showing its own state.
    /// </summary>
    protected virtual void OnDisable()
    {
        applyState();
    }

    private void applyState()
    {
        if (mSprite != null)
        {
            string spriteName = mIsEnabled ? enableSpriteName : disableSpriteName;
            if (string.IsNullOrEmpty(spriteName) == false)
                mSprite.spriteName = spriteName;
        }

        Collider col = GetComponent<Collider>();
        if (col != null)
            col.enabled = mIsEnabled;
    }
}
