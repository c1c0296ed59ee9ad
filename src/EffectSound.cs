/*
 * Plays, stops or logs sound requests for its GameObject through the SoundManager singleton,
 * picking a clip name from playname by the float state. Awake caches the AudioSource and counts
 * the active entries of GameObjectCountList, and PlayEffect uses that count to cap how many times
 * it plays.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectSound : MonoBehaviour
{
	public float state;

	public List<string> playname = new List<string>();

	public List<GameObject> GameObjectCountList = new List<GameObject>();

	/// <summary>
	/// Number of plays granted since Awake; PlayEffect stops playing once this reaches activeCount.
	/// </summary>
	private int count;

	private int activeCount;

	private GameObject myGameObject;

	private AudioSource soruce;

	private GameObject myRootGameObject;

	private void Awake()
	{
		soruce = GetComponent<AudioSource>();
		myGameObject = base.gameObject;
		Init();
	}

	private void Init()
	{
		count = 0;
		activeCount = 0;
		foreach (GameObject gameObjectCount in GameObjectCountList)
		{
			if (gameObjectCount.activeSelf)
			{
				activeCount++;
			}
		}
	}

	private void PlayEffect()
	{
		if (myRootGameObject == null)
		{
			myRootGameObject = base.transform.root.gameObject;
		}
		if (soruce != null && DirectionSetting.Instance != null && !DirectionSetting.Instance.IsEndDirection)
		{
			// While a direction is running and an AudioSource is present, the call stops the first
			// clip on the root object instead of playing anything.
			SoundManager.Instance.StopManagedEffect(myRootGameObject, playname[0]);
		}
		else if ((int)state > -1 && playname.Count > (int)state)
		{
			if (GameObjectCountList.Count > 0)
			{
				// With 3 listed objects of which 2 were active at Awake, the first two calls play
				// and every later call returns here.
				if (activeCount <= count)
				{
					return;
				}
				count++;
			}
			SoundManager.Instance.PlayManagedEffect(myRootGameObject, playname[(int)state]);
		}
		else
		{
			Constants.LogError("스테이트 값이 맞지 않습니다");
		}
	}

	private void PlayBGM()
	{
		if ((int)state > -1 && playname.Count > (int)state)
		{
			SoundManager.Instance.PlayBgm(playname[(int)state]);
		}
		else
		{
			Constants.LogError("스테이트 값이 맞지 않습니다");
		}
	}

	private void StopBGM()
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.StopBgm();
		}
	}
}
