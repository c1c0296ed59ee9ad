using UnityEngine;
using MATSDK;

public class MATManager : NonCreateSingleton<MATManager>
{
	private string MAT_ADVERTISER_ID;
	private string MAT_CONVERSION_KEY;
	private string MAT_PACKAGE_NAME;

	void Awake ()
	{
		MAT_ADVERTISER_ID = "YOUR_MAT_ADVERTISER_ID";
		MAT_CONVERSION_KEY = "YOUR_MAT_CONVERSION_KEY";
		MAT_PACKAGE_NAME = "com.example.game";

		Constants.Log ("Awake called: " + MAT_ADVERTISER_ID );

		// If you don't have a package name other wise it will take the one in the file
		// Just call once before the other calls
		MATBinding.Init( MAT_ADVERTISER_ID , MAT_CONVERSION_KEY );
		// Init must come before the other binding calls, and MeasureSession runs last, after the
		// setup calls.
		MATBinding.SetPackageName( MAT_PACKAGE_NAME );
		MATBinding.SetFacebookEventLogging( true, false );
		// The wait for a deferred deep link is given in milliseconds.
		MATBinding.CheckForDeferredDeeplinkWithTimeout(750);		
		MATBinding.SetDelegate( true );

		// Record install or update (should be called first)
		MATBinding.MeasureSession();
	}

	public void tutorialComplete()
	{
		// A PlayerPrefs flag makes each event go out at most once per device, even across
		// different accounts.
		if( PlayerPrefs.GetInt( "MAT_tutorial_complete", 0 ) != 0 )
			return;

		PlayerPrefs.SetInt( "MAT_tutorial_complete", 1 );
		
		// The user id is set just before each event so the event is tied to the account that is
		// logged in at that moment.
		MATBinding.SetUserId(NonCreateSingleton<LoginManager>.Instance.LoginID);
		MATBinding.MeasureEvent ("tutorial_complete");
	}

	public void level5_achieved()
	{
		if( PlayerPrefs.GetInt( "MAT_level_achieved", 0 ) != 0 )
			return;

		PlayerPrefs.SetInt( "MAT_level_achieved", 1 );
		
		MATBinding.SetUserId(NonCreateSingleton<LoginManager>.Instance.LoginID);
		MATBinding.MeasureEvent ("level_achieved");
	}
}
