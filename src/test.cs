/*
 * A debug button that labels itself with its E_TestButton value and runs that value's test action
 * on click. Holding the button past duration seconds makes Update set isPressTestCode and call
 * myOnPress. While isPressTestCode is set, OnClick skips its action, until the next press clears
 * it.
 */
using UnityEngine;
using Script.GameSystem.Manager;

public class test : MonoBehaviour {

	public enum E_TestButton
	{
		NONE		= 0,
		Pet			= 1,
		EXP			= 2,
		CharCreate	= 3,
		GuildUI		= 4,
		Empty2		= 5,
		시련의탑	= 6,
		챕터		= 7
	}
	
	public E_TestButton button;
	private int testIndex = 1;
	
	private bool isPressTestCode;
	
	#region AutoPlay 정보
	
	public int QuestCode = 1035;
	
	private UILabel label;
	
	private float tempTime;
	private float duration = 1.0f;
	
	#endregion AutoPlay 정보
	
	bool isPress = false;
	
	void Awake()
	{
		label = GetComponentInChildren<UILabel>();
		
		if( label ) 
			label.text = button.ToString();
	}
	
	void OnClick()
	{
		if(isPressTestCode) 
			return;
		
		switch( button )
		{
			
		case E_TestButton.Pet:
			break;
		case E_TestButton.EXP:
			// Adds 100 experience locally, then requests a mission start for QuestCode, passing
			// whether the VIP level is non-zero.
			SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp += 100;
			NonCreateSingleton<MultiDungeonManager>.Instance.SendMissionStart((short)QuestCode,2,NonCreateSingleton<VIPManager>.Instance.VIPLevel != 0 ? true : false);
			break;
		case E_TestButton.CharCreate:
			LoadingManager.Instance.LoadLevel("Char_Create");
			break;
		case E_TestButton.GuildUI:
			break;
		case E_TestButton.Empty2:
			// Toggles vertical sync between 0 and 1 and logs the new value.
			if( QualitySettings.vSyncCount == 0)
			{
				QualitySettings.vSyncCount = 1;
			}else
			{
				QualitySettings.vSyncCount = 0;
			}
			Constants.LogWarning("vSyncCount: " + QualitySettings.vSyncCount);
			NonCreateSingleton<MultiDungeonManager>.Instance.SendMatchDungeonDailyDirectCancel();
			break;
		case E_TestButton.시련의탑:
			break;
			
		case E_TestButton.챕터:
			NonCreateSingleton<MultiDungeonManager>.Instance.SendInviteRoomByChatting(3085);
			break;
		default:
			break;
		}
	}
	
	private void myOnPress()
	{
		switch( button )
		{
			
		case E_TestButton.시련의탑:
		case E_TestButton.챕터:
			
			break;
		case E_TestButton.EXP:
			break;
		case E_TestButton.Empty2:
			break;
		case E_TestButton.CharCreate:
			break;
		case E_TestButton.Pet:
			break;
		}
	}
	
	void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			isPressTestCode = false;
			tempTime = Time.time + duration;
		}
		
		isPress = isPressed;
	}
	
	void Update()
	{
		if(isPress)
		{
			// Fires once per hold: isPress is cleared, so Update does not call myOnPress again
			// until the next press.
			if(tempTime < Time.time)
			{
				isPressTestCode = true;
				isPress = false;
				myOnPress();
			}
		}
	}

}
