/*
 * Tracks a character's health, mana and barrier shield and turns changes into death, revival, heal
 * popups, bar updates and automatic potion use. AdjustCurrentHealth and AdjustCurrentMana are the
 * entry points for every change: they clamp the result, update the current values, push new values
 * to listeners and the overhead bars, then try an automatic potion. Setting IsDie to true disables
 * movement; setting it back to false re-enables movement and refills both stats through
 * UpdateStatus. Regeneration runs as a coroutine every 60 seconds, and StopRegen pauses it after
 * damage or mana use.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using Script.GameSystem.Manager;
using Script;
using Script.Data.Enum;
using Script.Data;
using Script.UI.Battle;

public class PlayerHealth : MonoBehaviour
{
    // HP/MP포션 자동사용 수치(30% 이하필요)*FriendData변수 수정시 체크 
    const float LIMIT_HP_MP_POINT = 0.3f;

    float healthBarLength;

    /// <summary>
    /// Component references are filled in Awake and are used without null checks by BarrierHealth,
    /// IsDie and the damage paths, so Awake must run before any of those.
    /// </summary>
    PlayerAnimation playerAnimation;
    SkillAnimation skillAnimation;
    Transform myTransform;
    CharacterController controller;
    PlayerMovement playerMovement;
    AdvancedMovement advancedMovement;

    /// <summary>
    /// True when the loaded level's name contains "League"; the automatic potion methods make the
    /// same name check inline.
    /// </summary>
    public bool IsLeaguePVP { get { return LoadingManager.loadedLevelName.Contains("League"); } }

    public ObscuredInt MaxHealth { get; set; }
    public ObscuredInt CurHealth { get; private set; }

    public ObscuredInt MaxMana { get; set; }
    public ObscuredInt CurMana { get; private set; }
    ObscuredInt barrierHealth = 0;
    /// <summary>
    /// The setter clamps negative values to zero and turns barrier super armor on only while the
    /// barrier has health left, so assigning it needs playerAnimation to be set already.
    /// </summary>
    public int BarrierHealth
    {
        get { return barrierHealth; }
        set
        {
            int value01 = (value <= 0) ? 0 : value;
            playerAnimation.IsBarrierSuperArmor = (value01 > 0);
            barrierHealth = value01;
        }
    }

    public delegate void DieEvent(bool isDie);
    public DieEvent onPlayerDie;

    public delegate void UpdateHPMPDel(int cur, int max);
    public UpdateHPMPDel onChangedHP;
    public UpdateHPMPDel onChangedMP;

    Script.UI.Battle.BossHPController mBossHP;

    CharacterStatus status;

    [SerializeField, ReadOnly]
    bool isDie;
    /// <summary>
    /// Side effects run only when the value actually changes, so assigning the same state twice
    /// does nothing. Revival refills health and mana through UpdateStatus(true) and then grants two
    /// seconds of invincibility.
    /// </summary>
    public bool IsDie {
        get { return isDie; }
        set
        {
            if (isDie != value)
            {
                isDie = value;

                if (onPlayerDie != null) onPlayerDie(isDie);

                if (isDie)
                {
                    playerAnimation.Die();

                    if (advancedMovement)
                        advancedMovement.enabled = false;
                    if (playerMovement)
                        playerMovement.enabled = false;
                    if (controller)
                        controller.enabled = false;
                }
                else
                {
                    if (advancedMovement && !advancedMovement.enabled)
                        advancedMovement.enabled = true;
                    if (playerMovement && !playerMovement.enabled)
                        playerMovement.enabled = true;
                    if (controller && !controller.enabled)
                        controller.enabled = true;

				    // Reset mode sets current health and mana to the maxima, so every revival
				    // starts at full stats.
				    this.UpdateStatus(true);

                    playerAnimation.SetInvincible(2.0f);
                }
            }
        }
    }

    [ReadOnly]
    public bool IsNotTarget;

    /// <summary>
    /// Uses greater-or-equal, so a current value above the maximum also counts as full.
    /// </summary>
    public bool IsFullHP {
        get {
            if (CurHealth >= MaxHealth)
                return true;
            return false;
        }
    }

    public bool IsFullMP {
        get {
            if (CurMana >= MaxMana)
                return true;
            return false;
        }
    }

    E_PlayerMode playerMode = E_PlayerMode.None;
    /// <summary>
    /// Resolved lazily by matching the GameObject's tag against the enum names. If no name matches,
    /// the value stays None and the lookup runs again on the next access.
    /// </summary>
    E_PlayerMode mPlayerMode
    {
        get
        {
            if (playerMode == E_PlayerMode.None)
            {
                foreach (E_PlayerMode tag in System.Enum.GetValues(typeof(E_PlayerMode)))
                {
                    if (this.tag == tag.ToString())
                    {
                        playerMode = tag;
                        break;
                    }
                }
            }
            return playerMode;
        }
    }

    public enum E_PlayerMode
    {
        None = 0,
        Player,
        AIPlayer,
        MultiPlayer,
    }

	// Cache sprites
	Vector2 hpSize;
	Vector2 mpSize;
    GameObject tk2dHpBarSpriteGO;
    GameObject tk2dMpBarSpriteGO;

    void Awake()
    {
        myTransform = this.transform;

        status = this.GetComponent<CharacterStatus>();
				
        playerAnimation = this.GetComponent<PlayerAnimation>();
        skillAnimation = this.GetComponent<SkillAnimation>();
        playerMovement = this.GetComponent<PlayerMovement>();
        advancedMovement = this.GetComponent<AdvancedMovement>();
        controller = this.GetComponent<CharacterController>();

        // All four values start at 100 until UpdateStatus loads real maxima from CharacterStatus.
        CurMana = MaxMana = CurHealth = MaxHealth = 100;
        // This runs after playerAnimation is fetched, because the BarrierHealth setter writes to
        // it.
        BarrierHealth = 0;

        if (mPlayerMode == E_PlayerMode.AIPlayer)
        {
            bool isBossHPBar = false;

            if (isBossHPBar)
            {
                mBossHP = this.GetComponent<Script.UI.Battle.BossHPController>();
                if (mBossHP == null)
                    mBossHP = this.gameObject.AddComponent<Script.UI.Battle.BossHPController>();
            }
            else
            {
                // Only AI players look for overhead bars, found by the exact child sprite names.
                // healthBarLength keeps the HP bar's full width as the reference for later
                // scaling.
                tk2dSlicedSprite[] tk2dSprites = GetComponentsInChildren<tk2dSlicedSprite>();
                foreach (var tk2d in tk2dSprites)
                {
                    switch (tk2d.name)
                    {
                        case "Sliced Sprite (HP)":
						    hpSize = tk2d.dimensions;
                            tk2dHpBarSpriteGO = tk2d.gameObject;
						    healthBarLength = tk2d.dimensions.x;
                            break;
                        case "Sliced Sprite (MP)":
						    mpSize = tk2d.dimensions;
                            tk2dMpBarSpriteGO = tk2d.gameObject;
                            break;
                    }
                }
            }
        }

        // The heal popups are copies of shared effect prefabs. Each is parented at the character's
        // origin and kept hidden until a heal happens.
        healHPGO = CharacterManager.Instance.GetEffects("Heal Hp");
        if (healHPGO != null)
        {
            healHPGO = Instantiate(healHPGO) as GameObject;
            healHPText = healHPGO.GetComponentInChildren<tk2dTextMesh>();
            healHPGO.transform.parent = myTransform;
            healHPGO.transform.localPosition = Vector3.zero;
            healHPGO.SetActive(false);
            healHPGO.name = "Heal Hp";
        }

        healMPGO = CharacterManager.Instance.GetEffects("Heal Mp");
        if (healMPGO != null)
        {
            healMPGO = Instantiate(healMPGO) as GameObject;
            healMPText = healMPGO.GetComponentInChildren<tk2dTextMesh>();
            healMPGO.transform.parent = myTransform;
            healMPGO.transform.localPosition = Vector3.zero;
            healMPGO.SetActive(false);
            healMPGO.name = "Heal Mp";
        }
    }

    /// <summary>
    /// Sets isDie through the field, so onPlayerDie does not fire and no death or revival animation
    /// plays. It also restarts regeneration with a 60-second period.
    /// </summary>
    public void Init()
    {
        Constants.Log("PlayerHealth Init");

        isDie = false;

        if (advancedMovement)
            advancedMovement.enabled = true;
        if (playerMovement)
            playerMovement.enabled = true;
        if (controller)
            controller.enabled = true;
        
        IsNotTarget = false;

        StopCoroutine("Regeneration");
        StartCoroutine("Regeneration", 60.0f);
    }

    void Update()
    {
        // In town, health and mana are refilled every frame. Adding the full maximum always clamps
        // back to exactly the maximum.
        if (LoadingManager.LevelIsTown)
        {
            if (CurHealth != MaxHealth)
            {
                AdjustCurrentHealth(MaxHealth);
            }

            if (CurMana != MaxMana)
            {
                AdjustCurrentMana(MaxMana);
            }
        }
    }

    /// <summary>
    /// Outside a dungeon, a non-reset call keeps the current-to-max ratio. For example, 50 of 100
    /// health becomes 100 of 200 when the maximum rises to 200. Inside a dungeon, current values
    /// are kept and only clamped to the new maximum. In PvP dungeons the maxima are not reloaded
    /// from the status.
    /// </summary>
    public void UpdateStatus(bool reset)
    {
        float pivotHP = 0.0f;
        float pivotMP = 0.0f;

        if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying == false &&
            reset == false)
        {
            pivotHP = (float)CurHealth / (float)MaxHealth;
            pivotMP = (float)CurMana / (float)MaxMana;
        }

        if (NonCreateSingleton<MultiDungeonManager>.Instance.DGType != MultiDungeonManager.DungeonType.PvP)
        {
            MaxHealth = status.FinalStatus.HealthPoint;
            MaxMana = status.FinalStatus.ManaPoint;
        }


        if (reset)
        {
            CurHealth = MaxHealth;
            CurMana = MaxMana;
        }
        else
        {
            if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying == false)
            {
                CurHealth = (ObscuredInt)Mathf.RoundToInt(MaxHealth * pivotHP);
                CurMana = (ObscuredInt)Mathf.RoundToInt(MaxMana * pivotMP);
            }
        }

        if (CurHealth > MaxHealth)
        {
            CurHealth = MaxHealth;
        }

        if (CurMana > MaxMana)
        {
            CurMana = MaxMana;
        }

        UpdateHPBarSize(CurHealth, MaxHealth);
        UpdateMPBarSize(CurMana, MaxMana);
    }

    /// <summary>
    /// Restarts the delay coroutine on every call, so repeated damage keeps pushing back the point
    /// where regeneration resumes.
    /// </summary>
    public void StopRegen(float delayTime)
	{
		StopCoroutine("StopRegenDelay");
		StartCoroutine("StopRegenDelay", delayTime);
	}

	public void StopRegen()
	{
		StopRegen(5.0f);
	}

    IEnumerator StopRegenDelay(float delayTime)
    {
		// Levels whose name contains "Direction" skip the pause, so regeneration keeps running
		// there.
		if(LoadingManager.loadedLevelName.IndexOf("Direction") == -1)
		{
			StopCoroutine("Regeneration");
			yield return new WaitForSeconds(delayTime);
			// Regeneration restarts from the beginning, so the first tick comes a full 60 seconds
			// after the pause ends.
			StartCoroutine("Regeneration", 60.0f);
		}
    }

    /// <summary>
    /// A tick is skipped while the character is dead or during a multi dungeon, but the loop keeps
    /// running.
    /// </summary>
    IEnumerator Regeneration(float regenTime)
    {
        while (true)
        {
            yield return new WaitForSeconds(regenTime);

            if (IsDie) continue;
            if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying) continue;

            int value = (int)status.FinalStatus.HPRegen;
            AdjustCurrentHealth(value);

            value = (int)status.FinalStatus.MPRegen;
            AdjustCurrentMana(value);
        }
    }

    /// <summary>
    /// Applies adj spread over whole seconds, starting at once. With duration 5 and adj 50, it
    /// applies 10 at 0, 1, 2, 3 and 4 seconds, 50 in total.
    /// </summary>
    IEnumerator adjustCurrentHealthSec(System.Collections.ArrayList list)
    {
        float duration = (float)list[0];
        int adj = (int)list[1];
        float curTime = 0;
        while (curTime < duration)
        {
            AdjustCurrentHealth(Mathf.RoundToInt((float)adj / duration));
            yield return new WaitForSeconds(1.0f);
            curTime += 1.0f;
        }
    }

    IEnumerator adjustCurrentManaSec(System.Collections.ArrayList list)
    {
        float duration = (float)list[0];
        int adj = (int)list[1];
        float curTime = 0;
        while (curTime < duration)
        {
            AdjustCurrentMana(Mathf.RoundToInt((float)adj / duration));
            yield return new WaitForSeconds(1.0f);
            curTime += 1.0f;
        }
    }

    /// <summary>
    /// A negative adj is damage. The barrier absorbs damage first; only the rest reaches health and
    /// plays the hit animation.
    /// </summary>
    public void AdjustCurrentHealth(int adj, FriendData friendData = null, bool isDmgAni = true, bool isPVPMode = false, bool isDieProcess = true)
    {
        int value = CurHealth;
        int valueMax = MaxHealth;
        int valueBarrier = BarrierHealth;

        if (adj < 0)
        {
            StopRegen();

            if (valueBarrier > 0)
            {
                skillAnimation.BarrierDmg();

                // With barrier 30 and adj -10, the barrier drops to 20 and no health is lost. With
                // adj -50, the barrier is emptied and the remaining -20 reaches health.
                if (valueBarrier + adj >= 0)
                {
                    valueBarrier += adj;
                    adj = 0;
                }
                else
                {
                    adj += valueBarrier;
                    valueBarrier = 0;

                    if (isDmgAni) playerAnimation.Dmg(friendData != null ? friendData.CharacterJob : CharacterManager.Instance.CharacterJob.e_Job);
                }
            }
            else
            {
                if (isDmgAni) playerAnimation.Dmg(friendData != null ? friendData.CharacterJob : CharacterManager.Instance.CharacterJob.e_Job);
            }
        }

        value += adj;

        // adj is corrected to the amount actually applied. With 15 health and adj -20, value is
        // -5, adj becomes -15 and health ends at 0. isDieProcess false leaves the character at 0
        // without dying.
        if (value <= 0)
        {
            adj -= value;
            value = 0;
            if (isDieProcess) IsDie = true;
        }

        // The over-heal trim keeps the popup honest. With 90 of 100 and adj 20, the popup shows
        // +10.
        if (value > valueMax)
        {
            adj -= (value - valueMax);
            value = valueMax;
        }

        if (valueMax < 1) valueMax = 1;

        if (adj > 0)
        {
            if (healHPGO != null)
            {
                if (LoadingManager.LevelIsTown || LoadingManager.LevelIsTitle)
                {
                }
                else
                {
                    // The popup is switched off and on so that each heal re-enables it, even while
                    // the previous popup is still showing.
                    healHPGO.SetActive(false);
                    healHPGO.SetActive(true);
                    healHPText.text = "+" + adj;
                    healHPText.ForceBuild();
                }
            }
            else
            {
                Constants.LogError("Heal HP 오브젝트를 찾을 수 없습니다.");
            }
        }

        CurHealth = value;
        MaxHealth = valueMax;
        // BarrierDestroy is called whenever the remaining barrier is zero, including for heals
        // when no barrier existed.
        BarrierHealth = valueBarrier; if (valueBarrier <= 0) skillAnimation.BarrierDestroy();
        UpdateHPBarSize(value, valueMax);

        useHPItemAutomatically();
    }

    /// <summary>
    /// Returns false and changes nothing when the reduced cost exceeds current mana. With isCheck
    /// true, it only tests whether the cost is affordable. In town, negative adj skips everything
    /// and returns true, so no mana is spent there.
    /// </summary>
    public bool AdjustCurrentMana(int adj, bool isCheck = false)
    {
        if ((LoadingManager.LevelIsTown && adj > 0) || !LoadingManager.LevelIsTown)
        {
            int value = CurMana;
            int valueMax = MaxMana;

            if (adj < 0)
            {
                // The flat reduction is applied first, then the percentage reduction in
                // thousandths. For a cost of -100 with rate 200, minusPer is 20 and the cost
                // becomes -80. Reductions larger than the cost are capped at zero, never turned
                // into a gain.
                if (status.FinalStatus.NeedMPDecrease > 0)
                {
                    adj += status.FinalStatus.NeedMPDecrease;
                }

                if (status.FinalStatus.NeedMPDecreasePer > 0)
                {
                    int minusPer = CustomUtils.RoundToInt(-adj * status.FinalStatus.NeedMPDecreasePer * 0.001f);
                    adj += minusPer;
                }

                if (adj > 0) adj = 0;
            }

            value += adj;

            if (value < 0)
            {
                value -= adj;
                Constants.Log("플레이어의 마나가 부족합니다.");
                return false;
            }

            if (isCheck == false)
            {
                if (adj < 0)
                {
                    StopRegen();
                }

                if (value > valueMax)
                {
                    adj -= (value - valueMax);
                    value = valueMax;
                }

                if (valueMax < 1) valueMax = 1;

                if (adj > 0)
                {
                    if (healMPGO != null)
                    {
                        if (LoadingManager.LevelIsTown || LoadingManager.LevelIsTitle)
                        {
                        }
                        else
                        {
                            healMPGO.SetActive(false);
                            healMPGO.SetActive(true);
                            healMPText.text = "+" + adj;
                            healMPText.ForceBuild();
                        }
                    }
                    else
                    {
                        Constants.LogError("Heal MP 오브젝트를 찾을 수 없습니다.");
                    }
                }

                CurMana = value;
                MaxMana = valueMax;
                UpdateMPBarSize(value, valueMax);

                useMPItemAutomatically();
            }
        }

        return true;
    }

    /// <summary>
    /// The duration and amount are packed into one ArrayList because a coroutine started by name
    /// takes a single argument. Stopping by name first means only one timed health effect runs at a
    /// time.
    /// </summary>
    public void AdjustCurrentHealthSec(float duration, int adj)
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        list.Add(duration);
        list.Add(adj);
        StopCoroutine("adjustCurrentHealthSec");
        StartCoroutine("adjustCurrentHealthSec", list);
    }

    /// <summary>
    /// Same as the health version; a new call replaces any running timed mana effect.
    /// </summary>
    public void AdjustCurrentManaSec(float duration, int adj)
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        list.Add(duration);
        list.Add(adj);
        StopCoroutine("adjustCurrentManaSec");
        StartCoroutine("adjustCurrentManaSec", list);
    }

    void UpdateHPBarSize(int CurHealth, int MaxHealth)
    {
        if (onChangedHP != null) onChangedHP(CurHealth, MaxHealth);

        if (mPlayerMode == E_PlayerMode.AIPlayer)
        {
            bool isBossHPBar = false;

            if (isBossHPBar)
            {
                mBossHP.AdjustHP(CurHealth);
            }
            else
            {
                if (tk2dHpBarSpriteGO)
                {
					// The bar width scales from the full width. With a 200-unit bar and 30 of 100
					// health, the target width is 60, reached over 0.2 seconds.
					hpSize.x = healthBarLength * CurHealth / MaxHealth;
					tk2dSlicedTweenScale.Begin(tk2dHpBarSpriteGO, 0.2f, hpSize);
                }
            }
        }
    }

    void UpdateMPBarSize(int CurMana, int MaxMana)
    {
        if (onChangedMP != null) onChangedMP(CurMana, MaxMana);

        if (mPlayerMode == E_PlayerMode.AIPlayer)
        {
            if (tk2dMpBarSpriteGO)
            {
				// The MP bar width is scaled from healthBarLength, the HP bar's full width.
				mpSize.x = healthBarLength * CurMana / MaxMana;
				tk2dSlicedTweenScale.Begin(tk2dMpBarSpriteGO, 0.2f, mpSize);
            }
        }
    }

    /// <summary>
    /// Tries both potions at once; each one still checks all of its own conditions.
    /// </summary>
    public void UseItemAutomatically()
    {
        useHPItemAutomatically();
        useMPItemAutomatically();
    }

    /// <summary>
    /// Runs after every health change, but only for the local Player outside League levels, with
    /// the VIP feature and the option both on. It also needs an equipped HP item and quest data in
    /// StageManager.
    /// </summary>
    void useHPItemAutomatically()
    {
        if (!VIPManager.Instance.UsableAutoPotion)
            return;

        if (!OptionManager.Instance.IsAutoPotion)
            return;
				
		// PvP에서는 포션 사용 자제
		if(LoadingManager.loadedLevelName.Contains("League"))
			return;

        // 변수 0,0으로 나눌 때 예외 처리
        if (mPlayerMode != E_PlayerMode.Player) return;

        float value = CurHealth;
        int valueMax = MaxHealth;

        // An empty or full bar never triggers a potion; the empty case also covers a dead
        // character.
        if (value == 0) return;
        if (valueMax == 0) return;
        if (value == valueMax) return;

        if (!InventoryManager.Instance.EquipItemDic.ContainsKey(ItemPos.HP)) return;

        if (StageManager.Instance == null || StageManager.Instance.mQuestData == null) return;

        // value is a float, so this is a real ratio. 29 of 100 gives 0.29 and uses a potion; 30 of
        // 100 does not.
        if (value / valueMax < LIMIT_HP_MP_POINT)
        {
            UsableItemManager.Instance.UseItem(UsableItemManager.E_USABLE_TYPE.HPPotion);
        }
    }

    /// <summary>
    /// Same rules as the health version, applied to mana with the MP item slot and the MP potion.
    /// </summary>
    void useMPItemAutomatically()
    {
        if(!VIPManager.Instance.UsableAutoPotion)
            return;

		if (!OptionManager.Instance.IsAutoPotion)
			return;
				
		// PvP에서는 포션 사용 자제
		if(LoadingManager.loadedLevelName.Contains("League"))
			return;

        // 변수 0,0으로 나눌 때 예외 처리
        if (mPlayerMode != E_PlayerMode.Player) return;

        float value = CurMana;
        int valueMax = MaxMana;

        if (value == 0) return;
        if (valueMax == 0) return;
        if (value == valueMax) return;

        if (!InventoryManager.Instance.EquipItemDic.ContainsKey(ItemPos.MP)) return;

        if (StageManager.Instance == null || StageManager.Instance.mQuestData == null) return;

        if (value / valueMax < LIMIT_HP_MP_POINT)
        {
            UsableItemManager.Instance.UseItem(UsableItemManager.E_USABLE_TYPE.MPPotion);
        }
    }

    public void SetBossHP()
    {
    }

	/// <summary>
	/// These are the instantiated popup copies made in Awake, or null if CharacterManager had no
	/// matching effect; the adjust methods log an error when they are missing.
	/// </summary>
	GameObject healHPGO;
	GameObject healMPGO;
	tk2dTextMesh healHPText;
	tk2dTextMesh healMPText;
}
