/*
 * Gives the window a blurred snapshot of the UI behind it. On show, the window's own object is
 * hidden. After two end-of-frame waits, the UI camera renders once with BlurEffect enabled into a
 * render texture at one third of the screen size. The camera is then restored and the window
 * reappears with that texture as its background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.UI.Base;

namespace Script.UI.WorldMap
{
	public class BlurWindow : WindowObject
	{
		BlurEffect blur;
		RenderTexture renderTexture;
		Camera uiCamera;
		UITexture background2;

		protected override void init()
		{
			uiCamera = NGUITools.FindCameraForLayer(myGameObject.layer);
			background2 = GetUIContainer.Get<UITexture>("background2");

			// Rendering at one third resolution, for example 640x360 for a 1920x1080 screen, gives
			// a smaller texture for the blur to work on.
			renderTexture = RenderTextureManager.NewRenderTexture(Screen.width / 3, Screen.height / 3);
			renderTexture.isPowerOfTwo = false;

			background2.mainTexture = renderTexture;
			background2.shader = Shader.Find("Mobile/Unlit");

			blur = uiCamera.gameObject.AddComponent<BlurEffect>();
			blur.blurShader = Shader.Find("Hidden/BlurEffectConeTap");
			blur.blurSpread = 0;
			blur.iterations = 2;
			// The blur component stays on the UI camera but disabled, so it affects only the one
			// render in waitForRender.
			blur.enabled = false;
		}

		protected override void destroy()
		{
			Destroy(renderTexture);
			Destroy(blur);
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show == true)
			{
				// The window hides itself so it is not part of the snapshot. The coroutine runs on
				// another manager because Unity cannot start a coroutine on an inactive object.
				myGameObject.SetActive(false);
				Singleton<BundlePatchManager>.Instance.StartCoroutine(waitForRender());
			}
		}

		protected override void onLocalize()
		{

		}

		IEnumerator waitForRender()
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			// The camera target is restored right after the single render, so normal drawing to
			// the screen goes on unblurred.
			blur.enabled = true;
			uiCamera.targetTexture = renderTexture;	// 캡쳐한 texture를 RenderTexture 로 직접 쓰도록
			uiCamera.Render();
			uiCamera.targetTexture = null;
			blur.enabled = false;

			myGameObject.SetActive(true);
		}
	}
}
