/*
 * Test scene component for trying cross-fade settings on a preview character of each class. Awake
 * loads three lists of CrossFadeTestData from Resources and hooks up the popup and its play,
 * update and mode buttons. Start then builds a fighter character, waits a second, fills the popup
 * and starts the idle loop. The mode button switches job, character and list, and the play button
 * plays the chosen name with its entry's fade setting. OnDisable writes all three lists back to
 * their data files, so changes made to them while running are kept.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// One cross-fade entry keyed by animation name. The parameterless constructor gives a 0.3-second
/// cross fade, and the named constructor gives a plain play with zero fade, which
/// CrossFadeDataManager returns when no entry matches.
/// </summary>
[System.Serializable]
public class CrossFadeTestData
{
	public string AnimationName;
	public float FadeLength = 0.3f;
	public bool IsCrossFade = true;

	public CrossFadeTestData() { }

	public CrossFadeTestData(string animationName)
	{
		AnimationName = animationName;
		FadeLength = 0;
		IsCrossFade = false;
	}
}

public class CrossFadeTestManager : MonoBehaviour
{
	/// <summary>
	/// The values 0 to 2 select the list in UpdateData, in the play handler and in
	/// CrossFadeDataManager.GetCrossFadeData.
	/// </summary>
	public enum CharacterMode : int
	{
		Fighter = 0,
		Magician,
		Thief,
	}

	/// <summary>
	/// Public, so it can be edited in the Inspector. Awake replaces this empty list with the loaded
	/// one, and OnDisable saves whatever the list holds at that time.
	/// </summary>
	public List<CrossFadeTestData> FighterAnimationNameList = new List<CrossFadeTestData>();
	public List<CrossFadeTestData> MagicianAnimationNameList = new List<CrossFadeTestData>();
	public List<CrossFadeTestData> ThiefAnimationNameList = new List<CrossFadeTestData>();

	FriendData fd = null;
	GameObject playerGO = null;
	private UnityEngine.Animation ani = null;
	/// <summary>
	/// Finds the legacy Animation component on the first child of the object tagged UIPlayer. The
	/// field is set before UpdateAni runs, so the Ani reads inside UpdateAni reuse the component
	/// just found.
	/// </summary>
	public Animation Ani
	{
		get
		{
			if (ani == null)
			{
				ani = GameObject.FindWithTag("UIPlayer").transform.GetChild(0).animation;
				UpdateAni();
			}
			return ani;
		}
		set
		{
			ani = value;
		}
	}
	UIPopupList uiPopupList = null;
	UILabel modeButtonLabel = null;
	UILabel popupListLabel = null;

	/// <summary>
	/// Starts as Fighter (0), which matches the character Start builds.
	/// </summary>
	CharacterMode charMode;

	void Awake()
	{
		// The shipped lists, read through Resources as CrossFadeDataManager reads them.
		FighterAnimationNameList = BinarySerializeHelper.DeserializeBinaryBytes<List<CrossFadeTestData>>(Resources.Load<TextAsset>("Data/CrossFade/FighterCrossFadeData").bytes);
		MagicianAnimationNameList = BinarySerializeHelper.DeserializeBinaryBytes<List<CrossFadeTestData>>(Resources.Load<TextAsset>("Data/CrossFade/MagicianCrossFadeData").bytes);
		ThiefAnimationNameList = BinarySerializeHelper.DeserializeBinaryBytes<List<CrossFadeTestData>>(Resources.Load<TextAsset>("Data/CrossFade/ThiefCrossFadeData").bytes);

		uiPopupList = GameObject.Find("AnimationName Popup List").GetComponent<UIPopupList>();
		popupListLabel = uiPopupList.GetComponentInChildren<UILabel>();

		UIEventListener.Get(GameObject.Find("AnimationName Popup Play Button")).onClick = onClickedPlayButton;
		UIEventListener.Get(GameObject.Find("AnimationName Popup DataUpdate Button")).onClick = onClickedUpdateDataButton;

		var modeButtonGO = GameObject.Find("AnimationName Popup Mode Button");
		UIEventListener.Get(modeButtonGO).onClick = onClickedModeButton;
		modeButtonLabel = modeButtonGO.GetComponentInChildren<UILabel>();
	}

	/// <summary>
	/// Runs as a coroutine after Awake, so the lists are already loaded. UpdateData and UpdateAni
	/// run only after a one-second wait that follows character creation.
	/// </summary>
	IEnumerator Start()
	{
		Debug.LogWarning("리소스 로딩중이므로 멈출 수 있습니다.");

		playerGO = GameObject.FindWithTag("UIPlayer");
		fd = playerGO.GetComponent<FriendData>();

		// The same job, cleared equipment and item 1 that the mode button applies for Fighter, so
		// the first character matches charMode's default.
		fd.CharacterJob = Script.GameSystem.Job.BaseJob.E_Job.Knight;
		fd.Clear();
		fd.AddEquipItem(1);

		CharacterManager.Instance.CreateCharacterWithFriendData(playerGO, false, true, null);

		yield return new WaitForSeconds(1);

		UpdateData();
		UpdateAni();
		Debug.LogWarning("리소스 로딩이 끝났습니다.");
	}

	/// <summary>
	/// Every clip plays once by default, while Idle_btl loops on layer -1, below the default layer
	/// 0. Clips started by the play button therefore take over, and the idle shows again when they
	/// end.
	/// </summary>
	void UpdateAni()
	{
		Ani.wrapMode = WrapMode.Once;
		Ani["Idle_btl"].wrapMode = WrapMode.Loop;
		Ani["Idle_btl"].layer = -1;
		Ani.Play("Idle_btl");
	}

	/// <summary>
	/// The mode label text written here is what onClickedModeButton reads to pick the next mode.
	/// </summary>
	void UpdateData()
	{
		Constants.Log("UpdateData");

		switch (charMode)
		{
			case CharacterMode.Fighter:
				modeButtonLabel.text = "전사 모드";
				uiPopupList.items.Clear();

				foreach (CrossFadeTestData data in FighterAnimationNameList)
					uiPopupList.items.Add(data.AnimationName);

				popupListLabel.text = "전사 CrossFade 애니 이름";

				break;

			case CharacterMode.Magician:
				modeButtonLabel.text = "법사 모드";
				uiPopupList.items.Clear();

				foreach (CrossFadeTestData data in MagicianAnimationNameList)
					uiPopupList.items.Add(data.AnimationName);

				popupListLabel.text = "법사 CrossFade 애니 이름";

				break;

			case CharacterMode.Thief:
				modeButtonLabel.text = "도적 모드";
				uiPopupList.items.Clear();

				foreach (CrossFadeTestData data in ThiefAnimationNameList)
					uiPopupList.items.Add(data.AnimationName);

				popupListLabel.text = "도적 CrossFade 애니 이름";
				break;
		}
	}

	/// <summary>
	/// Writes to the same Resources files that Awake reads.
	/// </summary>
	void OnDisable()
	{
		BinarySerializeHelper.SerializeBinary(Application.dataPath + "/Dragonica/Resources/Data/CrossFade/FighterCrossFadeData.bytes", FighterAnimationNameList);
		BinarySerializeHelper.SerializeBinary(Application.dataPath + "/Dragonica/Resources/Data/CrossFade/MagicianCrossFadeData.bytes", MagicianAnimationNameList);
		BinarySerializeHelper.SerializeBinary(Application.dataPath + "/Dragonica/Resources/Data/CrossFade/ThiefCrossFadeData.bytes", ThiefAnimationNameList);
	}

	void onClickedPlayButton(GameObject go)
	{
		// Picks the entry whose name equals the popup's current value. If no entry matches,
		// crossFadeData stays null and nothing plays.
		CrossFadeTestData crossFadeData = null;

		switch (charMode)
		{
			case CharacterMode.Fighter:
				crossFadeData = FighterAnimationNameList.Find(data => 
				{
					if (data.AnimationName == uiPopupList.value)
						return true;
					return false;
				});
				break;

			case CharacterMode.Magician:
				crossFadeData = MagicianAnimationNameList.Find(data =>
				{
					if (data.AnimationName == uiPopupList.value)
						return true;
					return false;
				});
				break;

			case CharacterMode.Thief:
				crossFadeData = ThiefAnimationNameList.Find(data =>
				{
					if (data.AnimationName == uiPopupList.value)
						return true;
					return false;
				});

				break;
		}

		if (crossFadeData != null)
		{
			// The indexer yields null when no state has that name. If Name_finish exists, Name
			// starts at once and Name_finish is queued after it, either faded over FadeLength or
			// played plainly. Otherwise Name is cross-faded in immediately or queued after the
			// current clip.
			if(Ani[crossFadeData.AnimationName + "_finish"] != null)
			{
				Ani.Play(crossFadeData.AnimationName);

				if (crossFadeData.IsCrossFade)
					Ani.CrossFadeQueued(crossFadeData.AnimationName + "_finish", crossFadeData.FadeLength);
				else
					Ani.PlayQueued(crossFadeData.AnimationName + "_finish");
			}
			else
			{
				if (crossFadeData.IsCrossFade)
					Ani.CrossFadeQueued(crossFadeData.AnimationName, crossFadeData.FadeLength, QueueMode.PlayNow);
				else
					Ani.PlayQueued(crossFadeData.AnimationName);
			}
		}
	}

	/// <summary>
	/// Cycles Fighter, Magician, Thief and back, based on the label text that UpdateData wrote; any
	/// other text falls back to Fighter. Each step sets the job, clears equipment, adds that mode's
	/// item and rebuilds the character before restarting the idle and refreshing the popup.
	/// </summary>
	void onClickedModeButton(GameObject go)
	{
		if (modeButtonLabel != null)
		{
			if (modeButtonLabel.text == "전사 모드")
			{
				charMode = CharacterMode.Magician;
				fd.CharacterJob = Script.GameSystem.Job.BaseJob.E_Job.Mage;
				fd.Clear();
				fd.AddEquipItem(2);
			}
			else if (modeButtonLabel.text == "법사 모드")
			{
				charMode = CharacterMode.Thief;
				fd.CharacterJob = Script.GameSystem.Job.BaseJob.E_Job.Rogue;
				fd.Clear();
				fd.AddEquipItem(3);
			}
			else
			{
				charMode = CharacterMode.Fighter;
				fd.CharacterJob = Script.GameSystem.Job.BaseJob.E_Job.Knight;
				fd.Clear();
				fd.AddEquipItem(1);
			}

			CharacterManager.Instance.CreateCharacterWithFriendData(playerGO, false, true, null);
			UpdateAni();
			UpdateData();
		}
	}

	/// <summary>
	/// Shows list edits made while running in the popup without changing mode.
	/// </summary>
	void onClickedUpdateDataButton(GameObject go)
	{
		UpdateData();
	}
}
