/*
 * Shows one opponent's league record as a row of attack slots and a row of defence slots, each
 * slot colored by win or loss. It also drives the battle button, which switches to a per-second
 * cooldown countdown until the attack record's unlock time. Lost attack slots act as paid retry
 * buttons that cost Dia. Both click handlers clear LeagueUIManager.IsClickAble before opening a
 * confirmation box and restore it on cancel or failure, which blocks overlapping requests. SetData
 * must run before any click, because the handlers read the character and history it stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.UI.Common;
using Script.UI.MessageBox;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.League
{
	public class OtherBattleHistory : BaseLocalizeLabel
	{
		/// <summary>
		/// Each button's GameObject name must parse as a byte, because onClickedAttackRetry uses it
		/// as the game number.
		/// </summary>
		[SerializeField]
		private List<UIButtonHelper> btnAttckList = new List<UIButtonHelper>();
		
		[SerializeField]
		private UILabel labelAttack;
		
		[SerializeField]
		private UILabel labelDefence;
		
		/// <summary>
		/// Read only for display; these slots get no click handlers and their enabled state is
		/// never changed.
		/// </summary>
		[SerializeField]
		private List<UIButtonHelper> labelDefenceList = new List<UIButtonHelper>();
		
		[SerializeField]
		private UILabel labelCoolTime;
		
		[SerializeField]
		private UIButton btnBattle;
		
		[SerializeField]
		private UIButton btnBattleCoolTime;
		
		private LeagueCharacterInfo leagueCharacterInfo;
		
		private DLeagueBattleHistory myAttackData;
		
		private DLeagueBattleHistory myDefenceData;
		
		private DLeagueChar myCharData;
		
		private GameObject myGameObject;
		/// <summary>
		/// The normal battle button and the cooldown button share one handler, which checks the
		/// cooldown itself.
		/// </summary>
		protected override void Awake ()
		{
			myGameObject = this.gameObject;
			for (int i = 0; i < btnAttckList.Count; i++) {
				EventDelegate.Add (btnAttckList [i].onClick, onClickedAttackRetry);
			}
			EventDelegate.Add (btnBattle.onClick, onClickedBattle);
			EventDelegate.Add (btnBattleCoolTime.onClick, onClickedBattle);
			base.Awake ();
		}

		protected override void onLocalize ()
		{
			labelAttack.text = LocalUtil.ToText (E_LocalizeKey.A540);
			labelDefence.text = LocalUtil.ToText (E_LocalizeKey.A541);
			// Re-applies the stored data so the slot texts pick up the new language.
			SetData (leagueCharacterInfo);
		}
		public override void Find ()
		{
			FindComponentUtil.FindField<UIButton> (this);
			FindComponentUtil.FindField<UILabel> (this);
		}
		
		/// <summary>
		/// A null argument is stored, but nothing is redrawn. The attack and defence game_state
		/// arrays must be at least as long as btnAttckList, and labelDefenceList must be too, since
		/// both are indexed by the same i.
		/// </summary>
		public void SetData (LeagueCharacterInfo data)
		{
			leagueCharacterInfo = data;
			if (data == null) {
				return;
			}
			SetActive (true);
			myAttackData = data.m_DLeagueBattleAttackHistory;
			myDefenceData = data.m_DLeagueBattleDefenceHistory;
			myCharData = data.m_DLeagueChar;
			btnBattleCoolTime.isEnabled = false;
			btnBattleCoolTime.gameObject.SetActive (false);
			btnBattle.gameObject.SetActive (true);
			// Stops any countdown from a previous SetData so only one coroutine updates the label.
			StopCoroutine ("CoolTime");
			string timeString;
			// A true result is taken to mean the unlock time has not passed yet.
			if (myAttackData != null && Constants.TimeStampLeftUtcToString (myAttackData.battle_unlock_dt, 0, out timeString)) {
				btnBattleCoolTime.gameObject.SetActive (true);
				btnBattle.gameObject.SetActive (false);
				StartCoroutine ("CoolTime");
			}
			int emptyCount = 0;
			for (int i = 0; i < btnAttckList.Count; i++) {
				DLeagueBattleHistory.E_GameState state = DLeagueBattleHistory.E_GameState.None;
				if (myAttackData != null) {
					state = myAttackData.game_state [i];
				}
				// Won and empty attack slots are disabled. Only lost slots stay clickable, and
				// they offer a retry.
				switch (state) {
				case DLeagueBattleHistory.E_GameState.None:
					btnAttckList [i].ButtonImage = "BarBG02";
					btnAttckList [i].ButtonText = string.Empty;
					btnAttckList [i].isEnabled = false;
					emptyCount++;
					break;
				case DLeagueBattleHistory.E_GameState.Win:
					btnAttckList [i].ButtonImage = "BlockGreen";
					btnAttckList [i].ButtonText = LocalUtil.ToText (E_LocalizeKey.A538);
					btnAttckList [i].GetLabel.effectColor = new Color32 (58, 82, 18, 255);
					btnAttckList [i].GetLabel.color = Color.white;
					btnAttckList [i].isEnabled = false;
					break;
				case DLeagueBattleHistory.E_GameState.Lose:
					btnAttckList [i].ButtonImage = "BlockRed";
					btnAttckList [i].ButtonText = LocalUtil.ToText (E_LocalizeKey.A539);
					btnAttckList [i].GetLabel.effectColor = new Color32 (82, 27, 23, 255);
					btnAttckList [i].GetLabel.color = new Color32 (229, 167, 155, 255);
					btnAttckList [i].isEnabled = true;
					break;
				}
				// emptyCount never decreases, so after the last slot the battle button is enabled
				// only if at least one attack slot was empty.
				if (emptyCount == 0) {
					btnBattle.isEnabled = false;
				} else {
					btnBattle.isEnabled = true;
				}
				state = DLeagueBattleHistory.E_GameState.None;
				if (myDefenceData != null) {
					state = myDefenceData.game_state [i];
				}
				switch (state) {
				case DLeagueBattleHistory.E_GameState.None:
					labelDefenceList [i].ButtonImage = "BarBG02";
					labelDefenceList [i].ButtonText = string.Empty;
					break;
				case DLeagueBattleHistory.E_GameState.Win:
					labelDefenceList [i].ButtonImage = "BlockGreen";
					labelDefenceList [i].ButtonText = LocalUtil.ToText (E_LocalizeKey.A538);
					labelDefenceList [i].GetLabel.effectColor = new Color32 (58, 82, 18, 255);
					labelDefenceList [i].GetLabel.color = Color.white;
					break;
				case DLeagueBattleHistory.E_GameState.Lose:
					labelDefenceList [i].ButtonImage = "BlockRed";
					labelDefenceList [i].ButtonText = LocalUtil.ToText (E_LocalizeKey.A539);
					labelDefenceList [i].GetLabel.effectColor = new Color32 (82, 27, 23, 255);
					labelDefenceList [i].GetLabel.color = new Color32 (229, 167, 155, 255);
					break;
				}
			}
		}
		
		public void SetActive (bool isActive)
		{
			myGameObject.SetActive (isActive);
		}
		
		private void onClickedAttackRetry ()
		{
			SoundManager.Instance.PlayEffect (E_SoundPath.BtnSelect01);
			if (!LeagueUIManager.Instance.IsClickAble) {
				return;
			}
			if (InventoryManager.Instance.GetEquipItem (ItemPos.WEAPON) == null) {
				MessageBoxUIManager.ShowOK (LocalUtil.ToText (E_LocalizeKey.A403));
				return;
			}
			LeagueUIManager.Instance.IsClickAble = false;
			// The retry cost comes from BasisType with -1 as the fallback. Dia is checked only
			// after the player confirms.
			int needDia = BasisType.LEAGUE_BATTLE_RETRY_DIA.GetInt (-1);
			
			
			byte battleGame = byte.Parse (UIButton.current.name);
			MessageBoxUIManager.ShowYesNo (LocalUtil.ToText (E_LocalizeKey.A706, myCharData.name), () => {
				// Not enough Dia: the click lock is released and a notice is shown instead of
				// starting the battle.
				if (needDia > SaveDataManager.Instance.SaveData.Dia) {
					LeagueUIManager.Instance.IsClickAble = true;
					LocalUtil.ShowNotice (E_LocalizeKey.A17);
					return;			
				}
				StageManager.Instance.StartLeague (true, myCharData.cid, battleGame);
			}, () => {
				LeagueUIManager.Instance.IsClickAble = true;
			},
				LocalUtil.ToText (E_LocalizeKey.A709), 
				null, (MessageBoxUIManager instance) => {		
					instance.InitCost (LocalUtil.ToText (E_LocalizeKey.A710), needDia, Script.Data.Item.E_CoinType.Dia);
					instance.SetSubDesc (LocalUtil.ToText (E_LocalizeKey.A707, needDia));
				}, true);
		}
		private void onClickedBattle ()
		{
			SoundManager.Instance.PlayEffect (E_SoundPath.BtnSelect01);
			if (!LeagueUIManager.Instance.IsClickAble) {
				return;
			}
			if (InventoryManager.Instance.GetEquipItem (ItemPos.WEAPON) == null) {
				MessageBoxUIManager.ShowOK (LocalUtil.ToText (E_LocalizeKey.A403));
				return;
			}
			LeagueUIManager.Instance.IsClickAble = false;
			
			string timeString = null;
			// A running cooldown shows the remaining time as a notice and releases the click lock.
			if (myAttackData != null && Constants.TimeStampLeftUtcToString (myAttackData.battle_unlock_dt, 0, out timeString, false, LocalUtil.ToText (E_LocalizeKey.A575))) {
				LeagueUIManager.Instance.IsClickAble = true;
				Notice.NoticeUIManager.ShowNotice (timeString);
				return;
			}
			
			MessageBoxUIManager.ShowYesNo (LocalUtil.ToText (E_LocalizeKey.A706, myCharData.name), () => {
				
				// The game number is 1-based: the first slot whose state value is 0, plus one.
				// Example: Win, Lose, then empty gives 3. With no attack record it stays 1.
				byte battleGame = 1;
				if (myAttackData != null) {
					for (int i = 0; i < myAttackData.game_state.Length; i++) {
						if ((byte)myAttackData.game_state [i] == (byte)0) {
							battleGame = (byte)(i + 1);		
							break;
						}
					}
				}
				
				StageManager.Instance.StartLeague (false, myCharData.cid, battleGame);
			}, () => {
				LeagueUIManager.Instance.IsClickAble = true;
			},
				LocalUtil.ToText (E_LocalizeKey.A708), null, null, true);
		}
		
		/// <summary>
		/// Refreshes the label once a second while time remains. It then writes the final string
		/// and swaps back to the normal battle button.
		/// </summary>
		IEnumerator CoolTime ()
		{
			WaitForSeconds wait = new WaitForSeconds (1f);
			string leftTime = null;
			while (Constants.TimeStampLeftUtcToString(myAttackData.battle_unlock_dt, 0, out leftTime)) {
				labelCoolTime.text = leftTime;
				yield return wait;
			}
			
			labelCoolTime.text = leftTime;
			btnBattleCoolTime.gameObject.SetActive (false);
			btnBattle.gameObject.SetActive (true);
		}
	}
}
