/*
 * Base for each platform's login strategy. A factory maps E_LoginType to a subclass, and two
 * PlayerPrefs flags, AUTO_LOGIN and GUEST_AUTO_LOGIN, drive the shared AutoLogin. A subclass
 * finishes a login by calling the protected login(), which clears Line guest mode and sets
 * LoginManager to Login, opening the notice page and then the network step.
 */
using UnityEngine;

namespace Script.Login.LoginProcess
{
	public class ValueContainer<T>
	{
		public T Value;
	}
	
	/// <summary>
	/// 각 플랫폼별 로그인 처리
	/// </summary>
	public abstract class LoginProcessBase
	{
		protected const string AUTO_LOGIN = "AUTO_LOGIN";
		
		protected const string GUEST_AUTO_LOGIN = "GUEST_AUTO_LOGIN";
		
		public abstract void Init();
		
		public abstract void Destroy();
		
		public abstract void Login();
		
		public abstract void GuestLogin();
		
		/// <summary>
		/// 로그인 타입에 따른 로그인 프로세스 생성
		/// </summary>
		/// <param name="loginType">Login type.</param>
		public static LoginProcessBase NewLoginProcessWithLoginType(LoginManager.E_LoginType loginType)
		{
			LoginProcessBase loginProcessBase = null;
			
			// Types with no case here, such as Wayi, log an error and return null.
			switch (loginType)
			{
                case LoginManager.E_LoginType.Renrenor:
                    loginProcessBase = new RenrenorLoginProcess();
                    break;
                case LoginManager.E_LoginType.InputLogin:
                    loginProcessBase = new InputLoginProcess();
                    break;
                case LoginManager.E_LoginType.Line:
                    loginProcessBase = new LineLoginProcess();
                    break;
                case LoginManager.E_LoginType.JalnoRex:
                    loginProcessBase = new JalnoRexLoginProcess();
                    break;
                default:
                    Constants.LogError("해당되는 로그인 프로세스를 찾을 수 없습니다.");
                    break;
			}
			
			return loginProcessBase;
		}

        public virtual void Logout(bool isGuestMode)
        {
            // Clearing both flags makes the next AutoLogin return false.
            PlayerPrefs.SetInt(AUTO_LOGIN, 0);
            PlayerPrefs.SetInt(GUEST_AUTO_LOGIN, 0);
        }
		
		public virtual bool AutoLogin()
		{
			// AUTO_LOGIN is checked first, so it wins if both flags are set. True means a login
			// was started, not that it succeeded. The guest path goes through
			// LoginManager.GuestLogin, so LoginState is set as well.
			if (PlayerPrefs.GetInt(AUTO_LOGIN, 0) == 1)
			{
				Login();
			}
			else if (PlayerPrefs.GetInt(GUEST_AUTO_LOGIN, 0) == 1)
			{
				NonCreateSingleton<LoginManager>.Instance.GuestLogin();
			}
			else
			{
				return false;
			}
			
			return true;
		}

        protected void login()
        {
            NonCreateSingleton<LoginManager>.Instance.IsLineGuestMode = false;
            NonCreateSingleton<LoginManager>.Instance.LoginState = LoginManager.E_LoginState.Login;
        }
	}
}
