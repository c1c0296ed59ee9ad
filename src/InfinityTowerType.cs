/*
 * Sets up one trial tower floor when the scene starts, driven by the serialized e_TowerType. It
 * posts an entry chat line with a computed floor number. Then, per type, it configures the spawn
 * manager, starts a coroutine, or builds an AI duel opponent. Defence and duel floors count kills
 * through StageMonster.OnMonsterDie, and OnDestroy unhooks that handler. IsClear is set when the
 * floor is done, and a notice is queued on LoadingManager.OnFadeOutEnd for every type.
 */
using System.Collections;

using static Protocol;

using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Battle;
using Script.UI.Notice;

using Sfs2X.Entities.Data;

using UnityEngine;

public class InfinityTowerType : NonCreateSingleton<InfinityTowerType>
{
	#region Enum
	[System.Serializable]
	public enum E_TowerType : int
	{
		Offence,	// 공격형 : 클리어 조건 없이 몬스터가 계속 등장
        Defence,	// 수성형 : 몬스터 50마리를 처치하면 클리어, 25마리 스폰 시 큰 웨이브 등장
		Trap,		// 함정형 : 진입 즉시 클리어
		Rest,		// 휴식형 : 체력, 매직을 계속 회복함.
		Occupant	// 점유형 : PK 대전 . 
	}
	#endregion	// Enum

	#region Constants
	private const int		DefenceClearCount = 50;		// 디펜스 형식일 때 클리어 조건 : 몬스터 50마리 처치
	private const int		DefenceBigWaveCount = 25;	// 큰놈이 등장하는 조건 : 스폰된 몬스터 수가 25마리일 때
	#endregion

	#region Values
	public E_TowerType	e_TowerType;

	private int deathCount;		// 디펜스 종류에서 사용할 카운트
	private PlayerAI ai;
    private CharacterStatus aiStatus;
    private float hpRate;
    private float atkRate;
    private bool isFirstAdjustStatus = true;
	#endregion

	#region Properties
	public bool IsClear { get; set; }
	#endregion

