/*
 * Runs whichever tutorial is chosen by SetTutorialType. It loads that tutorial's prefab from the
 * Resources path, hooks its four step callbacks to the show methods, and starts it. Each show
 * method makes one of the three windows visible, hides the other two, and passes on the step data.
 * Window clicks and the camera's stop event call NextStep, which advances the tutorial. Skip calls
 * EndTutorial. Every advance or skip also raises onNextStep first.
 */
using UnityEngine;
using Script.Data.Enum;
using Script.UI.Tutorial;
using Script.GameSystem.Manager;
using Script.UI.Tutorial.DetailData;
using Script.UI.TouchNotice;
using Script.UI.Battle;

// Tutorial Prefab은 Resources폴더에 위치해있어야함
// PATH를 Resources 아래 경로로 설정
namespace Script.UI.Tutorial
{
	public class TutorialUIManager : Script.UI.Base.UIManagerSingleton<TutorialUIManager>
	{
		/// <summary>
		/// Prefix joined with the prefab name in getTutorial, for example
		/// "Public/UI/Tutorial/Tutorial_Town".
		/// </summary>
		const string PATH = "Public/UI/Tutorial/";
		
		DialogWindow mDialogWindow;		
		ArrowWindow mArrowWindow;
		ArrowDialogWindow mArrowDialogWindow;
		
		/// <summary>
		/// This object's own 2D collider: it is enabled while the camera moves or after
		/// NextStepByButton, and disabled whenever a window is shown.
		/// </summary>
		Collider2D myCollider;
		
		TutorialCamera tutorialCamera;
		
		public bool IsTutorialCameraOn {
			get { return (tutorialCamera == null) ? false : tutorialCamera.IsCameraOn; }
		}

		public Transform TF_TutorialCamera
		{
			get { return (tutorialCamera == null) ? null : tutorialCamera.TF_Camera; }
		}
		
		BaseTutorial mTutorial;
		
		Transform tf_Root;
		
		/// <summary>
		/// Raised on each NextStep, on skip, and on NextStepByButton, whether or not the tutorial
		/// advances.
		/// </summary>
		public System.Action onNextStep { get; set; }
		
		bool isButtonNext;			// ArrowWindow로 검은배경, 정보창만 보여진 상태에서
									// 클릭시 다음스텝으로 넘어갈 수 있는지에 대한 여부
		
		protected override void init ()
		{
			mDialogWindow = GetWindow<DialogWindow>();
			mArrowWindow = GetWindow<ArrowWindow>();
			mArrowDialogWindow = GetWindow<ArrowDialogWindow>();
			
			tutorialCamera = GetUIContainer.Get<TutorialCamera>("tutorialCamera");
			myCollider = collider2D;
			
			// Root of this object's hierarchy; getWidget resolves WidgetPath strings from here.
			tf_Root = myTransform.root;
			
			tutorialCamera.onStoppedMove = NextStep;
			mDialogWindow.onClicked = NextStep;
			mDialogWindow.onSkipTutorial = skipTutorial;
			
			mArrowDialogWindow.onClicked = NextStep;
			mArrowDialogWindow.onSkipTutorial = skipTutorial;
		}

		protected override void destroy ()
		{
		}

		protected override void __setVisible (bool visible)
		{
		}
		
		/// <summary>
		/// Window visibility is switched before the null check, so even bad data leaves this window
		/// shown and the others hidden.
		/// </summary>
		void showDialog(Dialog dialogData) {
			myCollider.enabled = false;
			
			mDialogWindow.ShowWindow(true);
			mArrowWindow.ShowWindow(false);
			mArrowDialogWindow.ShowWindow(false);
			
			if (dialogData == null) {
				Constants.LogError("dialogData is Null");
				return;
			}
			
			E_LocalizeKey localKey = Constants.ToEnum<E_LocalizeKey>(dialogData.LocalKey);
			
			mDialogWindow.SetDialog(dialogData.NPCType, LocalUtil.ToText(localKey));
		}
		
		void showArrow(Arrow arrowData) {
			myCollider.enabled = false;
			
			mDialogWindow.ShowWindow(false);
			mArrowWindow.ShowWindow(true);
			mArrowDialogWindow.ShowWindow(false);

			if (arrowData == null) {
				Constants.LogError("arrowData is Null");
				return;
			}
			
			isButtonNext = arrowData.IsButtonNext;
			
			// A missing widget is only logged; SetArrow still receives null.
			UIWidget widget = getWidget(arrowData.WidgetPath);
			if (widget == null) {
				Constants.LogError("Widget is Null : WidgetPath = ", arrowData.WidgetPath);
			}
			
			mArrowWindow.SetArrow(widget, arrowData.ArrowCount, arrowData.CellWidth, arrowData.IsBlock, arrowData.IsDepthMask);
		}
		
		void moveCamera(MoveCamera moveCameraData) {
			myCollider.enabled = true;
			
			mDialogWindow.ShowWindow(false);
			mArrowWindow.ShowWindow(false);
			mArrowDialogWindow.ShowWindow(false);

			if (moveCameraData == null) {
				Constants.LogError("moveCameraData is Null");
				return;
			}
			tutorialCamera.SetMoveCamera(moveCameraData);			
		}
		
