using UnityEngine;

namespace Script.UI.Common
{
    /// <summary>
    /// Selector of the material item (stone, soul, pet to evolve with); PlayAni plays its use
    /// animation.
    /// </summary>
    public class UISubSelector : UIItemSelector
    {
        [SerializeField]
        private Animation useAnimation;

        public void PlayAni()
        {
            if (useAnimation != null)
                useAnimation.Play();
        }
    }
}