	#region Functions
	/// <summary>
	/// Start is a coroutine so the duel branch can yield a frame before it loads the stat rates.
	/// </summary>
	private IEnumerator Start()
	{
        int zoneNum = 0;

        // Duel floors use zone 9, so they are the last floor of each ten-floor stage.
        if (this.e_TowerType == E_TowerType.Occupant) {
            zoneNum = 9;
        }

        // Example: stage_no 3 gives (3-1)*10+0+1 = 21 for most types, or 2*10+9+1 = 30 for
        // Occupant.
        int floor = (NonCreateSingleton<StageManager>.Instance.mQuestData.stage_no - 1) * 10 + zoneNum + 1;
        string message = string.Format("시련의 탑 {0}층(로컬)", floor);

        NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(new ChattingManager.ChatData(ChattingManager.eChatVariety.WorldSystem, string.Format("{0}에 진입하였습니다.(로컬)", message), string.Empty, 0));

		switch (e_TowerType)
		{
		case E_TowerType.Offence:
			// Offence only raises the spawn cap; nothing in this class ever sets IsClear for it.
			EnemySpawnManager.Instance.VisibleMaxEnemy = 10;
			EnemySpawnManager.Instance.MaxEnemy = 999999;
			break;

		case E_TowerType.Defence:
			EnemySpawnManager.Instance.VisibleMaxEnemy = 10;
			// The spawn cap equals the clear count, so exactly as many monsters can spawn as must
			// die.
			EnemySpawnManager.Instance.MaxEnemy = DefenceClearCount;
			StageMonster.OnMonsterDie += this.onMonsterDie;
			// The coroutine is started by name, so renaming the Defence method silently stops the
			// floor from ever clearing.
			StartCoroutine("Defence");
			break;

		case E_TowerType.Trap:
			this.IsClear = true;
			break;

		case E_TowerType.Rest:
			// Rest counts as cleared at once; it also reports progress with key "1" holding
			// TrialTowerSeq and key "2" holding the quest id.
			StartCoroutine("Rest");
			this.IsClear = true;
            message = string.Format("{0}\n휴식 공간입니다. HP와 MP를 회복하고 다음 층으로 진행하세요!(로컬)", message);
			SFSObject sfs = SFSObject.NewInstance();
			sfs.PutInt("1", NonCreateSingleton<StageManager>.Instance.TrialTowerSeq);
			sfs.PutInt("2", NonCreateSingleton<StageManager>.Instance.mQuestData.quest_id);
			TRIALTOWER_PROGRESS.Send(sfs);
			break;

		case E_TowerType.Occupant:
			// A scene object tagged AIPosition must exist, or goPosition is null and the next line
			// throws.
			GameObject goPosition = GameObject.FindWithTag("AIPosition");
			Transform tfPosition = goPosition.transform;

			FriendData fd;
			GameObject aiPlayer;
			CharacterManager.Instance.CreateAIPlayer(out fd, out aiPlayer, false);

			DCharBattleInfo battleInfo = NonCreateSingleton<StageManager>.Instance.TrialTowerBattleInfo;
			// The battle info has to be applied between CreateAIPlayer and CreateAIPlayerNext.
			fd.SettingBattleInfo(battleInfo);

			CharacterManager.Instance.CreateAIPlayerNext(fd, aiPlayer);

			Transform tf = aiPlayer.transform;
			// Parenting to the marker and zeroing local values copies its pose; reparenting to the
			// marker's parent keeps the AI alive when the marker is destroyed below.
			tf.parent = tfPosition;
			tf.localPosition = Vector3.zero;
			tf.localRotation = Quaternion.identity;
			tf.localScale = Vector3.one;
			tf.parent = tfPosition.parent;

			Object.Destroy(goPosition);

			yield return new WaitForEndOfFrame();

            string text = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Data/TrialTower/Rate").text;
            // The first non-empty line is the HP rate and the second the attack rate; invariant
            // culture makes "1.5" parse the same on every locale, and fewer than two lines throws.
            string[] split = text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
            this.hpRate = float.Parse(split[0], System.Globalization.CultureInfo.InvariantCulture);
            this.atkRate = float.Parse(split[1], System.Globalization.CultureInfo.InvariantCulture);

			CharacterManager.Instance.Player.GetComponent<PlayerAttack>().IsPVP = true;
			// Paired with the removal in OnDestroy; kills are counted only after this line, so
			// the duel and defence floors subscribe.
			StageMonster.OnMonsterDie += this.onMonsterDie;

			// aiStatus and ai must be assigned before adjustAIPlayerStatus, which returns early
			// while either is null.
			this.aiStatus = aiPlayer.GetComponent<CharacterStatus>();
			this.ai = aiPlayer.GetComponent<PlayerAI>();
			this.ai.AICode = new int[3];
			this.ai.AICode[0] = battleInfo.ai_sector1;
			this.ai.AICode[1] = battleInfo.ai_sector2;
			this.ai.AICode[2] = battleInfo.ai_sector3;

            this.adjustAIPlayerStatus();
            // Enemies stay paused until checkMissionInfom unpauses them after the fade.
            CharacterManager.Instance.EnemyPause(true);
            LoadingManager.OnFadeOutEnd += delegate
            {
                this.StartCoroutine("checkMissionInfom");
            };
			break;

		default: break;
		}

        // The message includes the Rest suffix when that branch extended it.
        LoadingManager.OnFadeOutEnd += delegate
        {
            NoticeUIManager.ShowNotice(message, true);
        };
	}

	private void OnDestroy()
	{
		StageMonster.OnMonsterDie -= this.onMonsterDie;
	}

    /// <summary>
    /// Scales the AI's final stats by hpRate and atkRate, then refreshes its health; only the first
    /// call passes true and calls SetBossHP.
    /// </summary>
    private void adjustAIPlayerStatus()
    {
        if (this.aiStatus == null) {
            return;
        }

        if (this.ai == null) {
            return;
        }

        this.aiStatus.FinalStatus.ApplyOccupationRate(this.hpRate, this.atkRate);
        this.ai.mPlayerHealth.UpdateStatus(this.isFirstAdjustStatus);

        if (this.isFirstAdjustStatus) {
            this.isFirstAdjustStatus = false;
            this.ai.mPlayerHealth.SetBossHP();
        }
    }

