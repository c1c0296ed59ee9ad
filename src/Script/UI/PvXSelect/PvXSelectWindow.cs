/*
 * Lets the player choose between league play and tag-match play. init wires the two info panels
 * and the back button. It also creates a render texture at a third of the screen size, shows it on
 * background2, and adds a disabled blur component to the UI camera. Each time the window is shown,
 * the camera renders once into that texture with blur on, which gives a blurred snapshot backdrop.
 * destroy frees the texture and the blur. Choosing a mode destroys this UI before creating the UI
 * for that mode.
 */
#region

using UnityEngine;
using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.League;
using Script.UI.TagMatch;
using Object = UnityEngine.Object;

#endregion

namespace Script.UI.PvXSelect
{
    public class PvXSelectWindow : WindowObject
    {
        private PvXInfo leagueInfo;
        private PvXInfo tagMatchInfo;

        private BlurEffect blur;
        private RenderTexture renderTexture;
        private Camera uiCamera;
        private UITexture background2;

        protected override void init()
        {
            leagueInfo = GetUIContainer.Get<PvXInfo>("leaueAnchor");
            tagMatchInfo = GetUIContainer.Get<PvXInfo>("tagMatchAnchor");

            //임시
            tagMatchInfo.BtnGO.isEnabled = false;

            uiCamera = NGUITools.FindCameraForLayer(myGameObject.layer);

            background2 = GetUIContainer.Get<UITexture>("background2");
            // The snapshot is a third of the screen size, for example 640x360 on a 1920x1080
            // screen. Such sizes are usually not powers of two, so that flag is cleared next.
            renderTexture = RenderTextureManager.NewRenderTexture(Screen.width / 3, Screen.height / 3);
            renderTexture.isPowerOfTwo = false;
            background2.mainTexture = renderTexture;
            background2.shader = Shader.Find("Mobile/Unlit");

            blur = uiCamera.gameObject.AddComponent<BlurEffect>();
            blur.blurShader = Shader.Find("Hidden/BlurEffectConeTap");
            blur.blurSpread = 0;
            blur.iterations = 2;
            // The blur stays off except during the single manual render in overrideShowWindow, so
            // ordinary frames of the UI camera are not blurred.
            blur.enabled = false;

            EventDelegate.Add(leagueInfo.BtnGO.onClick, onClickLeague);
            EventDelegate.Add(tagMatchInfo.BtnGO.onClick, onClickTagMatch);
            EventDelegate.Add(GetUIContainer.Get<UIButton>("btnBack").onClick,
                new EventDelegate.Callback(() => { UIManagerSingleton<PvXSelectUIManager>.DestroyUI(); }));
        }

        protected override void destroy()
        {
            Object.Destroy(renderTexture);
            Object.Destroy(blur);
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                blur.enabled = true;
                // The camera targets the texture only for this one Render call. It is then reset
                // to null so normal rendering goes back to the screen.
                uiCamera.targetTexture = renderTexture;
                uiCamera.Render();
                uiCamera.targetTexture = null;
                blur.enabled = false;
            }
        }

        protected override void onLocalize()
        {
            leagueInfo.LabelUIName.text = LocalUtil.ToText(E_LocalizeKey.A564);
            leagueInfo.LabelDescription01.text = LocalUtil.ToText(E_LocalizeKey.A1142);
            leagueInfo.LabelDescription02.text = LocalUtil.ToText(E_LocalizeKey.A1143);
            leagueInfo.BtnGO.ButtonText = LocalUtil.ToText(E_LocalizeKey.A1144);

            tagMatchInfo.LabelUIName.text = LocalUtil.ToText(E_LocalizeKey.A1145);
            tagMatchInfo.LabelDescription01.text = LocalUtil.ToText(E_LocalizeKey.A1146);
            tagMatchInfo.LabelDescription02.text = LocalUtil.ToText(E_LocalizeKey.A1148);
            tagMatchInfo.BtnGO.ButtonText = LocalUtil.ToText(E_LocalizeKey.A1144);
        }

        private void onClickLeague()
        {
            _playEffect(E_SoundPath.BtnSelect01);

            // The selection UI is destroyed before the league UI is created, so the two are not up
            // at the same time.
            UIManagerSingleton<PvXSelectUIManager>.DestroyUI();

            LeagueUIManager.CreateUI();
        }

        private void onClickTagMatch()
        {
            _playEffect(E_SoundPath.BtnSelect01);

            UIManagerSingleton<PvXSelectUIManager>.DestroyUI();

            TagMatchUIManager.CreateUI();
        }
    }
}
