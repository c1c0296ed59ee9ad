/*
 * Login process with no SDK calls: Login does nothing, and guest login uses the device UUID as the
 * login ID and sets the guest auto-login flag.
 */
using UnityEngine;


namespace Script.Login.LoginProcess
{
	/// <summary>
	/// 플레이팍을 이용하여 로그인
	/// </summary>
	public class JalnoRexLoginProcess : LoginProcessBase
	{
		public override void Init()
		{
		}
		
		public override void Destroy()
		{
		}
		
		public override void Login()
		{
		}
		
		public override void GuestLogin()
		{
			NonCreateSingleton<LoginManager>.Instance.LoginID = NonCreateSingleton<LoginManager>.Instance.UUID;
			
			PlayerPrefs.SetInt(GUEST_AUTO_LOGIN, 1);
		}

        public override void Logout(bool isGuestMode)
        {
            base.Logout(isGuestMode);
        }
	}
}
