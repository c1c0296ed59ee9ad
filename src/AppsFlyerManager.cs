// Plain stand-in for the game's wrapper of its install-tracking SDK: each event the game reports is
// kept in TrackedEvents and logged; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyerManager : NonCreateSingleton<AppsFlyerManager>
{
	public readonly List<string> TrackedEvents = new List<string>();

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void create_character()
	{
		track("create_character");
	}

	public void level8_achieved()
	{
		track("level8_achieved");
	}

	public void purchase(string revenue)
	{
		track("purchase " + revenue);
	}

	private void track(string trackedEvent)
	{
		TrackedEvents.Add(trackedEvent);
		Constants.Log("Tracking: ", trackedEvent);
	}
}
