/*
 * Lays out the tutorial's arrow-plus-dialog popup around a target UI widget. SetArrowDialog fills
 * in the step and text labels, then anchors widgetBlank to the target and measures its size. That
 * size drives the depth mask and widgetMiddle. The arrow and dialog are then placed on the side
 * chosen by the arrow type. Clicks on the window raise onClicked, and the skip button raises
 * onSkipTutorial, so the owner decides what each click does.
 */
using UnityEngine;
using System;
using Script.Data.Enum;
using Script.UI.Common;

namespace Script.UI.Tutorial
{
	public class ArrowDialogWindow : Script.UI.Base.WindowObject
	{
		/// <summary>
		/// Distance the arrow is pushed out from its centered spot along its axis: x −70 for Left,
		/// x +70 for Right, y −70 for Bottom, y +70 for Top.
		/// </summary>
		readonly float INTERVAL_OF_ARROW = 70f;
		/// <summary>
		/// Insets for the dialog position, one per arrow type: x for Left, y for Right, z for
		/// Bottom, w for Top. Each is combined with half the dialog's size in SetArrowDialog.
		/// </summary>
		readonly Vector4 INTERVAL_OF_DIALOG = new Vector4(5, 7, 5, 16);
		
		/// <summary>
		/// Follows the target widget's rectangle through its anchors; its measured size sets the
		/// depth mask scale and widgetMiddle's size.
		/// </summary>
		UIWidget widgetBlank;
		UIWidget widgetMiddle;
		
		UISprite arrow;
		
		Transform tf_Dialog;
		UISprite background;
		UILabel labelStep;
		UILabel labelDescription;
		
		GameObject goSkip;
		UILabel labelSkip;
		UIButtonHelper btnSkip;
			
		Transform tf_DepthMask;
		
		public System.Action onClicked { get; set; }
		public System.Action onSkipTutorial { get; set; }
		
		protected override void init ()
		{
			widgetBlank = GetUIContainer.Get<UIWidget>("widgetBlank");
			widgetMiddle = GetUIContainer.Get<UIWidget>("widgetMiddle");
			
			arrow = GetUIContainer.Get<UISprite>("arrow");
			
			tf_Dialog = GetUIContainer.Get<Transform>("dialog");
			background = GetUIContainer.Get<UISprite>("background");
			labelStep = GetUIContainer.Get<UILabel>("labelStep");
			labelDescription = GetUIContainer.Get<UILabel>("labelDescription");
			
			goSkip = GetUIContainer.Get<Transform>("skip").gameObject;
			labelSkip = GetUIContainer.Get<UILabel>("labelSkip");
			btnSkip = GetUIContainer.Get<UIButtonHelper>("btnSkip");	
			
			tf_DepthMask = GetUIContainer.Get<Transform>("depthMask");
			
			// The skip button raises onSkipTutorial, while a click on the window itself goes
			// through OnClick and raises onClicked.
			EventDelegate.Add( btnSkip.onClick, onClickedBtnSkip2);		
		}

		protected override void destroy ()
		{
		}

		protected override void overrideShowWindow (bool show)
		{
		}
		
		protected override void onLocalize ()
		{
			labelSkip.text = LocalUtil.ToText(E_LocalizeKey.A1028);
		}
		
		/// <summary>
		/// Named to receive the OnClick message that NGUI sends when this object's collider is
		/// clicked.
		/// </summary>
		void OnClick() {
			CustomUtils.Execute(onClicked);
		}
		
		void onClickedBtnSkip2() {
			CustomUtils.Execute(onSkipTutorial);
		}
		
		public void SetActiveBtnSkip(bool isShowBtnSkip) {
			CustomUtils.SetActive(goSkip, isShowBtnSkip);
		}
		
