/*
 * Login where the player types an ID. The typed text, lowercased, becomes LoginManager.UUID and is
 * saved to prefill the dialog next time. Confirming copies that UUID into LoginID and finishes
 * through the base login(). Guest login uses the UUID directly and sets the guest auto-login flag.
 */
using UnityEngine;
using Script.UI.MessageBox;

namespace Script.Login.LoginProcess
{
	/// <summary>
	/// 인풋로그인
	/// </summary>
	public class InputLoginProcess : LoginProcessBase
	{
		private const string INPUT_LOGIN_ID = "INPUT_LOGIN_ID";
		
		public override void Init()
		{
		}
		
		public override void Destroy()
		{
		}
		
		public override void Login()
		{
			string savedID = PlayerPrefs.GetString(INPUT_LOGIN_ID, string.Empty);

			// inputLogin and Login are passed as the dialog's two callbacks. The lambda sets up
			// the input field and the OK button.
			MessageBoxUIManager.ShowInput("Please Create ID", inputLogin, Login, (input, btnOK) =>
			{
				input.defaultText = "Please Create ID";
				EventDelegate.Add(input.onChange, delegate()
				    {
				    	// On every change, OK is enabled only for non-empty text, and the UUID is
				    	// saved at once so inputLogin reads the latest value.
				    	bool isExistInputText = (string.IsNullOrEmpty(input.value) == false);
				    	
				    	btnOK.isEnabled = isExistInputText;
				    	NonCreateSingleton<LoginManager>.Instance.UUID = input.value.ToLower();
				    	PlayerPrefs.SetString(INPUT_LOGIN_ID, NonCreateSingleton<LoginManager>.Instance.UUID);
				    });
				if (string.IsNullOrEmpty(savedID) == false)
				{
					input.value = savedID;
				}
			});
		}
		
		public override void GuestLogin()
		{
			NonCreateSingleton<LoginManager>.Instance.LoginID = NonCreateSingleton<LoginManager>.Instance.UUID;
			PlayerPrefs.SetInt(GUEST_AUTO_LOGIN, 1);
		}
		
		public override void Logout(bool isGuestMode)
		{
			base.Logout(isGuestMode);
			// Clearing the saved ID makes the next dialog open empty.
			PlayerPrefs.SetString(INPUT_LOGIN_ID, string.Empty);
		}
		
		private void inputLogin()
		{
			NonCreateSingleton<LoginManager>.Instance.LoginID = NonCreateSingleton<LoginManager>.Instance.UUID;
			login();
		}
	}
}
