/*
 * Drives an experience-bar fill that can span several level-ups. SetExp sets both sliders to the
 * old level's fraction. If the level is unchanged, it fills to the new exp. Otherwise it fills the
 * bar to full and records the target level and exp, and each later onEnd call steps up one level,
 * empties the sliders and fills again: to full for a middle level, to the target exp on the last.
 * Needed exp comes from StatusDataManager, by pet level or by character level and job.
 */
using System;
using UnityEngine;
using Script.UI.Base;
using Script.Data.Enum;
using Script.Data.Manager;

public class ExpAnimation : UIIncreaseAnimationBase
{
    public bool isPet;
    [SerializeField]
    private UISlider slider1;
    [SerializeField]
    private UISlider slider2;
    /// <summary>
    /// Set only while a multi-level run from SetExp has not reached targetAniLevel; onEnd steps
    /// levels only while it is set.
    /// </summary>
    private bool isEndCheck;
    private int curAniLevel;
    private int targetAniLevel;
    private int targetExp;

    public Action OnExpAnimationEnd;
    public Action<int> OnLevelChange;

    protected override void Awake()
    {
        base.Awake();

        _labelType = E_LabelType.None;
        tweenTime = 0.65f;
    }

    protected override void setValue(int cur, int max)
    {
        base.setValue(cur, max);

        switch (_aniState)
        {
            case E_Animate.None:
            case E_Animate.Increase:
            case E_Animate.Decrease:
                _AnimationAfterStop(slider1, slider2);
                break;
        }
    }

    protected override void onEnd()
    {
        if (isEndCheck)
        {
            // Example: SetExp(3, 40, 5, 10) with 100 needed at level 3 starts at 0.4 and fills to
            // full; the first pass here moves to level 4 and fills it, the second reaches 5 and
            // fills to 10 of level 5's need.
            curAniLevel += 1;

            slider1.value = 0;
            slider2.value = 0;

            int max = 0;
            if (isPet)
            {
                max = StatusDataManager.Instance.GetPetNeedExp(curAniLevel);
            }
            else
            {
                max = StatusDataManager.Instance.GetNeedExp(curAniLevel, CharacterManager.Instance.CharacterJob.e_Job);
            }
            
            if (curAniLevel == targetAniLevel)
            {
                isEndCheck = false;
                setValue(targetExp, max);
            }
            else
            {
                setValue(max, max);                
            }

            // Fires on every level step of the run, not only the last.
            if (OnExpAnimationEnd != null)
            {
                OnExpAnimationEnd();
            }
        }

        // Runs on every call, even with no run pending, reporting the level currently shown.
        if (OnLevelChange != null)
        {
            OnLevelChange(curAniLevel);
        }
    }

    public void SetExp(int preLevel, int preExp, int curLevel, int curExp)
    {
        
        int preMax = 0;

        if (isPet)
        {
            preMax = StatusDataManager.Instance.GetPetNeedExp(preLevel);
        }
        else
        {
            preMax = StatusDataManager.Instance.GetNeedExp(preLevel, CharacterManager.Instance.CharacterJob.e_Job);
        }

        if (preMax == 0)
        {
            slider1.value = 0;
            slider2.value = 0;
        }
        else
        {
            slider1.value = (float)preExp / (float)preMax;
            slider2.value = (float)preExp / (float)preMax;
        }

        if (preLevel == curLevel)
        {
            if(!isPet && UIManagerSingleton<Script.UI.StageResult.StageResultUIManager>.Instance != null)
            {
                UIManagerSingleton<Script.UI.StageResult.StageResultUIManager>.Instance.ShowQuestEndNotice();
            }
            
            // The level is unchanged, so the old level's need is still the right maximum.
            setValue(curExp, preMax);
            isEndCheck = false;
            curAniLevel = curLevel;
        }
        else
        {
            curAniLevel = preLevel;
            targetAniLevel = curLevel;
            targetExp = curExp;

            setValue(preMax, preMax);
            isEndCheck = true;
        }
    }
}
