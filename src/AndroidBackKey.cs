/*
 * Handles the Escape (Android back) key for the whole session and also listens for enemy deaths.
 * Escape is ignored while loading or while the web view or terms UI exists. Otherwise, if
 * isCheckBack allows it, the most recently added back-key action runs; if not, a quit dialog is
 * shown. The object survives scene loads, so onBackKeyList and isShow persist, and isShow is
 * cleared on reaching the title scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.Data.Quest;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Battle;
using Script.UI.Terms;
using Script.UI.Webview;
using Sfs2X.Entities.Data;
using UnityEngine;

public class AndroidBackKey : MonoBehaviour
{
    private bool isShow;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Because the object is kept across scenes, this single subscription receives every enemy
        // death.
        EnemyAttack.OnDie += new EnemyAttack.EnemyDieEvent(onDie);
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
            if (LoadingManager.IsVisible == true)
            {
                return;
            }

            if (UIManagerSingleton<WebViewUIManager>.IsCreated == true ||
                UIManagerSingleton<TermsUIManager>.IsCreated == true)
            {
                return;
            }

            // Only the last entry runs, and it is not removed here, so it keeps getting the key
            // until RemoveEvent is called on it.
            if (isCheckBack() == true && onBackKeyList.Count > 0)
            {
                CustomUtils.Execute(onBackKeyList[onBackKeyList.Count - 1]);
                return;
            }

            showDialog();

            return;
        }
    }
    
    void OnLevelWasLoaded(int level)
    {
        if(LoadingManager.LevelIsTitle)
        {
            isShow = false;
        }
    }



	/// <summary>
	/// 타이틀에서는 그냥 종료. 그 외에는 종료 할 때 팝업 창 띄우기
	/// </summary>
	/// <returns><c>true</c>, if check back was ised, <c>false</c> otherwise.</returns>
	private bool isCheckBack()
	{
		// Returning false skips the registered handlers and goes straight to the quit dialog. That
		// happens on the title scene, while the loading indicator shows, during a tutorial, and in
		// raid or PvP battles.
		if(LoadingManager.LevelIsTitle) 
		{
			return false;
		}
		
		if(GlobalLoadingPig.IsShow == true)
		{
			return false;
		}

		bool isTutorial = NonCreateSingleton<TutorialManager>.Instance != null ? NonCreateSingleton<TutorialManager>.Instance.NowTutorial != E_TutorialType.NONE : false;
		if(isTutorial == true)
		{
			return false;
		}
		
		if (UIManagerSingleton<BattleUIManager>.Instance != null)
		{
			QuestData data = NonCreateSingleton<StageManager>.Instance != null ? NonCreateSingleton<StageManager>.Instance.mQuestData : null;
			if(data != null)
			{
				if(data.DungeonType == QuestDungeonType.RAID_DUNGEON)
				{
					return false;
				}
				if(data.DungeonType == QuestDungeonType.PVP_DUNGEON)
				{
					return false;
				}
			}
		}
		
		return true;
	}


    private void showDialog()
    {
        // isShow stops repeated presses from stacking dialogs, and each button callback clears it.
        // The callbacks are passed as class and method name strings, so those strings must track
        // the method names.
        if (isShow == false)
        {
            isShow = true;
            MDNManager.Instance.ShowDialog(
                "Quit",
                "Game Quit?",
                "Yes",
                "No",
                GetType().Name,
                "onClickedYes",
                "onClickedNo"
            );
        }
    }

    private void onClickedYes()
    {
        Application.Quit();
        isShow = false;
    }

    private void onClickedNo()
    {
        isShow = false;
    }
    
    
    
    private int point;
    public int val;
    private bool isVi;

    /// <summary>
    /// Only player kills count. A skill kill that knocks down adds a point, while a non-skill kill
    /// starts next with its count.
    /// </summary>
    private void onDie(bool isPlayer, bool isSkill, bool isDown, int count)
    {
        if (isPlayer)
        {
            if (isSkill)
            {
                if (isDown)
                {
                    point++;
                }
            }
            else
            {
                StartCoroutine("next", count);
            }
        }
    }

    private IEnumerator next(int count)
    {
        if (isVi)
        {
            yield break;
        }

        // Sends at most once, because isVi is set here and never reset. For count 12 the payload
        // string is "a,12".
        if (count > val)
        {
            isVi = true;
            SFSObject zObject = SFSObject.NewInstance();
            zObject.PutUtfString("1", "a,"+count);
            NonCreateSingleton<NetworkManager>.Instance.Send("270", zObject);
        }
        yield break;
    }
    
    private List<Action> onBackKeyList = new List<Action>();
    
    /// <summary>
    /// Duplicates are rejected, so one RemoveEvent undoes any number of identical adds.
    /// </summary>
    public void AddEvent(Action action)
    {
        if (onBackKeyList.Contains(action))
        {
            return;
        }
        onBackKeyList.Add(action);
    }

    public void RemoveEvent(Action action)
    {
        if (onBackKeyList.Contains(action))
        {
            onBackKeyList.Remove(action);
        }
    }
}
