/*
 * Places a tutorial highlight frame over a target widget and can block input around it. The frame
 * is the "blank" widget. Blocking uses four edge colliders and a blind object. SetArrow also sizes
 * a depth mask to the frame and shows up to three arrows laid out in a grid. SetArrow is the only
 * entry point, and init must first cache every container element it uses. The arrowCount field
 * remembers the last count applied, so the grid is only repositioned when that count changes.
 */
namespace Script.UI.Tutorial
{
	using UnityEngine;
	using Script.UI.Base;

	public class ArrowWindow : WindowObject {
		private UIWidget blank;
		private UIGrid grid;
		private GameObject goArrow02, goArrow03;
		/// <summary>
		/// Last arrow count applied. SetArrow compares against it to skip the cellWidth update and
		/// grid relayout.
		/// </summary>
		private int arrowCount;
		private System.Collections.Generic.List<BoxCollider2D> colliderList = new System.Collections.Generic.List<BoxCollider2D>();
		private GameObject goBlind;
		private Transform tf_DepthMask;

		protected override void init() {
			blank = GetUIContainer.Get<UIWidget>("blank");
			grid = GetUIContainer.Get<UIGrid> ("grid");
			goArrow02 = GetUIContainer.Get<Transform>("click2").gameObject;
			goArrow03 = GetUIContainer.Get<Transform>("click3").gameObject;

            colliderList.Add(GetUIContainer.Get<BoxCollider2D>("leftCollider"));
            colliderList.Add(GetUIContainer.Get<BoxCollider2D>("rightCollider"));
            colliderList.Add(GetUIContainer.Get<BoxCollider2D>("topCollider"));
            colliderList.Add(GetUIContainer.Get<BoxCollider2D>("bottomCollider"));
            goBlind = GetUIContainer.Get<Transform>("blind").gameObject;
        tf_DepthMask = GetUIContainer.Get<Transform>("depthMask");
		}

		protected override void destroy() {
		}

		protected override void overrideShowWindow(bool show) {
		}

		protected override void onLocalize() {
		}

		public void SetArrow (UIWidget widget, int arrowCount, float cellWidth, bool isBlock, bool isDepthMask) {
			// With no target, all four edges get relative position 0.5 and offset 0. Opposite
			// edges then coincide and the frame shrinks to zero size.
			if (widget == null) {
				blank.leftAnchor.Set (.5f,0);
				blank.rightAnchor.Set (.5f,0);
				blank.bottomAnchor.Set (.5f,0);
				blank.topAnchor.Set (.5f,0);
			} else {
				// A scale of -1 on an axis flips that axis, and a 180° z rotation flips both, so
				// the two can cancel. Example: scale.x = -1 with rotation 180 gives isInverseX
				// false and isInverseY true.
				bool isInverseX = false;
				bool isInverseY = false;
				Transform targetTransform = widget.cachedTransform;
				if (targetTransform != null) {
					if (targetTransform.localScale.x == -1) {
						isInverseX = !isInverseX;
					}
					if (targetTransform.localScale.y == -1) {
						isInverseY = !isInverseY;
					}
					// The int cast truncates, so 180.7 counts as 180 but 179.9 does not.
					if ((int)CustomUtils.Abs(targetTransform.localEulerAngles.z) == 180) {
						isInverseX = !isInverseX;
						isInverseY = !isInverseY;
					}
				}

				// For a flipped target, each edge is anchored to the opposite side of the target.
				// With isInverseX, the left edge sits at relative 1 and the right edge at 0, so
				// the frame still covers the target as it appears on screen.
				if (isInverseY || isInverseX) {
					blank.SetAnchor (targetTransform);
					blank.leftAnchor.Set (isInverseX ? 1 : 0,0);
					blank.rightAnchor.Set (isInverseX ? 0 : 1,0);
					blank.bottomAnchor.Set (isInverseY ? 1 : 0,0);
					blank.topAnchor.Set (isInverseY ? 0 : 1,0);
				} else {
					blank.SetAnchor (widget.cachedGameObject, 0,0,0,0);
				}
			}

			if (isBlock) {
				if (isDepthMask) {
					Vector4 v4_DrawRegion = blank.drawRegion;
					// A drawRegion other than (0,0,1,1) means only part of the widget is drawn.
					// The mask then uses drawingDimensions (min x, min y, max x, max y). Example:
					// (-50,-20,50,20) gives scale (100,40,0).
					if (v4_DrawRegion.x != 0 ||
					    v4_DrawRegion.y != 0 ||
					    v4_DrawRegion.z != 1 ||
					    v4_DrawRegion.w != 1)
					{
						Vector4 v4_DrawingDimensions = blank.drawingDimensions;
						tf_DepthMask.localScale = new Vector3 (
							v4_DrawingDimensions.z - v4_DrawingDimensions.x,
							v4_DrawingDimensions.w - v4_DrawingDimensions.y
						);
					} else {
						Vector3[] corners = blank.localCorners;
						// localCorners[2] minus localCorners[0] is top-right minus bottom-left,
						// which gives the width and height.
						tf_DepthMask.localScale = corners [2] - corners [0];
					}
				} else {
					// Without a depth mask, the mask is hidden by zero scale. In play mode, a
					// UITutorialPanel is added to the target's own GameObject and initialised
					// instead.
					tf_DepthMask.localScale = Vector3.zero;
					if (Application.isPlaying && widget != null) {
						UITutorialPanel panel = widget.cachedGameObject.AddComponent<UITutorialPanel>();
						panel.Init ();
					}
				}
			}

			// Colliders and the blind follow isBlock whatever the depth-mask choice.
			setColliderEnable (isBlock);

			// The first arrow is not toggled here. Example: arrowCount 2 shows click2 and hides
			// click3.
			CustomUtils.SetActive (goArrow02, (arrowCount > 1));
			CustomUtils.SetActive (goArrow03, (arrowCount > 2));

			// A new cellWidth is applied only when the arrow count also changes.
			if (this.arrowCount == arrowCount) {
				return;
			}

			this.arrowCount = arrowCount;
			grid.cellWidth = cellWidth;
			grid.Reposition ();
		}

		private void setColliderEnable (bool isEnable) {
			for (int index = 0; index < colliderList.Count; index++) {
				colliderList [index].enabled = isEnable;
			}
            CustomUtils.SetActive(goBlind, isEnable);
		}
	}
}