		void showArrowDialog(int countOfStep, ArrowDialog arrowDialogData) {
			myCollider.enabled = false;
			
			mDialogWindow.ShowWindow(false);
			mArrowWindow.ShowWindow(false);
			mArrowDialogWindow.ShowWindow(true);
			
			if (arrowDialogData == null) {
				Constants.LogError("arrowDialogData is Null");
				return;
			}
			
			UIWidget widget = getWidget(arrowDialogData.WidgetPath);
			if (widget == null) {
				Constants.LogError("Widget is Null : WidgetPath = ", arrowDialogData.WidgetPath);
			}
			
			E_LocalizeKey localKey = Constants.ToEnum<E_LocalizeKey>(arrowDialogData.LocalKey);
			
			mArrowDialogWindow.SetArrowDialog(widget, 
												arrowDialogData.ArrowType, 
												arrowDialogData.FixedWidth, 
												countOfStep, 
												LocalUtil.ToText(localKey), 
												arrowDialogData.IsDepthMask,
												arrowDialogData.IsCenter);
		}
		
		
		/// <summary>
		/// Intro and FirstDungeon also report an event to singleton managers before loading. A type
		/// with no case here leaves mTutorial as it was.
		/// </summary>
		public void SetTutorialType(Data.Enum.E_TutorialType tutorialType) {
			Data.Enum.E_TutorialType type = tutorialType;
			switch (type) {
				case E_TutorialType.Intro:
					NonCreateSingleton<ADBrixManager>.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.TutorialBegin);
					mTutorial = getTutorial<Tutorial_Intro>("Tutorial_Intro");
					break;
				case E_TutorialType.Town:
					mTutorial = getTutorial<Tutorial_Town>("Tutorial_Town");
					break;
				case E_TutorialType.FirstDungeon:
					NonCreateSingleton<ADBrixManager>.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.TutorialComplete);
					NonCreateSingleton<MATManager>.Instance.tutorialComplete();
					mTutorial = getTutorial<Tutorial_FirstDungeon>("Tutorial_FirstDungeon");
					break;
				case E_TutorialType.Upgrade:
					mTutorial = getTutorial<Tutorial_Upgrade>("Tutorial_Upgrade");
					break;
				case E_TutorialType.UpgradeByStone:
					mTutorial = getTutorial<Tutorial_UpgradeByStone>("Tutorial_UpgradeByStone");
					break;
				case E_TutorialType.Decompose:
					mTutorial = getTutorial<Tutorial_Decompose>("Tutorial_Decompose");
					break;
				case E_TutorialType.SoulEnchant:
					mTutorial = getTutorial<Tutorial_SoulEnchant>("Tutorial_SoulEnchant");
					break;
				case E_TutorialType.OptionChange:
					mTutorial = getTutorial<Tutorial_OptionChange>("Tutorial_OptionChange");
					break;
				case E_TutorialType.CostumeCompose:
					mTutorial = getTutorial<Tutorial_CostumeCompose>("Tutorial_CostumeCompose");
					break;
				case E_TutorialType.PetGrowth:
					mTutorial = getTutorial<Tutorial_PetGrowth>("Tutorial_PetGrowth");
					break;
			}
			
			// A failed load (no BundlePatchManager, no prefab, or no matching component) logs the
			// error and tears down this UI.
			if (mTutorial == null) {
				Constants.LogError("Tutorial Data is Null : tutorialType = ", tutorialType);
				DestroyUI();
				return;
			}
			
			updateBtnSkip();
			
			// Tutorial에서 DetailData에 선언된 값을 보냄
			mTutorial.onShowDialog = showDialog;
			// The handlers are assigned before StartTutorial, so steps raised during start reach
			// them.
			mTutorial.onShowArrow = showArrow;
			mTutorial.onMoveCamera = moveCamera;
			mTutorial.onShowArrowDialog = showArrowDialog;
			
			mTutorial.StartTutorial();
		}
		
		/// <summary>
		/// isButtonNext comes from the last arrow step; when it is false, only onNextStep fires and
		/// the tutorial stays on its current step.
		/// </summary>
		public void NextStepByButton() {
			myCollider.enabled = true;
			mArrowWindow.ShowWindow(false);

			if (isButtonNext) {
				NextStep();
			} else {
				CustomUtils.Execute(onNextStep);
			}
		}
		
		[ContextMenu("NextStep")]
		public void NextStep() {
			// Listeners are notified even when there is no tutorial to advance.
			CustomUtils.Execute(onNextStep);
			
			if (mTutorial == null) {
				Constants.LogError("Tutorial Data is Null");
				return;
			}
			
			mTutorial.NextStep();
		}
		
		UIWidget getWidget(string path) {
			if (tf_Root == null)
				return null;
			
			// The path is relative to the root, and null is returned when nothing matches or the
			// object has no UIWidget.
			Transform tf = tf_Root.Find(path);
			if (tf == null)  
				return null;
			
			return tf.GetComponent<UIWidget>();
		}
		
		void skipTutorial() {
			// Listeners are notified first, then the tutorial is ended instead of advanced.
			CustomUtils.Execute(onNextStep);

			if (mTutorial == null)
			{
				Constants.LogError("Tutorial Data is Null");
				return;
			}
			
			mTutorial.EndTutorial();			
		}
		
		void updateBtnSkip() {
			bool isShowBtnSkip = (mTutorial == null) ? false : mTutorial.IsTutorialSkipable;
			
			mDialogWindow.SetActiveBtnSkip(isShowBtnSkip);
			mArrowDialogWindow.SetActiveBtnSkip(isShowBtnSkip);
		}
		
		/// <summary>
		/// Returns null if the bundle manager is missing, if instantiation fails, or if the prefab
		/// lacks component T.
		/// </summary>
		T getTutorial<T>(string prefab) where T : BaseTutorial {
			if (Singleton<BundlePatchManager>.Instance == null)
				return null;
			
			GameObject go = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>(PATH + prefab);
			if (go == null)
				return null;
			
			return go.GetComponent<T>();
		}
	}
}
