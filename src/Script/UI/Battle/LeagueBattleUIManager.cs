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
            

            // The handler is never removed, so each init adds another DestroyUI call on later
            // fade-ins.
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
