using UnityEngine;

namespace Script.UI.Event
{
    /// <summary>
    /// An object in the world that opens something (a shop, a screen) when the player reaches or
    /// touches it; collEvent says which. The opening itself is onTouched, set by the subclass;
    /// eventStart is set while what it opened is still up.
    /// </summary>
    public abstract class UIShowEventBase : MonoBehaviour
    {
        public e_ColliderEvent collEvent = e_ColliderEvent.OnTouched;

        public TouchEventManager.OnTouched onTouched;

        protected bool eventStart;

        private bool isPlayerInside;

        public bool GetEventStart
        {
            get { return eventStart; }
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// A touch on this object's collider on the world camera counts for the touch modes.
        /// </summary>
        protected virtual void Update()
        {
            if (isTouchMode() == false)
                return;

            TouchEventManager.TouchObjectEvent("Main Camera", GetComponentInChildren<Collider>(), onTouchedObject, 1 << gameObject.layer, (LayerMask)LayerMask.NameToLayer("NonPicking"));
        }

        /// <summary>
        /// NGUI's click on this object counts as a touch.
        /// </summary>
        private void OnClick()
        {
            if (collEvent == e_ColliderEvent.OnClick)
                fire();
            else if (isTouchMode())
                onTouchedObject();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player") == false)
                return;

            isPlayerInside = true;
            if (collEvent == e_ColliderEvent.OnCollision || collEvent == e_ColliderEvent.OnCollisionAndAutotargeting)
                fire();
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Player"))
                isPlayerInside = false;
        }

        private bool isTouchMode()
        {
            switch (collEvent)
            {
                case e_ColliderEvent.OnTouched:
                case e_ColliderEvent.OnCollisionAndTouched:
                case e_ColliderEvent.OnCollisionAndButtonACliked:
                case e_ColliderEvent.OnCollisionAndTouchedAndACliked:
                case e_ColliderEvent.OnCollisionAndAClikedOrTouched:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A plain touch mode fires at once; the collision ones only while the player stands at the
        /// object.
        /// </summary>
        private void onTouchedObject()
        {
            if (collEvent == e_ColliderEvent.OnTouched || isPlayerInside)
                fire();
        }

        private void fire()
        {
            if (onTouched != null)
                onTouched();
        }
    }
}
