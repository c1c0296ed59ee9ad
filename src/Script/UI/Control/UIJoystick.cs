using UnityEngine;

namespace Script.UI.Control
{
    /// <summary>
    /// On-screen stick: dragging moves the thumb up to radius away from the middle, and position is
    /// the thumb's offset scaled to -1..1 on each axis (zero while released). In the tutorial a hint
    /// over the stick shows where to drag.
    /// </summary>
    public class UIJoystick : MonoBehaviour
    {
        [SerializeField]
        private Transform thumb;
        [SerializeField]
        private float radius = 100f;
        [SerializeField]
        private GameObject goTutorial;

        private Vector2 offset;

        public Vector2 position
        {
            get { return radius > 0f ? offset / radius : Vector2.zero; }
            set
            {
                offset = clamp(value * radius);
                updateThumb();
            }
        }

        public void SetTutorial(bool isTutorial)
        {
            if (goTutorial != null)
                goTutorial.SetActive(isTutorial);
        }

        private void OnPress(bool isPressed)
        {
            if (isPressed == false)
                position = Vector2.zero;
        }

        private void OnDrag(Vector2 delta)
        {
            offset = clamp(offset + delta);
            updateThumb();
        }

        private Vector2 clamp(Vector2 v)
        {
            float length = v.magnitude;
            return length > radius && length > 0f ? v * (radius / length) : v;
        }

        private void updateThumb()
        {
            if (thumb != null)
                thumb.localPosition = new Vector3(offset.x, offset.y, 0f);
        }
    }
}
