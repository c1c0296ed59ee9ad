/*
 * Runs the step in which a multiplayer dungeon switches from loading to play, and declares the
 * callback delegates and state enums used around that step. When the load result arrives,
 * WaitDungeonLoadCompleteResult checks once per second until the local scene reaches
 * DungeonSceanLoadEnd. If that takes too long, it sends the player back to town. Once the scene is
 * ready, it marks the dungeon as playing and applies the result. For PvP, Mission and Raid it
 * seeds randomness from RandomSeed and sets up characters and monsters. It then raises
 * OnDungeonLoadCompleteEvent and hides the loading indicator.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Sfs2X.Entities.Data;

using Multi.Object;

using static Constants.StatusEnum;

using Script.Data.Manager;
using Script.Data.Stage;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.MessageBox;
using Script.UI.Battle;

public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{
#region Delegates
	#region Tag Match
	/// <summary>
	/// TagMatchOutRoomDelay and TagMatchOutRoom have the same signature but are separate delegate
	/// types, so a handler stored as one can't be assigned to the other without a conversion.
	/// </summary>
	public delegate void TagMatchOutRoomDelay(ResultCode mResultCode, SFSObject sfsobject);
	public delegate void TagMatchOutRoom(ResultCode mResultCode, SFSObject sfsobject);
	public delegate void TagMatchChangeCharacter(bool isMine, bool isSub);
	public delegate void TagMatchChangePet(bool isMyTeam, int index, bool isCoolTime);
	public delegate void TagMatchLeftTime(long leftTime);
	public delegate void TagMatchRankInfo(PvPTagRankData rank);
	public delegate void TagMatchReadyFinished(bool isSuccess);
	public delegate void TagMatchFinished();
	public delegate void TagMatchFail();
	#endregion

	public delegate void MatchDungeonDailyEvent(ResultCode mResultCode, int queueNumber);
	public delegate void createDungeonDailyEvent(bool isSuccess);
	public delegate void MatchCancelEvent(bool isSuccess);
	public delegate void NetworkDungeonActiveEvent(bool active);
	public delegate void dungeonPlayComplete(int dungeonPoint, int difficultyPoint, int additionalPoint);
	public delegate void _onSpawnMonster(SpawnMonsterWaveData monsterWaveData);
	public delegate void MonsterFirstTargetChangeEvent(int cid);
	public delegate void DungeonDailyFriendEvent();
	public delegate void DungeonDailyFriendCancelEvent(int cid);
	public delegate void DungeonInviteRejectEvent(int cid);
	public delegate void DungeonLoadCompleteEvent(ResultCode mResultCode);
	public delegate void dungeonStageRoundChangeEvent(int round);
	public delegate void onDGStateChange(DungeonState dgState, DungeonType dgType);
	public delegate void dungeonRoomInEvent(List<MultiCharacter> multiCharList, DungeonType dgType);
	public delegate void InDungeonUserEvent(List<MultiCharacter> multiCharList, DungeonType dgType);
	public delegate void OutDungeonRoomEvent(int cid);
	public delegate void OutDungeonUserEvent(MultiCharacter multiChar, DungeonType dgType);
	public delegate void dungeonRoomOutEvent(DungeonType dgType);
	public delegate void RoomOwnerChange(byte ownerIndex);
	public delegate void MultiEventDungeonChangePet(int index);
	/// <summary>
	/// Carries a rank, a score and a list of DungeonInfoData entries in one callback.
	/// </summary>
	public delegate void DungeonInfoDataEvent(long rank, double score, List<DungeonInfoData> datas);

	/// <summary>
	/// The coroutine waits for DungeonSceanLoadEnd (7) and then moves the state to DungeonPlaying
	/// (8).
	/// </summary>
	public enum DungeonState
	{
		None = 0,
		DungeonRoom = 1,
		MatchingReady = 2,
		Matching = 3,
		DungeonSceneLoadReady = 4,
		DungeonSceanLoadReadyEnd = 5,
		DungeonSceanLoadStart = 6,
		DungeonSceanLoadEnd = 7,
		DungeonPlaying = 8,
		DungeonPlayingEnd = 9
	};

	/// <summary>
	/// PvP, Mission and Raid each get their own setup in the coroutine; any other type only gets
	/// CreateMultiPlayerGOAll.
	/// </summary>
	public enum DungeonType
	{
		None = 0,
		Event = 1,
		Mission = 2,
		PvP = 3,
		Raid = 4
	};
#endregion
#region Dungeon Load
	private IEnumerator WaitDungeonLoadCompleteResult(SFSObject sfsobject)
	{
		// If a load result was already applied, a second one exits here instead of spawning and
		// seeding again.
		if (DGState == DungeonState.DungeonPlaying)
			yield break;

		int waitCount = 0;
		// The state is checked before the first wait, so a scene that has already finished loading
		// skips the delay.
		while (DGState != DungeonState.DungeonSceanLoadEnd)
		{
			yield return new WaitForSeconds(1f);
			waitCount++;
			// waitCount goes up after each one-second wait, so the failure path runs when the
			// count reaches 61, about 61 seconds after the first wait.
			if (waitCount > 60)
			{
				// 던전 접속 실패 마을로 그냥 보낸다.
				MessageBoxUIManager.ShowOK("파티 매칭의 던전 입장이 실패하였습니다. 마을로 돌아갑니다.(로컬)", null, null, null);
				LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, withLock: true, visible: false);
				yield break;
			}
		}

		// The state is set before the rest of the setup, so another copy of this coroutine that
		// starts later stops at the check at the top.
		DGState = DungeonState.DungeonPlaying;
		setDungeonLoadComplete(sfsobject);

		Constants.Log("전체플레이어 로딩 완료.");
		if (DGType == DungeonType.PvP)
		{
			// The table index and Unity's Random are both seeded from RandomSeed, so any random
			// values drawn afterwards depend on that one seed.
			NonCreateSingleton<RandomTableDataManager>.Instance.SetIndex(RandomSeed);
			UnityEngine.Random.seed = RandomSeed;
			CreateAllPetPvPTagMatch();
		}
		else if (DGType == DungeonType.Mission)
		{
			NonCreateSingleton<RandomTableDataManager>.Instance.SetIndex(RandomSeed);
			UnityEngine.Random.seed = RandomSeed;

			// Only mission type 1 registers monsters here; type 2 positions the players and builds
			// the zone objects without adding any enemies.
			if (missionDataInfo.Type == 1)
			{
				MissionZoneInfo missionZoneInfo = missionDataInfo.GetCurrentZoneInfoData();
				SetPositionMultiPlayerGOAll(-Vector3.right, playerEffect: false);
				if (missionZoneInfo != null)
				{
					missionZoneInfo.SetMissionZoneGO();
					foreach (MissionMonsterGO monsterGO in missionZoneInfo.monsterInfoList)
					{
						// Monsters are spread over the AI manager list by index modulo its length;
						// for example, with 3 entries, TotalIndex 7 maps to entry 1. The list must
						// not be empty here.
						int aiIndex = missionAIManagerList[monsterGO.TotalIndex % missionAIManagerList.Count];

						// EnemyObject Init
						GameObject enemyObject = monsterGO.PositionTrans.GetComponentInChildren<UnityEngine.CharacterController>().gameObject;
						EnemyManager.Instance.AddEnemy(enemyObject, false);
						// Reads back the data that AddEnemy just registered, so its transform can
						// be passed to the AI and transform lists.
						EnemyObjectData enemyObjectData = EnemyManager.Instance.GetEnemy(enemyObject);

						AddMonsterAIList(aiIndex, monsterGO.TotalIndex, enemyObjectData.m_Transform);
						AddMonsterTransform(monsterGO.TotalIndex, enemyObjectData.m_Transform);

						// Grade, AI data and level are applied only when an AI id is set, and the
						// level only when it is positive; otherwise the enemy keeps its existing
						// values.
						if (monsterGO.AI != 0)
						{
							MonsterAIData monsterAIData = StageDataManager.Instance.GetManageAIData(monsterGO.AI);
							E_Monster monsterGrade = Constants.ToEnum<E_Monster>(monsterGO.Grade);
							enemyObjectData.SetMonsterType(monsterGrade);
							enemyObjectData.SetMonsterAIData(monsterAIData);
							if (monsterGO.Level > 0)
							{
								enemyObjectData.SetLevel(monsterGO.Level);
							}
						}
						// StartInit runs for every monster, after any AI, grade and level have
						// been set.
						enemyObjectData.StartInit();
					}
				}
			}
			else if (missionDataInfo.Type == 2)
			{
				MissionZoneInfo missionZoneInfo = missionDataInfo.GetCurrentZoneInfoData();

				SetPositionMultiPlayerGOAll(-Vector3.right, playerEffect: false);
				missionZoneInfo.SetMissionZoneGO();
			}
		}
		else if (DGType == DungeonType.Raid)
		{
			NonCreateSingleton<RandomTableDataManager>.Instance.SetIndex(RandomSeed);
			UnityEngine.Random.seed = RandomSeed;
			// Raid passes Vector3.forward where missions pass -Vector3.right.
			SetPositionMultiPlayerGOAll(Vector3.forward, playerEffect: false);
			// The boss level is set only when the result has key "3" and a RaidManager exists.
			if (sfsobject.ContainsKey("3") && RaidManager.Instance != null) RaidManager.Instance.SetBossLevel(sfsobject.GetInt("3"));
		}
		else
			CreateMultiPlayerGOAll();


		// Characters without a mMulti object are skipped; each of the others has IsGetLastMoveData
		// turned on.
		foreach (int cid in MultiCharDatas.Keys)
		{
			if (MultiCharDatas[cid].mMulti == null)
				continue;

			MultiCharDatas[cid].mMulti.GetComponent<PlayerInput>().IsGetLastMoveData = true;
		}

		// Stopping by name only affects coroutines that were started with the string overload of
		// StartCoroutine.
		StopCoroutine("checkSendDungeonLoadCompleteWait");

		// Listeners are told only after the spawning and positioning above has finished.
		if (OnDungeonLoadCompleteEvent != null)
			OnDungeonLoadCompleteEvent(ResultCode.SUCCESS);

		GlobalLoadingPig.Show(false);

		// The raid start animation plays last, after the loading indicator is hidden.
		if (DGType == DungeonType.Raid)
			UIManagerSingleton<BattleUIManager>.Instance.PlayRaidStartAni();
	}
#endregion
}
