/*
 * Runs a scenario dialog as a Unity singleton: SetScenario picks a list of DialogData by scene,
 * mission and area from tables cached from ScenarioDataManager in Start, builds the dialog UI from
 * a prefab through ShowDialog, and NextDialog then shows one line per call. Screen clicks call
 * NextDialog, which stops a running typing effect, advances to the next line, plays out an
 * illustration's disappear animation, or ends the scenario after the last line. textIndex,
 * isEndDialog, isAniPlay and isTouchAble are the shared state that gates these calls, and
 * EndScenario and the skip button reset it and destroy the UI. The UI part fields stay null until
 * ShowDialog(true) has run, so NextDialog returns without effect until SetScenario has built them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Script.GameSystem.Manager;
using Script.GameSystem.Job;
using Script.Data.Manager;

public class DialogManager : MonoBehaviour
{
	/// <summary>
	/// Seconds during which screen clicks are ignored after a click that stops the typing effect;
	/// see touchEvent.
	/// </summary>
	public float DialogTouchDelayTime = 1f;

	//Constant Information Part
	private const string UIPrefabPath = "Public/UI/Dialog/Dialog UI";
	/// <summary>
	/// Folder prefix joined with image names from the character and illustration tables to load
	/// textures.
	/// </summary>
	private const string UITexturePath = "Public/UI/Dialog/DialogImage/";

	//Script Variable Part
	private static DialogManager instance;
	/// <summary>
	/// Index of the line currently shown in dialogDataList; -1 means none yet, so the first
	/// NextDialog moves it to 0.
	/// </summary>
	private int textIndex;

	/// <summary>
	/// Scene name to mission table, built once in Start by ScenarioDataManager.GetScenarioDic;
	/// SetScenario walks it scene, then mission, then area.
	/// </summary>
	private Dictionary<string, ScenarioData.Mission> dialogDataDic;
	/// <summary>
	/// Lines of the running scenario, in the order NextDialog shows them.
	/// </summary>
	private List<DialogData> dialogDataList;

	private Dictionary<int, ScenarioCharacterData> scenarioCharacterDataDic;
	private Dictionary<int, ScenarioIllustData> scenarioIllustDataDic;

	private UIPanel DialogCenter;
	private UIPanel DialogLeft;
	private UIPanel DialogRight;
	private GameObject dialogObj;
	private UILabel dialogLabel;
	private UILabel LeftNameLabel;
	private UILabel RightNameLabel;
	private GameObject RightNameLabelGO;
	private UITexture LeftChaSprite;
	private UITexture RightChaSprite;
	private UITexture IllustSprite;
	private GameObject LeftChaSpriteGO;
	private GameObject RightChaSpriteGO;
	private GameObject IllustPanelGO;
	private TypingEffect typingEffect;
	private Animation IllustPanelAni;
	/// <summary>
	/// True while IllustDisappear waits on the disappear clip; NextDialog returns at once while it
	/// is set, so a click can neither start a second coroutine nor skip ahead.
	/// </summary>
	private bool isAniPlay;

	/// <summary>
	/// Starts true so the first SetScenario is accepted; set false while a scenario runs and true
	/// again by EndScenario.
	/// </summary>
	private bool isEndDialog = true;

	/// <summary>
	/// Cleared for DialogTouchDelayTime by touchEvent; onClickedScreen ignores clicks while it is
	/// false.
	/// </summary>
	private bool isTouchAble = true;

	/// <summary>
	/// Reused buffer for the textIndex error message.
	/// </summary>
	StringBuilder sb = new StringBuilder();

	/// <summary>
	/// Gray tint put on the portrait that is not speaking, or on both while an illustration shows.
	/// </summary>
	private Color disableColor = new Color(0.5f, 0.5f, 0.5f);

	private DialogManager()
	{
		// IsShow starts false; ShowDialog sets it true only when it builds the UI.
		IsShow = false;
	}

    /// <summary>
    /// Cleared in OnApplicationQuit so Instance stops searching the scene during shutdown.
    /// </summary>
    private static bool Enable = true;

	/* Instance Point */
	public static DialogManager Instance
	{
		get
		{
            if (Enable && null == instance)
            {
				// Falls back to a scene search when Awake has not yet stored an instance; after
				// quit Instance returns null.
				instance = FindObjectOfType(typeof(DialogManager)) as DialogManager;
			}

			return instance;
		}
	}
    void OnApplicationQuit()
    {
        Enable = false;
        instance = null;
    }

	/* Application Start Point */
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			// A second manager destroys its whole root object, not just this component, so one
			// manager stays alive.
			Destroy(transform.root.gameObject);
			return;
		}
	}

	public bool IsEndDialog { get { return this.isEndDialog; } }

    public bool IsShow { get; set; }

	void Start()
	{
		textIndex = -1;
		// The three tables are read once here, so data that ScenarioDataManager loads later is not
		// seen by this manager.
		ScenarioDataManager scenario = ScenarioDataManager.Instance;
		dialogDataDic = scenario.GetScenarioDic();
		scenarioCharacterDataDic = scenario.GetCharacterDic();
		scenarioIllustDataDic = scenario.GetIllustDic();
	}

	/// <summary>
	/// Empties the labels and hides both portraits and the illustration panel on a freshly built
	/// UI, so nothing shows before the first NextDialog fills it.
	/// </summary>
	private void Init()
	{
		dialogLabel.text = string.Empty;
		RightNameLabel.text = string.Empty;
		LeftNameLabel.text = string.Empty;


		LeftChaSpriteGO.SetActive(false);
		RightChaSpriteGO.SetActive(false);
		IllustPanelGO.SetActive(false);

	}

	#region Scenario Function
    public void SetScenario(string SceneName, string MissionName, string AreaName)
    {
        // A call while a scenario runs is logged and ignored rather than replacing it.
        if ( !IsEndDialog)
        {
            Constants.Log("현재 Dialog가 아직 끝나지 않았습니다.", SceneName, ", ", MissionName, ", ", AreaName);
            return;
        }

        // Each of the three lookups logs the bad name plus every valid key at that level and
        // returns without touching the UI.
        if (! dialogDataDic.ContainsKey(SceneName))
        {
            Constants.Log("잘못된 씬 이름입니다. ", SceneName);
            foreach (var key in dialogDataDic.Keys)
            {
                Constants.Log(key);
            }
            return;
        }

        if ( !dialogDataDic[SceneName].MissionDic.ContainsKey(MissionName))
        {
            Constants.Log("잘못된 미션 이름입니다. ", MissionName);
            foreach (var key in dialogDataDic[SceneName].MissionDic.Keys)
            {
                Constants.Log(key);
            }
            return;
        }

        if ( !dialogDataDic[SceneName].MissionDic[MissionName].AreaDic.ContainsKey(AreaName))
        {
            Constants.Log("잘못된 영역 이름입니다. ", AreaName);
            foreach (var key in dialogDataDic[SceneName].MissionDic[MissionName].AreaDic.Keys)
            {
                Constants.Log(key);
            }
            return;
        }

        this.dialogDataList = dialogDataDic[SceneName].MissionDic[MissionName].AreaDic[AreaName];
        // Reset so NextDialog advances to index 0; ShowDialog must run first because NextDialog
        // returns early while IllustPanelGO is null.
        textIndex = -1;
        ShowDialog(true);
        isEndDialog = false;
        NextDialog();
    }
	#endregion

	/// <summary>
	/// Plays the illustration's disappear clip, polls each frame until it stops, hides the panel,
	/// then calls NextDialog so the line after the illustration follows from the same click.
	/// </summary>
	private IEnumerator IllustDisappear()
    {
        if (IllustPanelAni != null)
        {
            isAniPlay = true;
            IllustPanelAni.Play("Dialog Illustration Disappear");

            // Rechecked each frame because EndScenario can destroy the UI while the clip plays.
            while (IllustPanelAni != null && IllustPanelAni.isPlaying)
            {
                yield return null;
            }

            if (IllustPanelGO != null)       
            {
                IllustPanelGO.SetActive(false);
            }
            isAniPlay = false;
            NextDialog();
        }
        else
        {
            Constants.Log("일러스트가 null이에요");
        }
    }

	/// <summary>
	/// Called per click. Returns while an animation plays or before the UI exists, closes a shown
	/// illustration first, and otherwise compares textIndex with dialogDataList.Count - 1. Example
	/// with 3 lines: textIndex -1, 0 and 1 are below 2, so those calls step to 0, 1 and 2 when
	/// typingEffect.IsEndTyping is false; at 2 the last-line branch applies. An empty list gives
	/// Count - 1 = -1, equal to the starting textIndex, so it goes straight to the last-line
	/// branch.
	/// </summary>
	public void NextDialog()
	{
		if(isAniPlay)
		{
			return;
		}
		if (IllustPanelGO == null)
		{
			return;
		}
        // An illustration line stays on screen until the next click; that click only starts
        // IllustDisappear, which calls back here once the panel is hidden.
        if (IllustPanelGO.activeSelf)
        {
            StartCoroutine(IllustDisappear());
            return;
        }

		if (dialogDataList != null && dialogObj != null)
		{
            if (dialogDataList.Count - 1 > textIndex)
            {
                // When IsEndTyping is true the click does not advance; the else branch stops the
                // effect and starts the touch delay instead.
                if (!typingEffect.IsEndTyping)
                {
                    textIndex++;

                    if (dialogDataList.Count > textIndex && textIndex >= 0)
                    {
                        DialogData nextData = dialogDataList[textIndex];

                        // IllustTag -1 marks a line with no illustration, and a tag missing from
                        // the illust table falls through to the text path. An illustration line
                        // leaves the dialog label and name as they were and grays both portraits.
                        if (nextData.IllustTag != -1 && scenarioIllustDataDic.ContainsKey(nextData.IllustTag))
                        {
                            IllustPanelGO.SetActive(true);

                            IllustSprite.mainTexture = BundlePatchManager.Instance.ResourcesLoad<Texture>(UITexturePath + scenarioIllustDataDic[nextData.IllustTag].illustImg);
                            IllustSprite.MakePixelPerfect();
                            LeftChaSprite.color = disableColor;
                            RightChaSprite.color = disableColor;
                        }
                        else
                        {
                            dialogLabel.text = nextData.DialogText;
                            typingEffect.StartEffect();

                            // A line whose CharacterTag is missing from the character table still
                            // gets its text but keeps the previous portraits and name.
                            if (scenarioCharacterDataDic.ContainsKey(nextData.CharacterTag))
                            {
                                // Position 1 draws the right portrait and 0 the left; -1 is logged
                                // as an error; any other value only sets the name and hides the
                                // right name label.
                                if (nextData.Position != -1)
                                {
                                    string label_name = scenarioCharacterDataDic[nextData.CharacterTag].charName;
                                    bool isMainChar = scenarioCharacterDataDic[nextData.CharacterTag].isMainChar;
                                    string imagename = scenarioCharacterDataDic[nextData.CharacterTag].imageName;
                                    if(isMainChar)
                                    {
                                        // For the main character the saved player name replaces
                                        // the table name, and the image name is adjusted to the
                                        // player's job.
                                        label_name = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.UserName;

                                        // Offset of the character just after "Img_Player"; for
                                        // "Img_Player1" it is 0 + 10 = 10, the position of the
                                        // character replaced below.
                                        int player_keyward = imagename.IndexOf("Img_Player") + "Img_Player".Length;

                                        // Knight keeps the table's image name; Mage swaps that one
                                        // character for "2" and Rogue for "3", so "Img_Player1"
                                        // becomes "Img_Player2" or "Img_Player3".
                                        switch (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Job)
                                        {
                                            case BaseJob.E_Job.Knight:
                                                    break;
                                            case BaseJob.E_Job.Mage:
                                                    imagename = imagename.Remove(player_keyward,1).Insert(player_keyward,"2");
                                                break;
                                            case BaseJob.E_Job.Rogue:
                                                    imagename = imagename.Remove(player_keyward,1).Insert(player_keyward,"3");
                                                break;
                                            default:
                                                Constants.Log("정의되지 않은 직업입니다.");
                                                break;
                                        }
                                    }
                                    // Both positions write the speaker's name to the left label;
                                    // the right name label is hidden below.
                                    LeftNameLabel.text = label_name;

                                    if (nextData.Position == 1)
                                    {
                                        // Tests the table's image name, not the job-adjusted one;
                                        // "NONE" hides the portrait instead of loading a texture.
                                        if (scenarioCharacterDataDic[nextData.CharacterTag].imageName == "NONE")
                                        {
                                            RightChaSpriteGO.SetActive(false);
                                        }
                                        else
                                        {
                                            RightChaSprite.mainTexture = BundlePatchManager.Instance.ResourcesLoad<Texture>(UITexturePath + imagename);
                                            RightChaSprite.MakePixelPerfect();
                                            RightChaSpriteGO.SetActive(true);
                                        }

                                        // The speaking side is drawn white and the other side
                                        // gray.
                                        LeftChaSprite.color = disableColor;
                                        RightChaSprite.color = Color.white;
                                    }
                                    else if (nextData.Position == 0)
                                    {
                                        if (scenarioCharacterDataDic[nextData.CharacterTag].imageName == "NONE")
                                        {
                                            LeftChaSpriteGO.SetActive(false);
                                        }
                                        else
                                        {
                                            LeftChaSprite.mainTexture = BundlePatchManager.Instance.ResourcesLoad<Texture>(UITexturePath + imagename);

                                            // Sets a full-width uvRect and assigns it again after
                                            // MakePixelPerfect, so the left portrait ends with
                                            // that full-width rect.
                                            var uvrect = LeftChaSprite.uvRect;
                                            uvrect.width = 1f;
                                            LeftChaSprite.uvRect = uvrect;

                                            LeftChaSprite.MakePixelPerfect();

                                            LeftChaSprite.uvRect = uvrect;
                                            LeftChaSpriteGO.SetActive(true);
                                        }

                                        LeftChaSprite.color = Color.white;
                                        RightChaSprite.color = disableColor;
                                    }
                                    
                                    RightNameLabelGO.SetActive(false);
                                }
                                else
                                {
                                    Constants.LogError("Position is Null");
                                }

                                if (scenarioCharacterDataDic[nextData.CharacterTag].imageName == "NONE")
                                {
                                    Constants.Log("image is NONE: ", scenarioCharacterDataDic[nextData.CharacterTag].charName);
                                }
                            }
                            else
                            {
                                Constants.LogError("Character Tag is null");
                            }
                        }
                    }
                }
                else
                {
                    // A click here stops the effect and opens the touch delay; stopping the named
                    // coroutine before restarting it makes the delay count from this click.
                    typingEffect.StopEffect();
                    StopCoroutine("touchEvent");
                    StartCoroutine("touchEvent");
                }
            }
            else if (dialogDataList.Count - 1 == textIndex)
            {
                // On the last line a click ends the scenario when IsEndTyping is false and
                // otherwise only stops the effect, so another click is needed to close.
                if (!typingEffect.IsEndTyping)
                {
                    EndScenario();
                }
                else
                {
                    typingEffect.StopEffect();
                }
            }
            else
            {                
                // Reached only when textIndex is past the last line; it is logged and nothing
                // changes.
                sb.Length = 0;
                sb.Append("textIndex Error (textIndex: ");
                sb.Append(textIndex);
                sb.Append(")");
                Constants.Log(sb.ToString());
            }
        }
        else
        {
            Constants.LogError("dialogDataList is null");
            Constants.LogError("first run SetScenario check");
        }
	}

	/// <summary>
	/// Marks the scenario ended so SetScenario accepts a new one, resets textIndex and destroys the
	/// UI; the skip button calls it too.
	/// </summary>
	public void EndScenario()
	{
		isEndDialog = true;
		textIndex = -1;

		ShowDialog(false);
	}

	#region Dialog UI Function
	/// <summary>
	/// true builds the UI once from the prefab and caches its parts, doing nothing if it already
	/// exists; false destroys it and clears dialogObj so the next show builds it afresh.
	/// </summary>
	public void ShowDialog(bool enable)
	{
		if (enable)
		{
			if (dialogObj == null)
            {
                IsShow = true;
                dialogObj = BundlePatchManager.Instance.ResourcesLoadAndInstantiate<GameObject>(UIPrefabPath);

                // Because of Shader drawcall count problem
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                {
                    // Only in the Unity editor: sprite atlas materials whose shader name contains
                    // "Transparent Colored" are switched to the "Unlit/Transparent Colored" shader
                    // found by name.
                    var skillinfoTest = dialogObj.GetComponentsInChildren<UISprite>();
                    foreach (var slot in skillinfoTest)
                    {
                        if (slot.atlas.spriteMaterial.shader.name.Contains("Transparent Colored"))
                        {
                            slot.atlas.spriteMaterial.shader = Shader.Find("Unlit/Transparent Colored");
                        }
                    }
                }

                // Panels are matched by GameObject name; DialogCenterPanel, DialogLeftPanel,
                // DialogRightPanel and IllustrationPanel must exist in the prefab because the code
                // below reads their children.
                var panels = dialogObj.GetComponentsInChildren<UIPanel>();
				foreach(var panel in panels)
				{
					string panelName = panel.name;
					switch (panelName)
					{
						case "DialogCenterPanel":
							DialogCenter = panel;
							break;
						case "DialogLeftPanel":
							DialogLeft = panel;
							break;
						case "DialogRightPanel":
							DialogRight = panel;
							break;
						case "IllustrationPanel":
							IllustPanelGO = panel.gameObject;
							IllustPanelAni = IllustPanelGO.animation;
							break;
						case "DialogSkipPanel":
							UIEventListener.Get(panel.transform.FindChild("Sprite (DialogSkip)").gameObject).onClick
							    = onClickedDialogSkip;
							break;
					}
				}

				#region DialogCenterPanel Setting
				Transform tr = DialogCenter.transform;
                dialogLabel = tr.FindChild("DialogLabel").GetComponent<UILabel>();

                // The typing effect sits on the dialog label's own GameObject.
                typingEffect = dialogLabel.GetComponent<TypingEffect>();


                // Clicks on the center panel advance the dialog through onClickedScreen.
                UIEventListener.Get(DialogCenter.gameObject).onClick = onClickedScreen;
				#endregion

				#region DialogLeftPanel Setting
				tr = DialogLeft.transform;
                LeftNameLabel = tr.FindChild("DialogNameLeftLabel").GetComponent<UILabel>();
                LeftChaSprite = tr.FindChild("AnchorSprite").FindChild("DialogCharacterLSprite").GetComponent<UITexture>();
                LeftChaSpriteGO = LeftChaSprite.gameObject;
				#endregion

				#region DialogRightPanel Setting
				tr = DialogRight.transform;
                RightNameLabel = tr.FindChild("DialogNameRightLabel").GetComponent<UILabel>();
                RightNameLabelGO = RightNameLabel.gameObject;
                RightChaSprite = tr.FindChild("AnchorSprite").FindChild("DialogCharacterRSprite").GetComponent<UITexture>();
                RightChaSpriteGO = RightChaSprite.gameObject;
				#endregion

				#region DialogIllustPanel Setting
                // The illustration texture is the child named DialogCharacterRSprite under the
                // illustration panel.
                IllustSprite = IllustPanelGO.transform.FindChild("DialogCharacterRSprite").GetComponent<UITexture>();
                #endregion

                // Runs only on a fresh build, so each reopened dialog starts with empty labels and
                // hidden portraits.
                Init();
			}
		}
		else
		{
			if (dialogObj != null)
			{
                IsShow = false;
                Destroy(dialogObj);
                dialogObj = null;
			}
		}
	}

	/// <summary>
	/// In the three intro direction scenes skipping also loads Direction_Intro04 with a fade; in
	/// every scene it ends the scenario.
	/// </summary>
	private void onClickedDialogSkip(GameObject go)
	{
		if( LoadingManager.loadedLevelName == "Direction_Intro01" ||
		    LoadingManager.loadedLevelName == "Direction_Intro02" ||
		    LoadingManager.loadedLevelName == "Direction_Intro03")
		{
			LoadingManager.Instance.LoadLevel("Direction_Intro04", E_FADE_EFFECT.FadeInOut);
		}
		EndScenario();
	}

	private void onClickedScreen(GameObject go)
	{
		// Clicks during the touch delay are dropped entirely.
		if(isTouchAble)
		{
			NextDialog ();
            // Read after NextDialog, so it sees the typing state that call left.
            if (typingEffect.IsEndTyping)
            {
                // 대화가 끝난경우에만 사운드 재생
                SoundManager.Instance.PlayEffect("Effect/UI/button(rollover)");
            }
        }
	}

	/// <summary>
	/// Started by name from NextDialog so StopCoroutine("touchEvent") can cancel an earlier run; it
	/// blocks clicks for DialogTouchDelayTime seconds of scaled time, as WaitForSeconds counts.
	/// </summary>
	private IEnumerator touchEvent()
	{
		isTouchAble = false;
		yield return new WaitForSeconds(DialogTouchDelayTime);
		isTouchAble = true;
	}
	#endregion
}