		/// <summary>
		/// Steps run in this order: labels, anchoring of widgetBlank, size measurement, depth mask,
		/// widgetMiddle, then the dialog and arrow for arrowType. A null widget collapses the blank
		/// to a point and adds no UITutorialPanel.
		/// </summary>
		public void SetArrowDialog(UIWidget widget, E_TutorialArrowType arrowType, int width, int step, string desc, bool isDepthMask, bool isCenter) {
			
			labelStep.text = step.ToString();
			labelDescription.text = desc;
			
			if (labelDescription.height < 70) {
				// Localize시 Label이 2줄 차지해도 1줄일경우에 상하여백이 똑같이 적용됨
				// 그래서 아스키코드 개행을 넣어줌
				labelDescription.text = desc + "\n";
			}
			
			// With no target, all four sides are set to relative 0.5 with no offset, so the blank
			// shrinks to zero size at the middle of its current anchor target.
			if (widget == null) {
				widgetBlank.leftAnchor.Set(0.5f, 0);
				widgetBlank.rightAnchor.Set(0.5f, 0);
				widgetBlank.bottomAnchor.Set(0.5f, 0);
				widgetBlank.topAnchor.Set(0.5f, 0);
			}
			else {
				// The flags record whether the target is mirrored, so the blank's anchor sides can
				// be swapped to still cover the target's area.
				bool isFlipX = false;
				bool isFlipY = false;
				
				Transform tf_Widget = widget.cachedTransform;
				if (tf_Widget != null)
				{
					// HUDMenu의 하단 버튼들은 Widget label Scale이 1 or -1로 블록폰트 적용
					if (tf_Widget.localScale.x == -1) {
						isFlipX = !isFlipX;
					}
					if (tf_Widget.localScale.y == -1) {
						isFlipY = !isFlipY;
					}
					
					// A z rotation of 180 mirrors both axes, so it toggles both flags; for
					// example, scale x −1 with z 180 leaves isFlipX false and isFlipY true. The
					// int cast truncates, so 180.7 also counts but 179.9 does not.
					if ((int)CustomUtils.Abs(tf_Widget.localEulerAngles.z) == 180) {
						isFlipX = !isFlipX;
						isFlipY = !isFlipY;
					}
				}
				
				// On a mirrored axis, the left/right or bottom/top sides take the opposite
				// relative edge (1 instead of 0), so the blank keeps a positive size over the
				// target.
				if (isFlipY || isFlipX) {
					widgetBlank.SetAnchor(tf_Widget);
					widgetBlank.leftAnchor.Set((isFlipX == false) ? 0 : 1, 0);
					widgetBlank.rightAnchor.Set((isFlipX == false) ? 1 : 0, 0);
					widgetBlank.bottomAnchor.Set((isFlipY == false) ? 0 : 1, 0);
					widgetBlank.topAnchor.Set((isFlipY == false) ? 1 : 0, 0);
				}
				else {
					// If neither axis is mirrored, the blank stretches to the widget with zero
					// offset on every side.
					widgetBlank.SetAnchor(widget.cachedGameObject, 0, 0, 0, 0);
				}
			}
			
			Vector3 targetWindowSize = Vector3.zero;
			// When drawRegion is not the full (0,0,1,1), the size comes from drawingDimensions and
			// z stays 0; otherwise it is the top-right corner minus the bottom-left corner.
			if (widgetBlank.drawRegion.x != 0f || widgetBlank.drawRegion.y != 0f ||
				widgetBlank.drawRegion.z != 1f || widgetBlank.drawRegion.w != 1f)
			{
				Vector4 drawingDimensions = widgetBlank.drawingDimensions;
				targetWindowSize = new Vector3(
					drawingDimensions.z - drawingDimensions.x,
					drawingDimensions.w - drawingDimensions.y);
			}
			else
			{
				Vector3[] corners = widgetBlank.localCorners;
				targetWindowSize = corners[2] - corners[0];
			}
			
			if (isDepthMask) {
				// 캐릭터 그림자 아래쪽이 표시되도록 못박아버림
				tf_DepthMask.localScale = targetWindowSize;
			}
			else {
				// A zero scale hides the mask; the target widget instead gets a UITutorialPanel.
				tf_DepthMask.localScale = Vector3.zero;
				
				// Application.isPlaying keeps edit-mode calls from adding components; each
				// play-mode call adds one more UITutorialPanel to the widget.
				if (Application.isPlaying && widget != null) {
					UITutorialPanel panel = widget.cachedGameObject.AddComponent<UITutorialPanel>();
					panel.Init();
				}
			}
			
			// Resetting the pivot to Center at the origin before sizing makes the box centered on
			// the target; a later pivot change moves its origin to the chosen edge.
			widgetMiddle.pivot = UIWidget.Pivot.Center;
			widgetMiddle.cachedTransform.localPosition = Vector3.zero;			
			widgetMiddle.width = (int)targetWindowSize.x;
			widgetMiddle.height = (int)targetWindowSize.y;	
			
			if (isCenter == false) {
				// With isCenter true, the pivot stays Center, so the arrow and dialog are placed
				// from the middle of the target instead of its edge.
				widgetMiddle.pivot = getPivot(arrowType);
			}
			
			// background Height를 구하기 위해
			background.width = width;
			background.Update();
			
			// NPC인 경우와 구분
			float heightDialog = background.height;	
			
			// arrow pivot을 먼저 지정하여 Edit사이즈 구할 수 있음
			arrow.pivot = UIWidget.Pivot.Center;
			arrow.cachedTransform.localPosition = Vector3.zero;
			
			switch (arrowType) 
			{
				case E_TutorialArrowType.Left:
					{
						arrow.cachedTransform.localEulerAngles = Vector3.zero;
						
						tf_Dialog.localEulerAngles = Vector3.zero;
						// The dialog is half its width away from the arrow, less the inset; with
						// width 300, Left gives x = −150 + 5 = −145.
						tf_Dialog.localPosition = new Vector3(-width * 0.5f + INTERVAL_OF_DIALOG.x, 0);
						arrow.flip = UIBasicSprite.Flip.Nothing;
					
						// 화살표 보고 시작하도록
						arrow.pivot = UIWidget.Pivot.Left;
						arrow.cachedTransform.localPosition = new Vector3(arrow.cachedTransform.localPosition.x - INTERVAL_OF_ARROW, 0);
					}
					break;
				case E_TutorialArrowType.Right:
					{
						arrow.cachedTransform.localEulerAngles = Vector3.zero;
						
						tf_Dialog.localEulerAngles = Vector3.zero;
						// With width 300, Right gives x = 150 − 7 = 143, and the arrow sprite is
						// mirrored horizontally.
						tf_Dialog.localPosition = new Vector3(width * 0.5f - INTERVAL_OF_DIALOG.y, 0);						
						arrow.flip = UIBasicSprite.Flip.Horizontally;
						
						// 화살표 보고 시작하도록
						arrow.pivot = UIWidget.Pivot.Right;
						arrow.cachedTransform.localPosition = new Vector3(arrow.cachedTransform.localPosition.x + INTERVAL_OF_ARROW, 0);
					}
					break;
				case E_TutorialArrowType.Bottom:
					{
						// Bottom and Top rotate the arrow by ±90 and the dialog by the opposite
						// angle, and they use heightDialog instead of width; Bottom with
						// heightDialog 100 gives x = −50 + 5 = −45.
						arrow.cachedTransform.localEulerAngles = new Vector3(0, 0, 90);
						
						tf_Dialog.localEulerAngles = new Vector3(0, 0, -90);
						tf_Dialog.localPosition = new Vector3(-heightDialog * 0.5f + INTERVAL_OF_DIALOG.z, 0);						
						arrow.flip = UIBasicSprite.Flip.Nothing;
						
						// 화살표 보고 시작하도록
						arrow.pivot = UIWidget.Pivot.Left;
						arrow.cachedTransform.localPosition = new Vector3(0, arrow.cachedTransform.localPosition.y - INTERVAL_OF_ARROW);
					}
					break;
				case E_TutorialArrowType.Top:
					{
						arrow.cachedTransform.localEulerAngles = new Vector3(0, 0, -90);
						
						tf_Dialog.localEulerAngles = new Vector3(0, 0, 90);
						// With heightDialog 100, Top gives x = −50 + 16 = −34.
						tf_Dialog.localPosition = new Vector3(-heightDialog * 0.5f + INTERVAL_OF_DIALOG.w, 0);						
						arrow.flip = UIBasicSprite.Flip.Nothing;
						
						// 화살표 보고 시작하도록
						arrow.pivot = UIWidget.Pivot.Left;
						arrow.cachedTransform.localPosition = new Vector3(0, arrow.cachedTransform.localPosition.y + INTERVAL_OF_ARROW);
					}
					break;
			}
		}
		
		UIWidget.Pivot getPivot(E_TutorialArrowType arrowType) {
			switch (arrowType) 
			{
				case E_TutorialArrowType.Left:
					return UIWidget.Pivot.Left;
				case E_TutorialArrowType.Right:
					return UIWidget.Pivot.Right;
				case E_TutorialArrowType.Bottom:
					return UIWidget.Pivot.Bottom;
				case E_TutorialArrowType.Top:
					return UIWidget.Pivot.Top;				
			}
			// Any arrow type not listed above falls back to Center.
			return UIWidget.Pivot.Center;
		}
	}
}
