/*
 * Base for buttons that tell a plain click from a held press. With IsDelay off, each NGUI click
 * goes to onClick. With IsDelay on, clicks are ignored and a hold of delayTime seconds calls
 * onDelayPress(true) once, then onDelayPress(false) on release.
 */
using UnityEngine;

namespace Script.UI.Common
{
    public abstract class UIDelayPress:MonoBehaviour
    {
        public float delayTime = 0.5f;
        public bool IsDelay = false;

        private float tempTime = 0f;

        private bool isPress = false;
        private bool isDelayPress = false;

        void OnPress(bool isPressed)
        {
            if(IsDelay == false)
                return;

            if (isPressed)
            {
                // Sets the hold deadline. A press at 10.0 with a 0.5 delay fires on the first
                // Update at or after 10.5.
                tempTime = Time.time + delayTime;
            }
            else if (isDelayPress == true)
            {
                onDelayPress(false);
            }

            // Cleared on every press and release, so each hold can fire once.
            isDelayPress = false;
            isPress = isPressed;
        }

        void Update()
        {
            if (isPress == false)
                return;

            if (tempTime > Time.time)
                return;

            // Prevents onDelayPress(true) from repeating every frame while the press is held.
            if (isDelayPress == true)
                return;

            isDelayPress = true;
            onDelayPress(true);
        }

        void OnClick()
        {
            if (IsDelay == true)
                return;

            if (isDelayPress == true)
                return;

            onClick();
        }


        protected abstract void onDelayPress(bool isPress);

        protected abstract void onClick();




    }
}
