/*
 * Top tag match window holding the ranking and reward tabs and a back button that destroys the
 * whole TagMatch UI. Each time it is shown it renders the UI camera once, through a briefly
 * enabled blur, into a render texture that background2 displays as a blurred backdrop.
 */
using UnityEngine;
using Script.Data.Enum;
using Script.UI.Base;
using Script.GameSystem.Manager;
using Script.Data.Manager;
using Script.UI.Common;
using Script.UI.TagMatch.Data;
using System;


namespace Script.UI.TagMatch
{
	public class TagMatchTitleWindow : WindowObject
	{
		BlurEffect blur;
		RenderTexture renderTexture;
		Camera uiCamera;
		UITexture background2;

		TabHelper<E_Tab> tabHelper;

		protected override void init()
		{
			//기본 탭 세팅 초기화
			tabHelper = new TabHelper<E_Tab>(GetUIContainer.Get<Transform>("basicTab").gameObject);
			tabHelper.FindChildsInToggleHelper();

			uiCamera = NGUITools.FindCameraForLayer(myGameObject.layer);
			background2 = GetUIContainer.Get<UITexture>("background2");
			// One third of the screen on each axis with integer division, e.g. 1920x1080 gives
			// 640x360.
			renderTexture = RenderTextureManager.NewRenderTexture(Screen.width / 3, Screen.height / 3);
			renderTexture.isPowerOfTwo = false;
			background2.mainTexture = renderTexture;
			background2.shader = Shader.Find("Mobile/Unlit");

			// The blur is added to the UI camera's object and left disabled so it affects only the
			// single render in overrideShowWindow.
			blur = uiCamera.gameObject.AddComponent<BlurEffect>();
			blur.blurShader = Shader.Find("Hidden/BlurEffectConeTap");
			blur.blurSpread = 0;
			blur.iterations = 2;
			blur.enabled = false;

			EventDelegate.Add(GetUIContainer.Get<UIButton>("btnBack").onClick, () =>
			{
				UIManagerSingleton<TagMatchUIManager>.DestroyUI();
			});

		}
		public Action<E_Tab> onChangeTab { get => tabHelper.onChangedTab; set => tabHelper.onChangedTab = value; }

		protected override void destroy()
		{
			// The texture and the component added to the camera do not belong to this window's
			// object, so they are destroyed here explicitly.
			GameObject.Destroy(renderTexture);
			GameObject.Destroy(blur);
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				blur.enabled = true;
				// Redirect the camera to the texture for a single Render, then restore the screen
				// target and turn the blur back off.
				uiCamera.targetTexture = renderTexture;
				uiCamera.Render();
				uiCamera.targetTexture = null;
				blur.enabled = false;
			}
		}

		protected override void onLocalize()
		{
			tabHelper.GetToggle(E_Tab.AllRank).DefaultText = LocalUtil.ToText(E_LocalizeKey.A1154);
			tabHelper.GetToggle(E_Tab.LineRank).DefaultText = LocalUtil.ToText(E_LocalizeKey.A1155);
			tabHelper.GetToggle(E_Tab.Reward).DefaultText = LocalUtil.ToText(E_LocalizeKey.A252);
		}


	}
}
