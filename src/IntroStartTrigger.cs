/*
 * Scripts the intro encounter, with three CustomTrigger volumes wired in Awake to show the
 * monsters, pause enemy AI and advance the tutorial. The monsters in monsterList start visible and
 * are hidden one second after Start. The show-up trigger plays a boss alert, waits 2.5 seconds,
 * re-enables the monsters one every 0.2 seconds and then plays an emoticon above tf_Amy. The
 * emoticon object is built once in Awake and kept hidden until then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.UI.Base;
using Script.UI.Tutorial;

public class IntroStartTrigger : MonoBehaviour 
{
    [SerializeField]
    private CustomTrigger triggerShowUp;
    [SerializeField]
    private CustomTrigger triggerPauseAI;
    [SerializeField]
    private CustomTrigger triggerResumeAI;

    [SerializeField]
    private List<GameObject> monsterList = new List<GameObject>();

    [SerializeField]
    private Transform tf_Amy;

    private tk2dSpriteAnimator animatorEmoticon;
    private GameObject goEmoticon;

    void Awake()
    {
        if(triggerShowUp != null)
            triggerShowUp.onTriggerEnter = onShowUpMonster;

        if (triggerPauseAI != null)
            triggerPauseAI.onTriggerEnter = onPauseAI;

        if (triggerResumeAI != null)
            triggerResumeAI.onTriggerEnter = onResumeAI;

        makeEmotion();
    }

	// Use this for initialization
	IEnumerator Start () 
    {
        yield return new WaitForSeconds(1f);

        for (int i = 0; i < monsterList.Count; ++i)
            CustomUtils.SetActive(monsterList[i], false);
	}	

    void onShowUpMonster(Collider ohter)
    {
		showSkillAlertEffect();
        // Started by name, so renaming showUpMonster breaks this call without a compile error.
        StartCoroutine("showUpMonster");
    }

    void onPauseAI(Collider ohter)
    {
        if (CharacterManager.Instance == null)
            return;
        
        CharacterManager.Instance.EnemyPause(true);
    }

    /// <summary>
    /// Despite its name, this advances the tutorial's step rather than touching enemy AI directly.
    /// </summary>
    void onResumeAI(Collider ohter)
    {
        if (UIManagerSingleton<TutorialUIManager>.Instance == null)
            return;

        UIManagerSingleton<TutorialUIManager>.Instance.NextStep();
    }

    void showSkillAlertEffect()
    {
        if (CharacterManager.Instance == null)
            return;

        if (CharacterManager.Instance.m_PlayerEffect == null)
            return;

        CharacterManager.Instance.m_PlayerEffect.BossSkillAlertEffect();
    }

    IEnumerator showUpMonster()
    {

        yield return new WaitForSeconds(2.5f);

        for (int i = 0; i < monsterList.Count; ++i)
        {
            CustomUtils.SetActive(monsterList[i], true);
            yield return new WaitForSeconds(0.2f);
        }

        // The enum value's name is used as the tk2d clip name, so E_Emoticon.Absurd must match a
        // clip called Absurd.
        playEmoticon(MultiTownManager.E_Emoticon.Absurd);
    }

    void makeEmotion()
    {
        // Guards against building a second emoticon; with no tf_Amy, none is made.
        if (goEmoticon != null)
            return;

        if (tf_Amy == null)
            return;

        goEmoticon = Instantiate(CharacterManager.Instance.GetEffects("Emoticon")) as GameObject;
        goEmoticon.transform.parent = tf_Amy;
        goEmoticon.transform.localPosition = new Vector3(0, -0.4f);
        goEmoticon.transform.localScale = Vector3.one;
        goEmoticon.name = "Emoticon";

        animatorEmoticon = goEmoticon.GetComponentInChildren<tk2dSpriteAnimator>();

        CustomUtils.SetActive(goEmoticon, false);
    }

    void playEmoticon(MultiTownManager.E_Emoticon emoticon)
    {
        CustomUtils.SetActive(goEmoticon, true);
        animatorEmoticon.Play(emoticon.ToString());
    }

}
