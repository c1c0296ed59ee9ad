/*
 * Runs the unsealing presentation for an equipment item or a list of gifts. A 3D camera renders
 * one of two box models into a 512x512 render texture, which is shown on a UI texture. The static
 * CreateUI overloads reject null input and then configure the singleton instance in a callback.
 * That callback picks the box, which plays a sound and sets the window title, and fills the result
 * window. The window is shown by a coroutine 3.5 seconds later. The window's OK button and the
 * back key both destroy the UI, and destroy releases the render texture.
 */
namespace Script.UI.UnSealProduction
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using Script.Data.Item;
	using Script.UI.Base;
	using Script.UI.MessageBox;
	using Script.Data.Manager;
	using Script.Data.Enum;

	public class UnSealProductionUIManager : UIManagerSingleton< UnSealProductionUIManager > 
	{
		public enum E_BoxType
		{
			MolaBox = 0,
			TreasureBox = 1,
		}

		/// <summary>
		/// Created in init and owned here. It is destroyed in destroy.
		/// </summary>
		RenderTexture renderTexture;

		private GameObject goMolaBox;
		private GameObject goTreasureBox;

		private UnSealProductionWindow mUnSealProductionWindow;

		protected override void init()
		{
			Camera camera3D = GetUIContainer.Get< Camera >("3DCamera");
			UITexture texture3D = GetUIContainer.Get< UITexture >("3DTexture");

			goMolaBox = GetUIContainer.Get<Transform>("molaboxModel").gameObject;
			goTreasureBox = GetUIContainer.Get<Transform>("treasureBoxModel").gameObject;

			renderTexture = RenderTextureManager.RenderTexture(camera3D, 512, 512);
			texture3D.mainTexture = renderTexture;

			mUnSealProductionWindow = GetWindow<UnSealProductionWindow> ();
			// The result window's close request ends the whole presentation through onClose.
			mUnSealProductionWindow.onClose = onClose;
		}

		protected override void destroy()
		{
			Destroy(renderTexture);
		}

		protected override void __setVisible(bool visible)
		{
		}

		/// <summary>
		/// Only the model matching boxType is active. Each type also has its own sound and title
		/// key.
		/// </summary>
		private void setBoxType(E_BoxType boxType)
		{
			CustomUtils.SetActive (goMolaBox, boxType == E_BoxType.MolaBox);
			CustomUtils.SetActive (goTreasureBox, boxType == E_BoxType.TreasureBox);
			switch (boxType) {
			case E_BoxType.MolaBox:
				this._playEffect (E_SoundPath.S12);
				mUnSealProductionWindow.SetTitleText (E_LocalizeKey.A1091);
				break;
			case E_BoxType.TreasureBox:
				this._playEffect (E_SoundPath.S31);
				mUnSealProductionWindow.SetTitleText (E_LocalizeKey.A1084);
				break;
			}
			// Started by name. The result window stays hidden until the delay in waitShowWindow
			// elapses.
			StartCoroutine ("waitShowWindow");
		}

		private void onClose()
		{
			DestroyUI(null);
		}

		public static void CreateUI(DCharItem charItem)
		{
			// Null items and items whose type is not equipment produce no UI. charItem.mItem is
			// read without a null check.
			if (charItem == null || !charItem.mItem.item_type.IsEquip) {
				return;
			}

			// The box is chosen first, then the window data is filled in the same callback, well
			// before the delayed ShowWindow.
			CreateUI (instance => {
				instance.setBoxType(E_BoxType.MolaBox);
				instance.mUnSealProductionWindow.SetData(charItem);
			});
		}

		public static void CreateUI(List<DGiftObject> giftObjectList)
		{
			// Only null is rejected; an empty list still opens the treasure-box presentation.
			if (giftObjectList == null) {
				return;
			}

			CreateUI (instance => {
				instance.setBoxType(E_BoxType.TreasureBox);
				instance.mUnSealProductionWindow.SetData(giftObjectList);
			});
		}

		protected override void onBackKey()
		{
			onClose();
		}

		private IEnumerator waitShowWindow()
		{
			yield return new WaitForSeconds (3.5f);
			mUnSealProductionWindow.ShowWindow (true);
		}
	}
}
