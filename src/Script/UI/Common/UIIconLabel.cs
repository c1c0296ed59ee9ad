using UnityEngine;

namespace Script.UI.Common
{
    /// <summary>
    /// A label with an icon beside it, such as a price with its coin: the label is on this object
    /// and the icon is a sprite below it.
    /// </summary>
    public class UIIconLabel : FindComponent
    {
        [SerializeField]
        private UILabel label;
        [SerializeField]
        private UISprite icon;

        public string LabelText
        {
            get { return label != null ? label.text : string.Empty; }
            set { if (label != null) label.text = value; }
        }

        public string IconSpriteName
        {
            set { if (icon != null) icon.spriteName = value; }
        }

        private void Awake()
        {
            // An icon label added at run time has no bound fields yet.
            if (label == null)
                Find();
        }

        public void IconSetActive(bool isActive)
        {
            if (icon != null)
                icon.gameObject.SetActive(isActive);
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Sizes the icon to its sprite.
        /// </summary>
        public void MakePixelPerfect()
        {
            if (icon != null)
                icon.MakePixelPerfect();
        }

        public override void Find()
        {
            label = GetComponent<UILabel>();
            icon = GetComponentInChildren<UISprite>(true);
        }
    }
}
