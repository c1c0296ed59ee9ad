/*
 * Control window holding the joystick, attack buttons, status panel and talk and battle buttons.
 * Init finds these children by name, widens the joystick's touch collider to 400 by 400, and hides
 * the joystick while auto attack is on. Each level load picks which panels show by scene type, and
 * UpdateWindow pushes the level and job to the buttons and status panel.
 */
using UnityEngine;
using Script.UI.Base;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;

namespace Script.UI.Control
{
	public class ControlWindow : WindowObject
	{
		#region members
		ControlUIBtnA uiBtnA;
		ControlUIBtnM uiBtnM;
		ControlUIPlayerStatus mStateWindow;

		BoxCollider2D joystickCollider;

		GameObject btnTalk;
		GameObject btnBattle;

		GameObject joystickGO;

		GameObject talkObj;
		UIButton talkBtn;
		UISprite talkSpr;

		bool talkInit;
		#endregion

		#region accessible property
		public UIJoystick mJoystick { get; private set; }
		public GameObject mBtnA { get; private set; }
		#endregion

		#region override & virtual method
		protected override void init()
		{
			mJoystick = GetUIContainer.Get<UIJoystick>("joystick");
			joystickCollider = mJoystick.GetComponent<BoxCollider2D>();

			uiBtnA = GetUIContainer.Get<ControlUIBtnA>("uiBtnA");
			mBtnA = uiBtnA.gameObject;
			uiBtnM = GetUIContainer.Get<ControlUIBtnM>("uiBtnM");
			mStateWindow = GetUIContainer.Get<ControlUIPlayerStatus>("mStateWindow");
			btnTalk = GetUIContainer.Get<Transform>("BtnTalk").gameObject;
			btnBattle = GetUIContainer.Get<Transform>("BtnBattle").gameObject;

			joystickCollider.size = new Vector2(400, 400);

			joystickGO = mJoystick.gameObject;

			// 오토어텍이면 조이스틱 끄고 싶어
			if (OptionManager.Instance != null)
			{
				OptionManager.Instance.OnAutoAttackStateChange += onAutoAttack;
			}

		}
		protected override void destroy()
		{
			if (OptionManager.Instance != null)
			{
				OptionManager.Instance.OnAutoAttackStateChange -= onAutoAttack;
			}
		}
		protected override void overrideShowWindow(bool show)
		{
		}


		protected override void onLocalize()
		{

		}
		#endregion

		#region public method
		public void UpdateWindow(int level, BaseJob.E_Job e_class)
		{
			uiBtnA.UpdateWindow(e_class);
			uiBtnM.UpdateWindow(e_class);
			// Reads gender from save data, so the save manager and its player data must already
			// exist.
			mStateWindow.UpdateWindow(level, e_class, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender);
		}
		#endregion

		#region event callback

		// 레벨 로드 된 이후 실행.
		private void OnLevelWasLoaded(int level)
		{
			// Town shows status and talk; league shows only battle; any other scene, title
			// included, shows status and battle.
			if (LoadingManager.LevelIsTown)
			{
				mStateWindow.SetActive(true);
				btnTalk.SetActive(true);
				btnBattle.SetActive(false);
			}
			else if (LoadingManager.LevelIsLeague)
			{
				mStateWindow.SetActive(false);
				btnTalk.SetActive(false);
				btnBattle.SetActive(true);
			}
			else
			{
				mStateWindow.SetActive(true);
				btnTalk.SetActive(false);
				btnBattle.SetActive(true);
			}
			// A title load also turns the joystick back on, whatever the auto attack setting is.
			if (LoadingManager.LevelIsTitle)
			{
				onAutoAttack(false);
			}
		}

		private void onAutoAttack(bool isAutoAttack)
		{
			if (joystickGO != null)
			{
				joystickGO.SetActive(!isAutoAttack);
			}
		}

		void InitTalk()
		{
			if (!talkInit)
			{
				// Runs once: the first time SetActiveTalk needs the talk button, it is found by
				// child path and cached.
				talkObj = transform.FindChild("Widget/BtnTalk/BtnA").gameObject;
				talkBtn = talkObj.GetComponent<UIButton>();
				talkSpr = talkObj.GetComponent<UISprite>();
				talkInit = true;
			}
		}

		public void SetActiveTalk(bool b)
		{
			InitTalk();

			// Only showing resets the sprites to KeyTalk; hiding leaves them as they are.
			if (b)
			{
				talkBtn.normalSprite = "KeyTalk";
				talkSpr.spriteName = "KeyTalk";
			}
			talkObj.SetActive(b);
		}
		#endregion
	}
}
