/*
 * Runs one league battle against an AI opponent. Awake turns on PvP mode, sets the timer display
 * and registers the LEAGUE_BATTLE_END handler. CreateAIPlayer stores the opponent data and starts
 * wait, which spawns the AI, balances both sides' damage, runs the timer, waits for a death or a
 * timeout and sends the result. The server reply in onReceiveBattleEnd unpauses the game and leads
 * to the result screen, with isWin, timeEnd, aiFD and ai shared across these steps.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Script.Data;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Battle;
using Script.UI.Control;
using Script.UI.Event;
using Script.UI.League;
using Script.UI.LeagueResult;
using Script.UI.WorldMap;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvPScene : MonoBehaviour
{
	/// <summary>
	/// Battle length in seconds, shown at start and counted down by checkTime.
	/// </summary>
	private const int leagueTime = 90;

	private static PvPScene instance;
	private FriendData aiFD;
	private FriendData playerFD;
	private GameObject aiPlayer;
	private bool isWin;
	private bool timeEnd;
	/// <summary>
	/// Set on quit so that OnDestroy skips restoring the PvP state during shutdown.
	/// </summary>
	private bool isApplicationQuit;
	private DCharBattleInfo battleInfo;
	private CharacterStatus playerStatus;
	private Script.Data.Enum.E_LeagueGradeType LeagueGrade;
	private PlayerAI ai;

	public static PvPScene Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
		Script.UI.Base.UIManagerSingleton<Script.UI.Battle.LeagueBattleUIManager>.Instance.GetWindow<Script.UI.Battle.LeagueBattleWindow>().SetRemainTime(leagueTime);
		playerStatus = CharacterManager.Instance.m_CharacterStatus;
		playerFD = CharacterManager.Instance.m_FriendData;
		CharacterManager.Instance.Player.GetComponent<PlayerAttack>().IsPVP = true;
		Protocol.LEAGUE_BATTLE_END.AddEvent(onReceiveBattleEnd);
		if (NonCreateSingleton<OptionManager>.Instance.IsAutoAttack)
		{
			NonCreateSingleton<OptionManager>.Instance.IsAutoAttack = false;
		}
	}

	void OnDestroy()
	{
		if (!isApplicationQuit)
		{
			CharacterManager.Instance.Player.GetComponent<PlayerAttack>().IsPVP = false;
			Protocol.LEAGUE_BATTLE_END.RemoveEvent(onReceiveBattleEnd);
			// The player's status is read again after wait changed it through ApplyLeagueRate.
			playerStatus.ReadStatus(true);
		}
	}

	void OnApplicationQuit()
	{
		isApplicationQuit = true;
	}

	public void CreateAIPlayer(DCharBattleInfo battleInfo, E_LeagueGradeType leagueGrade)
	{
		this.battleInfo = battleInfo;
		LeagueGrade = leagueGrade;
		StartCoroutine("wait");
	}

	public void LeaveLeagueBattle()
	{
		// Leaving stops wait and reports a loss with the same payload as a normal end: key "1"
		// holds the opponent's character ID and key "2" holds result byte 0.
		StopCoroutine("wait");
		isWin = false;
		SFSObject sfsObject = SFSObject.NewInstance();
		sfsObject.PutInt("1", aiFD.CharacterID);
		sfsObject.PutByte("2", (byte)(isWin ? 1 : 0));
		Protocol.LEAGUE_BATTLE_END.Send(sfsObject);
	}

	private IEnumerator wait()
	{
		// 플레이어 데이터 세팅
		CharacterManager.Instance.CreateAIPlayer(out aiFD, out aiPlayer, false);
		Constants.Log("AI 생성");
		aiFD.Init(PlayerType.LeaguePlayer, battleInfo);

		CharacterManager.Instance.CreateAIPlayerNext(aiFD, aiPlayer);
		ai = aiPlayer.GetComponent<PlayerAI>();
		PlayerHealth aiHealth = aiPlayer.GetComponent<PlayerHealth>();
		PlayerHealth playerHealth = CharacterManager.Instance.m_PlayerHealth;
		CharacterStatus aiStatus = aiPlayer.GetComponent<CharacterStatus>();
		// The balance keys pair attacker and defender jobs: player job 2 against AI job 3 reads
		// key 23 for the player and key 32 for the AI.
		int playerDamagePermil = BasisType.LEAGUE_DAMAGE_BALANCE.GetInt((int)playerFD.CharacterJob * 10 + (int)aiFD.CharacterJob);
		int aiDamagePermil = BasisType.LEAGUE_DAMAGE_BALANCE.GetInt((int)aiFD.CharacterJob * 10 + (int)playerFD.CharacterJob);
		playerStatus.FinalStatus.ApplyLeagueRate(playerDamagePermil, true);
		playerHealth.UpdateStatus(true);
		aiStatus.FinalStatus.ApplyLeagueRate(aiDamagePermil, false);
		aiHealth.UpdateStatus(true);

		UIManagerSingleton<LeagueBattleUIManager>.Instance.GetWindow<LeagueBattleWindow>().SetCharacter(playerHealth.GetComponent<FriendData>(), aiFD);
		UIManagerSingleton<BattleUIManager>.Instance.PlayRaidStartAni();
		// The start animation gets 3 s, then any pause is waited out before the AI starts.
		yield return new WaitForSeconds(3.0f);
		while (StageManager.Instance.TimePause)
		{
			yield return null;
		}
		// The AI is set up with the three sector codes from the battle info.
		ai.AICode = new int[3];
		ai.AICode[0] = battleInfo.ai_sector1;
		ai.AICode[1] = battleInfo.ai_sector2;
		ai.AICode[2] = battleInfo.ai_sector3;
		ai.Init(true);
		StartCoroutine("checkTime");
		while (!aiHealth.IsDie && !playerHealth.IsDie && !timeEnd)
		{
			yield return null;
		}
		StopCoroutine("checkTime");
		// A timeout counts as a loss. If both sides die in the same frame, aiHealth.IsDie makes it
		// a win.
		if (timeEnd)
		{
			isWin = false;
		}
		else
		{
			isWin = aiHealth.IsDie;
		}
		CharacterManager.Instance.GamePause(true);
		// The game stays paused and slowed to 0.3 until the server replies.
		Time.timeScale = 0.3f;
		SFSObject sfsObject = SFSObject.NewInstance();
		sfsObject.PutInt("1", aiFD.CharacterID);
		sfsObject.PutByte("2", (byte)(isWin ? 1 : 0));
		Protocol.LEAGUE_BATTLE_END.Send(sfsObject);
	}

	private IEnumerator checkTime()
	{
		// The count starts at 91 and drops before each display, so the UI shows 90 down to 0. Each
		// step waits one scaled second, and paused frames don't count.
		int time = leagueTime + 1;
		while (time > 0)
		{
			if (StageManager.Instance.TimePause)
			{
				yield return null;
			}
			else
			{
				time--;
				UIManagerSingleton<LeagueBattleUIManager>.Instance.GetWindow<LeagueBattleWindow>().SetRemainTime(time);
				yield return new WaitForSeconds(1.0f);
			}
		}
		timeEnd = true;
	}

	private void onReceiveBattleEnd(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		// A failed reply leaves the game paused and slowed.
		if (isSuccess)
		{
			CharacterManager.Instance.GamePause(false);
			if (ai != null)
			{
				ai.StopAI();
			}

			//이 값이 있다면 클리어 하고 서버에서 보내서 처리중인 것이다.
			ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.CompletedFirstPlayerVSPlayer);
			int Score = sfsObject.GetInt("1");
			var LeagueInfo = new DLeagueBattleHistory(sfsObject.GetSFSObject("2"));
			if (sfsObject.ContainsKey("3"))
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = sfsObject.GetInt("3");
			// The win gold reward is looked up by league grade.
			StartCoroutine(waitLeague(Score, BasisType.LEAGUE_BATTLE_WIN_GOLD.GetInt((byte)LeagueGrade)));
		}
	}

	private IEnumerator waitLeague(int score, int gold)
	{
		if (UIManagerSingleton<LeagueBattleUIManager>.IsCreated)
		{
			UIManagerSingleton<LeagueBattleUIManager>.DestroyUI();
		}
		UIManagerSingleton<ControlUIManager>.Instance.SetVisible(false);
		if (UIManagerSingleton<BattleUIManager>.IsCreated)
		{
			UIManagerSingleton<BattleUIManager>.DestroyUI();
		}
		if (isWin)
		{
			// After a win, the first second still runs at 0.3 time scale, about 3.3 real seconds
			// of slow motion. Normal speed and one more second follow.
			yield return new WaitForSeconds(1.0f);
			Time.timeScale = 1f;
			yield return new WaitForSeconds(1.0f);
		}
		else
		{
			Time.timeScale = 1f;
		}

		// Closing the result window shows the loading screen, starts the quest flow and opens the
		// league UI from StartQuest's callback.
		LeagueResultUIManager.CreateUI(isWin ? LeagueResultUIManager.E_LeagueResult.Win : LeagueResultUIManager.E_LeagueResult.Lose, score, gold, LeagueGrade, () =>
		{
			GlobalLoadingPig.Show(1.0f);
			if (QuestManager.Instance != null)
			{
				QuestManager.Instance.StartQuest((WorldMapUIManager instance) =>
				{
					LeagueUIManager.CreateUI();
				});
			}
		}
		);
	}
}