	/// <summary>
	/// All arguments are ignored; each death adds one to deathCount.
	/// </summary>
	private void onMonsterDie(string monsterName, string prefabName, Constants.StatusEnum.E_Monster e_monster, Vector3 position)
	{
		this.deathCount++;
	}

	#region Co-Routines
	/// <summary>
	/// Shows the floor owner name, waits 2 seconds, opens the boss window, and waits out the local
	/// player's invincibility before starting the AI and unpausing enemies. When the AI dies every
	/// enemy is killed; IsClear is not touched here.
	/// </summary>
	private IEnumerator checkMissionInfom()
	{
		GameObject uiClone	= Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/UI/TrialTower/FloorOwner UI");
		uiClone.GetComponentInChildren<UILabel>().text = NonCreateSingleton<StageManager>.Instance.TrialTowerBattleInfo.name;

		yield return new WaitForSeconds(2f);
		UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattleBossWindow>().ShowWindow(true);

		while(CharacterManager.Instance.m_PlayerAnimation.IsInvincible)
		{
			yield return null;
		}
		
		this.ai.Init(true);
        CharacterManager.Instance.EnemyPause(false);

		while (!this.ai.mPlayerHealth.IsDie) {
			yield return null;
		}

		EnemyManager.Instance.EnemyAllDie();
	}

	// 디펜스형 코루틴
	private IEnumerator Defence()
	{
		bool isFirst = true;
		while (true)
		{
			// deathCount is raised only by onMonsterDie, which is subscribed on the duel and
			// defence floors.
			if (this.deathCount >= DefenceClearCount)
			{
				EnemySpawnManager.Instance.SpawnStop();
				EnemyManager.Instance.EnemyAllDie();
				this.IsClear = true;
				this.onClear();

				// A scene object tagged OpenDoor must exist with an Animation component.
				Animation ani = GameObject.FindWithTag("OpenDoor").animation;
				ani.Stop();
				ani.Play("Infinity Gate_Unlock");
				ani.PlayQueued("Infinity Gate_Open");
				break;
			}

			// The big wave fires once, and only on a frame when the spawn count equals exactly 25.
			if (isFirst && EnemySpawnManager.Instance.SpawnEnemyCount == DefenceBigWaveCount)
			{
				isFirst = false;
				EnemySpawnManager.Instance.WaveSpawn(true);
			}

			yield return null;
		}
	}

	// 휴식형 코루틴
	private IEnumerator Rest()
	{
		// The restroom effect is optional and follows the player transform.
		PlayerHealth ph = CharacterManager.Instance.m_PlayerHealth;
		GameObject temp = CharacterManager.Instance.GetEffects("EF_Restroom");
		if (temp != null)
		{
            temp = Object.Instantiate(temp) as GameObject;
            AnimationEndAutoDestroy ad = temp.AddComponent<AnimationEndAutoDestroy>();
            ad.autoMode = AnimationEndAutoDestroy.AutoMode.NONE;
            ad.TargetTF = CharacterManager.Instance.PlayerTransform;
		}

		// The loop never exits; it heals 200 HP and 200 MP each second until this component is
		// destroyed and its coroutines stop.
		while(true)
		{
			// HP 200 회복
			ph.AdjustCurrentHealth(200, null, true, false, true);
			
			// MP 200 회복
			ph.AdjustCurrentMana(200, false);

			yield return new WaitForSeconds(1);
		}
	}

	#endregion

	/// <summary>
	/// Exposes the clear notice as a plain Action for callers outside this class.
	/// </summary>
	public System.Action GetClearDelegate()
	{
		return this.onClear;
	}

	private void onClear()
	{
		NoticeUIManager.ShowNotice("이제 다음 층으로 진행하실 수 있습니다!\n포탈로 진입하세요!(로컬)", true);
	}
	#endregion	// Functions
}
