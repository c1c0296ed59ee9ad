/*
 * Sends every login action through RenrenorManager. Init subscribes to its static init and login
 * events and Destroy removes them. Login, GuestLogin and Logout forward to the manager, and
 * results come back through onInit and onLogin. Auto-login uses the SDK's silent-login check.
 */
using Script.Login.Renrenor;
using Script.UI.Base;
using Script.UI.MessageBox;
using System.Collections;
using UnityEngine;

namespace Script.Login.LoginProcess
{
    /// <summary>
    /// 티빅을 이용하여 로그인
    /// </summary>
    public class RenrenorLoginProcess : LoginProcessBase
    {
        public override void Init()
        {
            RenrenorManager.onInit += onInit;
            RenrenorManager.onLoginEvent += onLogin;
        }

        public override void Destroy()
        {
            RenrenorManager.onInit -= onInit;
            RenrenorManager.onLoginEvent -= onLogin;
        }

        public override void Login()
        {
            NonCreateSingleton<RenrenorManager>.Instance.Login();
        }

        public override void GuestLogin()
        {
            NonCreateSingleton<RenrenorManager>.Instance.GuestLogin();
        }

        /// <summary>
        /// base.Logout is not called, so the PlayerPrefs flags stay as they are and isGuestMode is
        /// ignored.
        /// </summary>
        public override void Logout(bool isGuestMode)
        {
            NonCreateSingleton<RenrenorManager>.Instance.Logout();
        }

        public override bool AutoLogin()
        {
            // The PlayerPrefs flags are ignored here; auto login depends only on RenrenorManager.
            // The type check holds for this exact class, not for subclasses.
            if (GetType() == typeof(RenrenorLoginProcess) && NonCreateSingleton<RenrenorManager>.Instance.IsCanSilentLogin())
            {
                Login();
                return true;
            }
            return false;
        }

        private void onInit(bool isSuccess, string error)
        {
            if (isSuccess == false)
            {
                // When the SDK fails to start, a message box appears whose only button quits the
                // application.
                MessageBoxUIManager.ShowOK("Renrenor SDK Init Error\n" + error, () =>
                {
                    Application.Quit();
                }, "Quit");
            }
        }

        /// <summary>
        /// Normal and guest SDK logins both arrive here, and loginType is not used. ID, name and
        /// token are stored before login() so they are already set when LoginState changes.
        /// </summary>
        private void onLogin(string uid, string userName, string token, int loginType)
        {
            NonCreateSingleton<LoginManager>.Instance.LoginID = uid;
            NonCreateSingleton<LoginManager>.Instance.Nickname = userName;
            NonCreateSingleton<LoginManager>.Instance.AccessToken = token;


            login();

            // The delay coroutine runs on LoginManager because this class is not a MonoBehaviour.
            NonCreateSingleton<LoginManager>.Instance.StartCoroutine(waitForButtonDisable());
        }

        private IEnumerator waitForButtonDisable()
        {
            // 바로 ButtonDisable()를 호출해주면 Renrenor Login 프로세스상에 이슈가 있어서 0.1f sec 후에 실행
            yield return new WaitForSeconds(0.1f);

            NonCreateSingleton<RenrenorManager>.Instance.ButtonDisable();
        }
    }
}
