/*
 * GamePause freezes characters and opens the battle pause window only when checkPause allows it;
 * otherwise it asks NetworkManager to reconnect. GameResume unfreezes the characters and hides the
 * window if it is showing.
 */
using System;
using UnityEngine;
using Script.UI.Battle;
using Script.UI.Base;
using Script.GameSystem.Manager;

public class NetworkManagerHelper {

	public void GamePause()
	{
        //퍼즈호출
        if (checkPause())
        {
            if (CharacterManager.Instance != null)
            {
                CharacterManager.Instance.GamePause(true);
            }

            if (BattleUIManager.IsCreated)
            {
                BattleUIManager.Instance.GetWindow<BattlePauseWindow>().ShowWindow(true);
            }
        }
        else
        {
            // Scenes where pausing is ruled out, such as town, loading or an open dialog,
            // reconnect at once instead.
            NetworkManager.Instance.ReConnect(false);
        }
	}

	public void GameResume()
	{
        //퍼즈중지
		if (CharacterManager.Instance != null)
		{
			CharacterManager.Instance.GamePause(false);
		}

		if (BattleUIManager.IsCreated)
		{
            // Hides the window only if it is showing, so resuming without an earlier pause leaves
            // it untouched.
            if (BattleUIManager.Instance.GetWindow<BattlePauseWindow>().IsShow)
            {
                BattleUIManager.Instance.GetWindow<BattlePauseWindow>().ShowWindow(false);
            }
        }
	}

    /// <summary>
    /// NetworkManager.Reconnect 호출, GamePause호출에서 실행 여부 확인
    /// </summary>
    bool checkPause()
    {
        // Each check vetoes the pause, so true means that none of loading, town, character
        // creation, direction scenes, a visible loading screen, a raid, an open dialog or an
        // unfinished direction applies.
        if (LoadingManager.loadedLevelName == "ManagerLoading")
            return false;

        if (LoadingManager.LevelIsTown)
            return false;

        if (LoadingManager.loadedLevelName == "Char_Create")
            return false;

        if (LoadingManager.loadedLevelName.Contains("Direction"))
            return false;

        if (LoadingManager.IsVisible) 
            return false;

        if (LoadingManager.LevelIsRaid)
            return false;

        if (DialogManager.Instance && DialogManager.Instance.IsShow)
            return false;

        if (DirectionSetting.Instance && !DirectionSetting.Instance.IsEndDirection)
            return false;

        return true;
    }
}
