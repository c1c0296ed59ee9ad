/*
 * Draws the league title frame with a blurred backdrop and handles the back button. On show, it
 * renders the UI camera once, with a blur effect, into a render texture at one third of the screen
 * size and displays that texture on Background2, giving a static blurred snapshot.
 */
using System;
using Script.UI.Base;
using Script.UI.Common;
using Script.Data.Enum;
using UnityEngine;

namespace Script.UI.League {

	/// <summary>
	/// 리그 타이틀 윈도우
	/// </summary>
	public class LeagueTitleWindow : WindowObject {
		
		private BlurEffect blur = null;
		
		private RenderTexture renderTexture = null;
		
		private Camera uiCamera = null;

		private UITexture background2 = null;
		
		protected override void init ()
		{
			uiCamera = NGUITools.FindCameraForLayer(myGameObject.layer);
			background2 = GetUIContainer.Get<UITexture>("Background2");
			
			// Integer division sets the size, for example 1920x1080 becomes 640x360.
			renderTexture = RenderTextureManager.NewRenderTexture(Screen.width/3, Screen.height/3);
			renderTexture.isPowerOfTwo = false;
			background2.mainTexture = renderTexture;
			background2.shader = Shader.Find("Mobile/Unlit");
			
			blur = uiCamera.gameObject.AddComponent<BlurEffect>();
			blur.blurShader = Shader.Find("Hidden/BlurEffectConeTap");
			blur.blurSpread = 0f;
			blur.iterations = 2;
			// The blur stays disabled except during the single snapshot render, so normal camera
			// output is not blurred.
			blur.enabled = false;
			
			EventDelegate.Add(GetUIContainer.Get<UIButton>("BtnBack").onClick, onClickedBack);
		}
		
		protected override void destroy ()
		{
			// The texture and the blur component added to the camera are created in init, so they
			// are destroyed here.
			UnityEngine.Object.Destroy(renderTexture);
			UnityEngine.Object.Destroy(blur);
		}
		
		protected override void overrideShowWindow (bool show)
		{
			if(show) {
				blur.enabled = true;
				uiCamera.targetTexture = renderTexture;
				uiCamera.Render();
				uiCamera.targetTexture = null;

				blur.enabled = false;
			}
		}

		protected override void onLocalize() {

		}

		private void onClickedBack() {
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
			// Back closes the whole league UI, not just this window.
			UIManagerSingleton<LeagueUIManager>.DestroyUI();
		}
	}
}
