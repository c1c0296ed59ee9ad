using System;
using System.Collections;
using UnityEngine;

namespace Script.UI.Common
{
    /// <summary>
    /// Selector of the item being worked on. PlayAni starts its working animation when a request is
    /// sent; the animation runs at least the select time, and onEndAnimation fires once it has and
    /// the server has answered (OnServerReceive), whichever comes last.
    /// </summary>
    public class UIMainSelector : UIItemSelector
    {
        [SerializeField]
        private Animation selectAnimation;
        [SerializeField]
        private float baseSelectTime = 0.5f;

        public Action onEndAnimation { get; set; }

        private float selectTime;
        private bool isPlaying;
        private bool isReceived;

        private void Awake()
        {
            selectTime = baseSelectTime;
        }

        /// <summary>
        /// Lengthens the next animation, e.g. by the time the materials take to slide in.
        /// </summary>
        public void AddSelectTime(float time)
        {
            selectTime = baseSelectTime + time;
        }

        public void ResetSelectTime()
        {
            selectTime = baseSelectTime;
        }

        public void PlayAni()
        {
            isReceived = false;
            isPlaying = true;
            if (selectAnimation != null)
                selectAnimation.Play();

            StopCoroutine("waitSelectTime");
            if (myGameObject.activeInHierarchy)
                StartCoroutine("waitSelectTime");
            else
                isPlaying = false;
        }

        public void OnServerReceive()
        {
            isReceived = true;
            if (isPlaying == false)
                endAnimation();
        }

        private IEnumerator waitSelectTime()
        {
            yield return new WaitForSeconds(selectTime);
            isPlaying = false;
            if (isReceived)
                endAnimation();
        }

        private void endAnimation()
        {
            isReceived = false;
            if (selectAnimation != null)
                selectAnimation.Stop();

            Action action = onEndAnimation;
            onEndAnimation = null;
            if (action != null)
                action();
        }
    }
}
