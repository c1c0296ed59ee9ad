using Script.UI.Base;

namespace Script.UI.Battle
{
    /// <summary>
    /// UI manager for the league PvP screen; it shows the league window and tears itself down after
    /// the next fade-in.
    /// </summary>
    public class LeagueBattleUIManager : UIManagerSingleton<LeagueBattleUIManager>
    {
        protected override void init()
        {
            GetWindow<LeagueBattleWindow>().ShowWindow(true);
            

            // OnFadeInEnd is one-shot (LoadingManager clears it as it fires), so this runs once, at
            // the next scene change's fade-in.
            GameSystem.Manager.LoadingManager.OnFadeInEnd += delegate 
                {
                    DestroyUI(null);
                };
        }

        protected override void destroy()
        {
        }

        protected override void __setVisible(bool visible)
        {
        }

        /// <summary>
        /// The back key opens the same pause window as the settings button.
        /// </summary>
        protected override void onBackKey()
        {
            GetWindow<LeagueBattleWindow>().OnClickedBtnSetting();
        }
    }

}
