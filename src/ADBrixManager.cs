/*
 * Reports analytics events to the IGAworks ADBrix plugin on iOS and Android. Awake starts the
 * plugin for the platform, and Start and OnApplicationPause open and close Android sessions.
 * Quitting records LogOutGame. First-time events are sent at most once: the event name is also a
 * PlayerPrefs key that is set once the event is reported. Two events are instead counted up to a
 * threshold before they are sent. Retention and buy events keep no stored state and are reported
 * on every call.
 */
using UnityEngine;

public class ADBrixManager : NonCreateSingleton<ADBrixManager> 
{
	/// <summary>
	/// Member names double as reported event names and PlayerPrefs keys, so renaming a member
	/// resets its once-only flag and changes what is reported.
	/// </summary>
	public enum ADBrixFirstTimeExperience
    {
        LINEConnect,
        LINEConnectSuccess,
        LINEAgreedonTerms,
        FirstCharactercreatoin,
        EnterFirstCharacter,
        TutorialBegin,
        TutorialComplete,
        EnterNormalSingleplay,
        CompletedFirstNormalSingleplay,
        EnterHardSingleplay,
        CompletedFirstHardSingleplay,
        EnterRaid,
        CompletedFirstRaid,
        EnterPlayerVSPlayer,
        CompletedFirstPlayerVSPlayer,
        EnterWeekDungeun,
        CompletedFirstWeekDungeun,
        EnterFirstCashShop,
        BuyFirstSkillPoint,
        Buy_FirstResetSkill,
        UpgradeFirstEquip,
        PromotionFirstEquip,
        VIP1_FirstAchievement,
        EnterFirstInviteFriends,
        FriendsComplete40,
        CompleteFirstAchievement,
        Enhance50,
        Enchant10,
        Collected_10000G,
        Collected_100000G,
        Collected_50000G,
        LogOutGame,

        Level_5,
        Level_10,
        Level_15,
        Level_20,
        Level_25,
        Level_30,
        WithdrawGame,
    }

	/// <summary>
	/// Sent by name through retention, which has no once-only gate.
	/// </summary>
	public enum ADBrixRetention
    {
        EnterCashShop,
        Upgradequip,
        PromotionEquip,
        VIP1_Achievement,
        Buy_Revival,
        Buy_SkillPoint,
        ResetSkill,
        BeginNormalSingleplay,
        BeginHardSingleplay,
        BeginRaid,
        BeginPlayerVSPlayer,
        BeginWeekDungeun,
	}

    void Awake()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			IgaworksADPluginIOS.IgaworksADWithAppKey ("YOUR_IGAWORKS_APP_KEY", "YOUR_IGAWORKS_APP_HASH", false);  // IDP App.Key, App.Hash 입력	
			// iOS plugin callbacks are addressed to a GameObject by this name.
			IgaworksADPluginIOS._IgaworksADSetCallbackHandler("ADBrixManager");
		}
		else if( Application.platform == RuntimePlatform.Android )
		{
			IgaworksUnityPluginAOS.InitPlugin();
			IgaworksUnityPluginAOS.Common.startApplication();
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// Android sessions are opened here and on resume, and closed on pause; this class makes no
		// session calls on iOS.
		if( Application.platform == RuntimePlatform.Android )
		{
			IgaworksUnityPluginAOS.Common.startSession();
		}
	}

	void OnApplicationPause( bool pause )
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			if( pause )
			{
				IgaworksUnityPluginAOS.Common.endSession();
			}
			else
			{
				IgaworksUnityPluginAOS.Common.startSession();
			}
		}
	}
	
	/// <summary>
	/// Goes through the once-only path, so LogOutGame is reported only on the first quit, not on
	/// every quit.
	/// </summary>
	protected override void OnApplicationQuit()
    {
        firstTimeExperience(ADBrixFirstTimeExperience.LogOutGame);
    }

    public void firstTimeExperience(string activityName)
    {
        // An unset key reads as 0, meaning not yet sent. On platforms other than iOS and Android
        // the event is only logged, yet it is still marked as sent.
        if (PlayerPrefs.GetInt(activityName, 0) == 0)
        {
			if( Application.platform == RuntimePlatform.IPhonePlayer )
			{
				IgaworksADPluginIOS.AdbrixFirstTimeExperience(activityName);
			}
			else if( Application.platform == RuntimePlatform.Android )
			{
				IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(activityName);
			}
			else
			{
				Constants.Log( "[ADBrix FirstTimeExperience] ", activityName );
			}
            PlayerPrefs.SetInt(activityName, 1);
        }
    }

    public void firstTimeExperience(ADBrixFirstTimeExperience val)
    {
        // Enhance50 is sent on the call after 50 counted calls and Enchant10 after 10; all other
        // values go straight to the once-only check.
        if (val == ADBrixFirstTimeExperience.Enhance50)
        {
            firstTimeExperienceCount(val, 50);
        }
        else if (val == ADBrixFirstTimeExperience.Enchant10)
        {
            firstTimeExperienceCount(val, 10);
        }
        else
        {
            firstTimeExperience(val.ToString());
        }
    }

    /// <summary>
    /// The count is stored under the same key that marks the event as sent. With count 10, the
    /// value goes 0 to 10 over ten calls, the eleventh call sends the event and stores count + 1,
    /// so it is not sent again.
    /// </summary>
    private void firstTimeExperienceCount(ADBrixFirstTimeExperience val, int count)
    {
        int curCount = PlayerPrefs.GetInt(val.ToString(), 0);
        if (curCount == count)
        {
            // The key is reset to 0 so the string overload below sees it as unsent. That overload
            // stores 1, which the next line replaces with count + 1 so later calls match neither
            // branch.
            PlayerPrefs.SetInt(val.ToString(), 0);
            firstTimeExperience(val.ToString());
            PlayerPrefs.SetInt(val.ToString(), count + 1);
        }
        else if (curCount < count)
        {
            PlayerPrefs.SetInt(val.ToString(), curCount + 1);
			Constants.Log( "[ADBrix FirstTimeExperience] ", val.ToString(), ", CurCount: ", curCount, ", Count: ", count );
        }
    }

    /// <summary>
    /// Unlike first-time events, this is reported on every call with no PlayerPrefs gate.
    /// </summary>
    public void retention(string activityName)
    {
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			IgaworksADPluginIOS.AdbrixRetention(activityName);
		}
		else if( Application.platform == RuntimePlatform.Android )
		{
			IgaworksUnityPluginAOS.Adbrix.retention(activityName);
		}
		else
		{
			Constants.Log( "[ADBrix Retention] ", activityName );
		}
    }

    public void retention(ADBrixRetention val)
    {
        retention(val.ToString());
    }

    /// <summary>
    /// On platforms other than iOS and Android this does nothing, not even log.
    /// </summary>
    public void buy(string activityName)
    {
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			IgaworksADPluginIOS.AdbrixBuy(activityName);
		}
		else if( Application.platform == RuntimePlatform.Android )
		{
			IgaworksUnityPluginAOS.Adbrix.buy(activityName);
		}
    }
}
