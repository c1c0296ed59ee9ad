/*
 * Connects LoginManager to LineGameManager. Init subscribes to its cheating-detect and login
 * events and Destroy removes them. Login asks the Line SDK, and the answer comes back later
 * through onLineLogin. On success the token and profile are stored and the base login() finishes;
 * on failure the auto-login flag is cleared and the login button appears once the title UI exists.
 * Guest login skips the SDK and turns on IsLineGuestMode, which Logout later uses to decide
 * whether to log out of the SDK.
 */
using UnityEngine;
using Script.Data.Enum;
using Script.Login.Line;


namespace Script.Login.LoginProcess 
{
    /// <summary>
    /// Line을 이용하여 로그인
    /// </summary>
    public class LineLoginProcess : LoginProcessBase
    {
        public override void Init()
        {
            Singleton<LineGameManager>.Instance.OnCheatingDetect += onCheatingDetect;
            Singleton<LineGameManager>.Instance.OnLogin += onLineLogin;
        }
        
        public override void Destroy()
        {
            Singleton<LineGameManager>.Instance.OnCheatingDetect -= onCheatingDetect;
            Singleton<LineGameManager>.Instance.OnLogin -= onLineLogin;
        }
        
        public override void Login()
        {
            Singleton<LineGameManager>.Instance.Login();
        }
        
        public override void GuestLogin()
        {
            NonCreateSingleton<LoginManager>.Instance.LoginID = NonCreateSingleton<LoginManager>.Instance.UUID;
            
            PlayerPrefs.SetInt(GUEST_AUTO_LOGIN, 1);

            // Stays true until the base login() clears it. LoginManager.Logout passes it back in
            // as isGuestMode.
            NonCreateSingleton<LoginManager>.Instance.IsLineGuestMode = true;
        }

        public override void Logout(bool isGuestMode)
        {
            base.Logout(isGuestMode);
            
            // Guest가 아닌경우 LineSDK Logout 처리
            if (isGuestMode == false)
            {
                Singleton<LineGameManager>.Instance.Logout();
            }
        }
        
        // 라인게임매니저의 OnCheatingDetect 를 통해 실행됨
        private void onCheatingDetect(E_CheatingState state)
        {
            switch (state)
            {
                case E_CheatingState.Clear:
                    break;
                case E_CheatingState.Root:
                    // 루팅
                    NonCreateSingleton<NetworkManager>.Instance.AutoApplicationQuit(E_LocalizeKey.A1118);
                    // After the quit prompt is requested, setting Logout resets the state to None
                    // and returns to the title.
                    NonCreateSingleton<LoginManager>.Instance.LoginState = LoginManager.E_LoginState.Logout;
                    break;
                case E_CheatingState.Cheat:
                    // 치트탬 사용
                    NonCreateSingleton<NetworkManager>.Instance.AutoApplicationQuit(E_LocalizeKey.A1117);
                    NonCreateSingleton<LoginManager>.Instance.LoginState = LoginManager.E_LoginState.Logout;
                    break;
                default:
                    break;
            }
        }

        // 라인게임매니저의 OnLogin 를 통해 실행됨
        private void onLineLogin(LineUserAuth userAuth)
        {
            if (userAuth != null)
            {
                // Setting AUTO_LOGIN to 1 makes the next AutoLogin call Login without the button.
                PlayerPrefs.SetInt(AUTO_LOGIN, 1);
                lineLogin(userAuth);
            }
            else
            {
                PlayerPrefs.SetInt(AUTO_LOGIN, 0);
                // Stopping before starting keeps only one waiter running after repeated failures.
                // The string must match the coroutine's name in LoginManager.
                NonCreateSingleton<LoginManager>.Instance.StopCoroutine("waitShowLoginButton");
                NonCreateSingleton<LoginManager>.Instance.StartCoroutine("waitShowLoginButton");
            }
        }

        private void lineLogin(LineUserAuth userAuth)
        {
            NonCreateSingleton<LoginManager>.Instance.AccessToken = userAuth.AccessToken;
            
            // Without a profile, LoginID, ProfileURL and Nickname keep their earlier values.
            if (userAuth.m_LineUserProfile != null)
            {
                NonCreateSingleton<LoginManager>.Instance.LoginID = userAuth.m_LineUserProfile.UserID;
                NonCreateSingleton<LoginManager>.Instance.ProfileURL = userAuth.m_LineUserProfile.ProfileImageURL;
                NonCreateSingleton<LoginManager>.Instance.Nickname = userAuth.m_LineUserProfile.DisplayName;
            }
            login();
        }
    }
}
