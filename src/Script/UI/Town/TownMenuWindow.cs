/*
 * Shows the town menu over a blurred snapshot of the scene. init creates a render texture at one
 * third of the screen size and shows it on background2. A click on the background closes the
 * window, and the character-select button loads the Char_Create level. On show, a BlurEffect is
 * added to the main camera, one frame is rendered into the texture, and the camera is sent back to
 * the screen. On hide, the blur is removed, and destroy releases the texture.
 */
using UnityEngine;
using Script.Data.Enum;
using Script.UI.Base;
using Script.GameSystem.Manager;




namespace Script.UI.Town
{
    public class TownMenuWindow : WindowObject
    {
        ButtonAdvancedHelper btnInven;
        ButtonAdvancedHelper btnAchive;
        ButtonAdvancedHelper btnSkill;
        ButtonAdvancedHelper btnCombo;
        ButtonAdvancedHelper btnMailBox;
        ButtonAdvancedHelper btnCommu;
        ButtonAdvancedHelper btnCharSelect;
        ButtonAdvancedHelper btnSetting;

        UILabel labelTitle;

        UITexture background2;

        Camera mainCamera;
        BlurEffect blur;
        RenderTexture renderTexture;



        protected override void init()
        {
            btnInven = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("btnInven"));
            btnAchive = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("btnAchive"));
            btnSkill = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("btnSkill"));
            btnCombo = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("btnCombo"));
            btnMailBox = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("btnMailBox"));
            btnCommu = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("btnCommu"));
            btnCharSelect = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("btnCharSelect"));
            btnSetting = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("btnSetting"));

            background2 = GetUIContainer.Get<UITexture>("background2");

            labelTitle = GetUIContainer.Get<UILabel>("labelTitle");

            mainCamera = Camera.main;
            // Integer division applies; for example, 1920x1080 gives 640x360.
            renderTexture = RenderTextureManager.NewRenderTexture(Screen.width / 3, Screen.height / 3);
            // The third-size dimensions are generally not powers of two, such as 640x360.
            renderTexture.isPowerOfTwo = false;
            background2.mainTexture = renderTexture;

            UIEventListener.Get(GetUIContainer.Get<Transform>("background").gameObject).onClick = (go) =>
            {
                ShowWindow(false);
            };

            EventDelegate.Add(btnCharSelect.onClickEvent, () =>
            {
                LoadingManager.Instance.LoadLevel("Char_Create", E_FADE_EFFECT.FadeInOut, true, false);
            });
        }

        protected override void destroy()
        {
            Destroy(renderTexture);
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                // blur holds only the latest component, so show and hide are expected to alternate
                // for each added BlurEffect to be destroyed.
                blur = mainCamera.gameObject.AddComponent<BlurEffect>();
                blur.blurShader = Shader.Find("Hidden/BlurEffectConeTap");
                blur.blurSpread = 0.00f;
                blur.iterations = 2;

                // The camera renders a single frame into the texture with the new blur attached.
                // targetTexture is then cleared so later frames go to the screen again.
                mainCamera.targetTexture = renderTexture;
                mainCamera.Render();
                mainCamera.targetTexture = null;
            }
            else
            {
                mainCamera.targetTexture = null;
                // targetTexture is cleared here too before the blur component is removed.
                Destroy(blur);

            }
        }

        protected override void onLocalize()
        {

        }
    }
}
