/*
 * Runs a raid scene, and sets itself up only when the dungeon type is Raid. Awake caches the boss
 * components, registers the boss under monster index 0 and builds a TileRow by TileCol grid of
 * empty tile objects; pattern data refers to these tiles by a number starting at 1. Attack
 * patterns schedule a boss animation, warning effects and attack effects on the chosen tiles,
 * using coroutines whose waits come from millisecond fields of RaidBossPatternData. Core summons
 * spawn a core monster on a tile and start a buff effect. Server HP values correct the client's
 * boss health. The buff effect objects and the looping buff sound are owned here and removed by
 * RemoveCoreBuff or RemoveCoreBuffAll.
 */
using Script.Data.Manager;
using Script.Data.Enum;
using Script.Data.DNData;
using Script.UI.Base;
using Script.UI.Notice;
using Script.UI.StageResult;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class RaidManager : NonCreateSingleton<RaidManager>
{
    /// <summary>
    /// TileWidth and TileHeight give the size of the whole grid, not of one tile; each tile gets
    /// TileWidth / TileCol by TileHeight / TileRow.
    /// </summary>
    public int TileCol = 5;
    public int TileRow = 4;
    public float TileWidth = 1.0f;
    public float TileHeight = 1.0f;

    [SerializeField]
    private GameObject bossGameObject;
    private RaidBossAnimation bossAni;
    private RaidBossAttack bossAttack;
    private EnemyHealth bossHealth;
    private EnemyStatus bossStatus;

    /// <summary>
    /// Filled row by row, so index = tile number − 1. With 5 columns, tile 7 is row 1, column 1.
    /// </summary>
    private List<GameObject> TileList = new List<GameObject>();

    /// <summary>
    /// At most one effect instance per buff type; a second summon of the same type is logged and
    /// not instantiated.
    /// </summary>
    private GameObject invincibleGO;
    private GameObject healGO;

    private float width;
    private float height;

    private void Awake()
    {
        // Outside a raid nothing below is cached or subscribed, while the other methods depend on
        // these fields.
        if (MultiDungeonManager.Instance.DGType != MultiDungeonManager.DungeonType.Raid)
        {
            return;
        }

        bossAni = bossGameObject.GetComponent<RaidBossAnimation>();
        bossAttack = bossGameObject.GetComponent<RaidBossAttack>();
        bossHealth = bossGameObject.GetComponent<EnemyHealth>();
        bossStatus = bossGameObject.GetComponent<EnemyStatus>();

        // The boss is monster index 0; cores are registered under their own coreMonsterIndex in
        // SetCoreEffect.
        MultiDungeonManager.Instance.AddMonsterTransform(0, bossGameObject.transform);

        GameObject TileParent = new GameObject("Tile");
        Transform TileParentTrans = TileParent.transform;
        // The new parent is a root object, so copying this object's localPosition places the grid
        // at that position.
        TileParentTrans.localPosition = transform.localPosition;

        width = TileWidth / TileCol;
        height = TileHeight / TileRow;

        // Tile names run from Tile 1 to Tile N in the same row-major order as TileList, so a
        // name's number equals index + 1.
        int cnt = 1;
        for (int i = 0; i < TileRow; i++)
        {
            for (int j = 0; j < TileCol; j++)
            {
                GameObject tile = new GameObject("Tile " + (cnt++));
                Transform TileTrans = tile.transform;

                TileTrans.parent = TileParentTrans;
                TileTrans.localPosition = Vector3.zero;

                // Columns go along +x and rows along −z, each offset by half a tile to reach its
                // centre. With the defaults (5×4 over 1×1), width is 0.2 and height 0.25, so tile
                // 7 sits at x 0.3, z −0.375 from the parent.
                TileTrans.localPosition = new Vector3(TileTrans.localPosition.x + width * j + width / 2.0f,
                                                      TileTrans.localPosition.y,
                                                      TileTrans.localPosition.z - (height * i) - height / 2.0f);
                // The y scale is the mean of the tile's width and depth, for example (0.2 + 0.25)
                // / 2 = 0.225.
                TileTrans.localScale = new Vector3(width, (width + height) / 2.0f, height);

                TileList.Add(tile);
            }
        }

        // OnDestroy removes an equal delegate built from the same method and instance, which
        // detaches this handler.
        CharacterManager.Instance.m_PlayerHealth.onPlayerDie += new PlayerHealth.DieEvent(onPlayerDie);
    }

    private void OnDestroy()
    {
        if (CharacterManager.Instance != null && CharacterManager.Instance.m_PlayerHealth != null)
        {
            CharacterManager.Instance.m_PlayerHealth.onPlayerDie -= new PlayerHealth.DieEvent(onPlayerDie);
        }

        // The looping buff sound is not stopped while the application is quitting.
        if (!isApplicationIsQuitting)
        {
            SoundManager.Instance.StopEffectLoop("Monster/Raid/Raid_buff_01");
        }
    }

    /// <summary>
    /// 공격패턴 선행 이펙트 노출
    /// </summary>
    public void SetPreEffect(RaidBossPatternData patternData, int rand_delay, List<short> selectedTitleNumList, bool isPlayBossAni = true)
    {
        if (isPlayBossAni)
        {
            Constants.Log("[레이드] 보스 애니메이션: ", patternData.skill_animation);
            bossAni.AnimationPlay(patternData.skill_animation);
        }

        // The warning effect is scheduled only when the pattern names one.
        if (!string.IsNullOrEmpty(patternData.pre_effect))
        {
            Constants.Log("[레이드] 준비 이펙트 있음: ", patternData.pre_effect);
            StartCoroutine(waitForPreEffect(patternData, rand_delay, selectedTitleNumList));
        }
        else
        {
            Constants.Log("[레이드] 준비 이펙트 없음");
        }

        // The shake comes damage_delay_time + 150 ms after the call. For example, 1200 ms gives
        // 1.35 s. rand_delay is not added, so repeats from SetRandomPreEffect all shake at that
        // same time.
        StartCoroutine("cameraEffect", (patternData.damage_delay_time + 150) / 1000f);
    }

    /// <summary>
    /// 카메라 흔들기 이펙트(실제 피격시 전)
    /// </summary>
    private IEnumerator cameraEffect(float delay)
    {
        yield return new WaitForSeconds(delay);

        CameraEffect.RaidShakeCamera(1.7f, 0.1f, 0);
    }

    private IEnumerator waitForPreEffect(RaidBossPatternData patternData, int rand_delay, List<short> selectedTitleNumList)
    {
        // All times arrive in milliseconds. The effect starts pre_effect_time before the moment
        // damage lands. For example, damage 2000, pre 800 and random 500 give a wait of 1.7 s.
        float damage_delay_time = patternData.damage_delay_time / 1000f;
        float pre_effect_time = patternData.pre_effect_time / 1000f;
        float rand_delay_time = rand_delay / 1000f;
        float delayTime = damage_delay_time - pre_effect_time + rand_delay_time;
        Constants.Log("[레이드] 대미지 딜레이: ", damage_delay_time, ", 이펙트 시간: ", pre_effect_time, ", 랜덤 딜레이 시간: ", rand_delay_time, ", 실제 대기 시간: ", delayTime);

        yield return new WaitForSeconds(delayTime);

        showEffect(patternData.pre_effect, selectedTitleNumList, patternData);
    }

    private void setAtkEffect(RaidBossPatternData patternData, int rand_delay, List<short> selectedTitleNumList)
    {
        if (!string.IsNullOrEmpty(patternData.atk_effect))
        {
            Constants.Log("[레이드] 공격 이펙트 있음: ", patternData.atk_effect);
            StartCoroutine(waitForAtkEffect(patternData, rand_delay, selectedTitleNumList));
        }
        else
        {
            Constants.Log("[레이드] 공격 이펙트 없음");
        }
    }

    private IEnumerator waitForAtkEffect(RaidBossPatternData patternData, int rand_delay, List<short> selectedTitleNumList)
    {
        float damage_delay_time = patternData.damage_delay_time / 1000f;
        float atk_effect_time = patternData.atk_effect_time / 1000f;
        float rand_delay_time = rand_delay / 1000f;
        // Same timing as the warning effect but with atk_effect_time as the lead. For example,
        // damage 2000, atk 300 and random 0 give a wait of 1.7 s.
        float delayTime = damage_delay_time - atk_effect_time + rand_delay_time;
        Constants.Log("[레이드] 대미지 딜레이: ", damage_delay_time, ", 이펙트 시간: ", atk_effect_time, ", 랜덤 딜레이 시간: ", rand_delay_time, ", 실제 대기 시간: ", delayTime);

        yield return new WaitForSeconds(delayTime);

        showEffect(patternData.atk_effect, selectedTitleNumList, patternData);
    }

    private void showEffect(string effectName, List<short> selectedTitleNumList, RaidBossPatternData patternData)
    {
        // Builds one log line listing every selected tile number.
        StringBuilder sb = new StringBuilder();
        sb.Append("총 선택된 타일 번호: ");
        for (int i = 0; i < selectedTitleNumList.Count; i++)
        {
            sb.Append(selectedTitleNumList[i]);
            if (i != selectedTitleNumList.Count - 1)
            {
                sb.Append(", ");
            }
        }
        Constants.Log("[레이드] " + sb.ToString());

        for (int i = 0; i < selectedTitleNumList.Count; i++)
        {
            // Tile numbers start at 1, so 1 is subtracted to get the TileList index.
            int index = selectedTitleNumList[i] - 1;

            if (TileList.Count > index)
            {
                EffectPoolManager.Instance.ShowEffect(effectName, TileList[index].transform.position);
            }
            else
            {
                Constants.LogError("[레이드] 타일 수 보다 큰 타일넘버가 들어옴: ", (index + 1));
            }
        }
    }

    /// <summary>
    /// 랜덤으로 N번 노출시키는 공격 선행 이펙트 노출
    /// </summary>
    public void SetRandomPreEffect(RaidBossPatternData patternData, int rand_delay, List<List<short>> randList, bool isPlayBossAni = false)
    {
        if (isPlayBossAni)
        {
            Constants.Log("[레이드] 보스 애니메이션: ", patternData.skill_animation);
            bossAni.AnimationPlay(patternData.skill_animation);
        }

        Constants.Log("[레이드] 랜덤 공격 횟수: ", randList.Count, ", 랜덤 딜레이: ", rand_delay / 1000f);
        // Repeat i is delayed by rand_delay × (i + 1). For example, rand_delay 400 and three lists
        // add 0.4, 0.8 and 1.2 s. Attack effects are scheduled only on this path, not by
        // SetPreEffect alone.
        for (int i = 0; i < randList.Count; i++)
        {
            SetPreEffect(patternData, rand_delay * (i + 1), randList[i], false);
            setAtkEffect(patternData, rand_delay * (i + 1), randList[i]);
        }
    }

    /// <summary>
    /// 코어 소환
    /// </summary>
    public void SetCoreEffect(RaidBossPatternData patternData, short choiceTileNum, int coreMonsterIndex, byte core_buff_type)
    {        
        // Converts the byte from the message into the buff enum with the ToEnum extension.
        RaidCoreAnimation.E_CoreBuffType buffType = core_buff_type.ToEnum<RaidCoreAnimation.E_CoreBuffType>();  // 코어 버프 타입
        switch(buffType)
        {
            case RaidCoreAnimation.E_CoreBuffType.None:
                {
                    // 지금까지는 버프의 None이 꽝이었는데 지금 구조에서는 None이 나올 수 없어서 메시지 변경
                    NoticeUIManager.ShowNotice(E_LocalizeKey.A856); // 몬스터의 피를 회복했습니다
                }
                break;
            case RaidCoreAnimation.E_CoreBuffType.Invincible:
                {
                    // Both buff types use the same looping sound path, so removing either buff
                    // stops it.
                    SoundManager.Instance.PlayEffectLoop("Monster/Raid/Raid_buff_01");

                    NoticeUIManager.ShowNotice(E_LocalizeKey.A880);   // 몬스터가 무적 상태가 되었습니다
                    if (invincibleGO == null)
                    {
                        invincibleGO = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/Effect/EF_B_Core_invincible");
                    }
                    else
                    {
                        Constants.LogError("[레이드] 잘못된 진입, 같은 버프가 2회이상 생성된 경우");
                    }
                }
                break;
            case RaidCoreAnimation.E_CoreBuffType.Healing:
                {
                    SoundManager.Instance.PlayEffectLoop("Monster/Raid/Raid_buff_01");

                    NoticeUIManager.ShowNotice(E_LocalizeKey.A881);   // 아레아의 체력이 빠르게 회복됩니다
                    if (healGO == null)
                    {
                        healGO = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/Effect/EF_B_Core_healing");	
                    }
                    else
                    {
                        Constants.LogError("[레이드] 잘못된 진입, 같은 버프가 2회이상 생성된 경우");
                    }
                }
                break;
            default:
                {
                    Constants.LogError("[레이드] 정의되지 않은 버프 타입: ", buffType);
                }
                break;
        }

        bossAni.AnimationPlay(patternData.skill_animation);
        // Pattern tile numbers start at 1; after this the value is a TileList index.
        choiceTileNum -= 1; //1 부터 시작되는 데이터를 배열로 관리하기 위해 -1

        if (TileList.Count > choiceTileNum)
        {
            // The core prefab is loaded from under Public/Monster/ using the pattern's core_effect
            // name.
            GameObject tmpGO = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/Monster/" + patternData.core_effect);

            if (tmpGO != null)
            {
                tmpGO.transform.position = TileList[choiceTileNum].transform.position;
                int index = NonCreateSingleton<StageDataManager>.Instance.GetMonsterNameByPrefabNameID(tmpGO.name);
                EnemyStatus status = tmpGO.GetComponent<EnemyStatus>();

                status.EnemyNameID = index;
                status.Level = patternData.core_level;
                status.e_Monster = Constants.StatusEnum.E_Monster.RaidCore;
                // Init runs after the name ID, level and monster type are set, so it sees the
                // raid-core values.
                status.Init();

                RaidCoreAnimation ani = tmpGO.GetComponent<RaidCoreAnimation>();
                ani.Appear();
                // Stored on the core so that its Die or Hide can later call RemoveCoreBuff with
                // this type.
                ani.CoreBuffType = buffType;

                // Registered under the server-given index so later messages can find this core.
                MultiDungeonManager.Instance.AddMonsterTransform((short)coreMonsterIndex, tmpGO.transform);
            }
            else
            {
                Constants.LogError("[레이드] 코어 이펙트를 찾을 수 없습니다: ", patternData.core_effect);
            }
        }
        else
        {
            Constants.LogError("[레이드] 타일 수 보다 큰 타일넘버가 들어옴: ", choiceTileNum + 1);
        }
    }

    /// <summary>
    /// 코어 폭발
    /// </summary>
    public void CoreBoom()
    {
        // Only the sound is stopped here; the buff effect objects stay until RemoveCoreBuff or
        // RemoveCoreBuffAll.
        SoundManager.Instance.StopEffectLoop("Monster/Raid/Raid_buff_01");
        NoticeUIManager.ShowNotice(E_LocalizeKey.A857);   // 몬스터의 힘이 강해졌습니다
    }

    /// <summary>
    /// 플레이어 죽었을때 처리
    /// </summary>
    private void onPlayerDie(bool isDie)
    {
        // Only a true argument opens the stage-failed window.
        if (isDie)
        {
            UIManagerBase<StageResultUIManager>
                .CreateUI(
                    instance => instance.GetWindow<StageFailedWindow>()
                    .ShowWindow(true));
        }
    }

    /// <summary>
    /// 보스레벨만큼 체력셋팅
    /// </summary>
    public void SetBossLevel(int level)
    {
        Constants.Log("[레이드] 보스 레벨 셋팅: ", level);
        bossHealth.IsBoss = true;

        // The boss's name ID is looked up from its game object name before Init uses it.
        int index = NonCreateSingleton<StageDataManager>.Instance.GetMonsterNameByPrefabNameID(bossGameObject.name);
        bossHealth.BossNameID = index;
        bossStatus.Level = level;
        bossStatus.e_Monster = Constants.StatusEnum.E_Monster.RaidBoss;
        bossStatus.Init();
        bossAni.Appear();
    }

    /// <summary>
    /// 보스 회복됨(3: 퍼센트 4: 수치)
    /// </summary>
    public void BossHeal(int iPlusHP, int iCurHP, byte attackType)
    {
        NoticeUIManager.ShowNotice(E_LocalizeKey.A859);   // 몬스터의 체력이 회복되었습니다
        
        // Type 3 treats iPlusHP as tenths of a percent of max HP. For example, MaxHP 50000 and
        // iPlusHP 25 give (int)(50000 × 25 / 1000) = 1250. Types other than 3 and 4 skip straight
        // to the server correction.
        if (attackType == 3) // 퍼센트 개념
        {
            int restoreHP = (int)((int)bossHealth.MaxHP * iPlusHP / 1000.0f);
            Constants.Log("[레이드] 보스 HP 회복, 회복량: ", iPlusHP / 1000.0f, ", 클라 현재 HP: ", bossHealth.CurrentHP, ", 서버 현재 HP: ", iCurHP);
            bossHealth.AdjustCurrentHealth(restoreHP, true);
        }
        else if (attackType == 4) // 수치 개념
        {
            Constants.Log("[레이드] 보스 HP 회복, 회복량: ", iPlusHP, ", 클라 현재 HP: ", bossHealth.CurrentHP, ", 서버 현재 HP: ", iCurHP);
            bossHealth.AdjustCurrentHealth(iPlusHP, true);
        }

        // After the local heal, the client HP is moved toward the server's value.
        adjustBossHP(iCurHP);
    }

    private void adjustBossHP(int iCurHP)
    {
        // Compares the truncated client HP with the server value and adjusts by the difference.
        // For example, client 1200 and server 1000 gives −200.
        if ((int)bossHealth.CurrentHP != iCurHP) // 강제조정
        {
            Constants.LogError("[레이드] HP 강제조정, 클라 현재 HP: ", bossHealth.CurrentHP, ", 서버 현재 HP: ", iCurHP);
            int value = iCurHP - (int)bossHealth.CurrentHP;
            bossHealth.AdjustCurrentHealth(value, true);
        }
    }

    /// <summary>
    /// 코어몹에 의해 보스에 대미지처리
    /// </summary>
    public void BossCoreDamage(int damage, int curHP)
    {
        NoticeUIManager.ShowNotice(E_LocalizeKey.A858);   // 몬스터의 힘이 약해졌습니다

        Constants.Log("[레이드] 보스 대미지, 대미지: ", damage, ", 클라 현재 HP: ", bossHealth.CurrentHP, ", 서버 현재 HP: ", curHP);
        // Shown as a plain hit from the local player, with no critical or death flags, and then
        // corrected to the server HP.
        bossAttack.ProcessMultiDamage(CharacterManager.Instance.PlayerTransform, 0, damage, false, false, false);
        adjustBossHP(curHP);
    }

    /// <summary>
    /// 코어 버프 혹은 효과 제거
    /// </summary>
    public void RemoveCoreBuff(RaidCoreAnimation.E_CoreBuffType buffType)
    {
        switch(buffType)
        {
            // A None buff has nothing to remove.
            case RaidCoreAnimation.E_CoreBuffType.None:
                break;
            case RaidCoreAnimation.E_CoreBuffType.Invincible:
                {
					// The sound is stopped even when the effect object is already gone.
					SoundManager.Instance.StopEffectLoop("Monster/Raid/Raid_buff_01");
                    if (invincibleGO != null)
                    {
                        Destroy(invincibleGO);
                    }
                    else
                    {
                        Constants.LogError("[레이드] 잘못된 진입, 같은 버프가 2회이상 생성된 경우");
                    }
                }
                break;
            case RaidCoreAnimation.E_CoreBuffType.Healing:
                {
					SoundManager.Instance.StopEffectLoop("Monster/Raid/Raid_buff_01");
                    if (healGO != null)
                    {
                        Destroy(healGO);
                    }
                    else
                    {
                        Constants.LogError("[레이드] 잘못된 진입, 같은 버프가 2회이상 생성된 경우");
                    }
                }
                break;
            default:
                {
                    Constants.LogError("[레이드] 정의되지 않은 버프 타입: ", buffType);
                }
                break;
        }
    }

    /// <summary>
    /// 적용되고 있는 코어 버프 혹은 효과 전부 삭제(보스 혹은 플레이어 사망시 적용됨)
    /// </summary>
    public void RemoveCoreBuffAll()
    {
        SoundManager.Instance.StopEffectLoop("Monster/Raid/Raid_buff_01");
        if (invincibleGO != null)
        {
            Destroy(invincibleGO);
        }

        if (healGO != null)
        {
            Destroy(healGO);
        }

        // Also cancels every pending warning effect, attack effect and camera shake coroutine
        // started by this manager.
        StopAllCoroutines();
    }
}
