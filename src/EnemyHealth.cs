/*
 * Tracks an enemy's hit points and shows them on a boss HP controller or on a sliced-sprite bar.
 * EnemyStatus calls Init after loading its status, and Init copies HealthPoint into MaxHP and
 * CurrentHP, picks the display, and starts regeneration for bosses. AdjustCurrentHealth clamps
 * every change to 0..MaxHP, handles death, then updates the display. Marking the AI dead needs
 * StartInit to have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Battle;

public class EnemyHealth : MonoBehaviour
{
    private bool isItemDrop = false;

    public void SetItemDrop()
    {
        isItemDrop = true;
    }
    
	public bool IsBoss = false;
	public string BossImageName;
    public int HPLine;
    public List<Color> LineColorList = new List<Color>();
	public bool IsAutoRecovery;
    public float RecoverySpeed = 0.25f;
    public int RecoveryValue = 1;

	private AI ai;
    private BossHPController mBossHP;
    
    private tk2dSlicedSprite tk2dSpriteBar;
    private GameObject goBar;
    private float barLength;
    private Vector3 bossBarSize;
    private Vector2 barSize;

	/// <summary>
	/// ObscuredInt comes from the anti-cheat library and keeps the value encoded in memory; it
	/// converts implicitly to int in the arithmetic below.
	/// </summary>
	public ObscuredInt CurrentHP
	{
		get;
        private set;
	}

	public ObscuredInt MaxHP
	{
		get;
        private set;
    }
    
    public float CurrentHPPer
    {
        // Both values are cast to int, then divided as floats, so 30 of 120 gives 0.25 rather than
        // 0.
        get{ return (int)CurrentHP / (float)(int)MaxHP; }
    }
    
    private Constants.StatusEnum.E_Monster bossType = Constants.StatusEnum.E_Monster.NONE;

    private int bossNameID;
    public int BossNameID
    {
        get{ return bossNameID; }
        set{ bossNameID = value; }
    }
    
    void OnDestroy()
    {
        StopAllCoroutines();
    }

	public void StartInit()
    {
		ai = GetComponent<AI>();
		if(ai == null)
			Constants.LogError("AI 스크립트가 없습니다.");
    }

	
    public void Init()
    {
        EnemyStatus status = GetComponent<EnemyStatus>();
        if(status == null)
        {
            Constants.LogError("EnemyStatus does not Exist");
        }
        else
        {
            MaxHP = CurrentHP = status.HealthPoint;
            bossType = status.e_Monster;
            // A name ID set beforehand, for example through BossNameID, is kept; only zero falls
            // back to the status ID.
            if (bossNameID == 0) bossNameID = status.EnemyNameID;
        }
		
        if(IsBoss)
        {
            mBossHP = GetComponent<BossHPController>();
            if(mBossHP == null)
            {
                mBossHP = gameObject.AddComponent<BossHPController>();
            }
        }
        else
        {
            tk2dSlicedSprite[] listSlic = GetComponentsInChildren<tk2dSlicedSprite>(true);
            if(listSlic.Length > 0)
            {
                tk2dSpriteBar = listSlic[0];
            }
            if(tk2dSpriteBar == null)
            {
                Constants.LogError("tk2dSlicedSprite script does not Exist");
            }
            else
            {
                goBar = tk2dSpriteBar.gameObject;
                barSize = tk2dSpriteBar.dimensions;
                barLength = barSize.x;
            }
        }

		// Keeps CurrentHPPer and the bar width from dividing by zero when health is zero or the
		// status was missing.
		if(MaxHP < 1)
			MaxHP = 1;

        if (IsBoss)
        {
            // The flag is true only when the scene has no ShowBossHPTrigger.
            bool isRewardBossHP = FindObjectOfType(typeof(ShowBossHPTrigger)) == null;
            mBossHP.SetBossImageName(LanguageUtil.ToLanguageText(BossNameID), bossType, isRewardBossHP);
            mBossHP.SetHP(CurrentHP, MaxHP, HPLine, LineColorList);
            StartCoroutine("recoveryBossHP");
        }
    }

	public void AdjustCurrentHealth(int adj, bool changeHpbar = true)
    {
		if (IsBoss)
        {
			if (changeHpbar)
            {
				mBossHP.SetBossImageName(LanguageUtil.ToLanguageText(BossNameID), bossType, false);
			}
		}
        
        // For example, with MaxHP 100, CurrentHP 20 and adj -50, the sum is -30 and is clamped to
        // 0; 90 + 200 becomes 100.
        int hp = CurrentHP + adj;
		CurrentHP = Mathf.Clamp(hp, 0, MaxHP);
        
		// Death is handled only outside multi dungeons. There, HP and the display still update,
		// but this method does not mark the AI dead.
		if(CurrentHP == 0 && !MultiDungeonManager.Instance.IsDungeonPlaying)
		{
			if(ai != null)
			{
                // IsDie is set right after this check, so repeated hits at zero drop at most one
                // box. A box drops only after SetItemDrop and never in hidden stages.
                if(!ai.IsDie && isItemDrop && StageManager.Instance.mQuestData.DungeonType != QuestDungeonType.HIDDEN_STAGE) // 몬스터는 1마리라서 IsDie 중복체크 필요할듯
                {
                    GameObject go = Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>("Public/Item/ItemBox");
                    Vector3 offset = new Vector3(0,0.2f,0);
			        GameObject goItem = Instantiate(go, transform.position + offset, Quaternion.identity) as GameObject;
			        goItem.GetComponent<ItemBoxHelper>().DropEffect();
                }
				ai.IsDie = true;
			}
			if(IsBoss)
            {
                Script.UI.Base.UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattleBossWindow>().ShowWindow(false);
			}
		}

		if(IsBoss)
		{
            mBossHP.AdjustHP(CurrentHP, LanguageUtil.ToLanguageText(BossNameID), bossType);
		}
		else
		{
            // Width scales linearly with HP: a barLength of 100 at 30 of 120 HP gives 25, tweened
            // over 0.2 seconds.
            barSize.x = barLength * CurrentHP / MaxHP;
		    tk2dSlicedTweenScale.Begin(goBar, 0.2f, barSize);
		}
    }

    private IEnumerator recoveryBossHP()
    {
        float tweenTime = 0.25f;
        // The loop runs until HP reaches zero even if IsAutoRecovery is false, so turning it on
        // later resumes healing. The wait is raised to at least 0.25 seconds, so a RecoverySpeed
        // of 0.1 becomes 0.25.
        while(CurrentHP > 0)
        {
            if(RecoverySpeed < tweenTime)
            {
                RecoverySpeed = tweenTime;
            }
            yield return new WaitForSeconds(RecoverySpeed);
            if(IsAutoRecovery && CurrentHP < MaxHP)
            {
				// Passing false skips refreshing the boss name on each tick.
				AdjustCurrentHealth(RecoveryValue, false);
            }
        }
    }
}
