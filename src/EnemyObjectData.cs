/*
 * Wraps one spawned enemy or trap GameObject, caching its transform, renderers and behaviour
 * components so stage code can configure it through a single object. The constructor collects
 * renderers from the whole hierarchy and uses the object's tag to pick up either the enemy
 * components or the trap components. Stage setup then pushes level, name, monster type and AI
 * table data into those components. SetMonsterType should run before SetMonsterAIData, because it
 * swaps in the boss or normal AI and adds or removes the skill component that setAI,
 * setEnemyHealth and setEnemySkill read afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.Data.Stage;
using Script.Data.Manager;

/// <summary>
/// Name: Enemy Object Datas
/// Description: 몬스터 오브젝트 데이터
/// </summary>
[System.Serializable]
public class EnemyObjectData
{
    /// <summary>
    /// 몬스터 프리팹 Transform
    /// </summary>
    [SerializeField]
    private Transform myTransform;
    public Transform m_Transform { get { return myTransform; } }

    /// <summary>
    /// 몬스터 프리팹 게임 오브젝트
    /// </summary>
    [SerializeField]
    private GameObject myGameObject;
    public GameObject m_GameObject { get { return myGameObject; } }

    /// <summary>
    /// SkinnedMeshRenderer 리스트
    /// </summary>
    [SerializeField]
    private List<SkinnedMeshRenderer> skinnedMeshRendererList = new List<SkinnedMeshRenderer>();
    public List<SkinnedMeshRenderer> m_SkinnedMeshRendererList { get {return skinnedMeshRendererList;}}

    /// <summary>
    /// MeshRenderer 리스트
    /// </summary>
    [SerializeField]
    private List<MeshRenderer> meshRendererList = new List<MeshRenderer>();
    public List<MeshRenderer> m_MeshRendererList { get { return meshRendererList; } }
    
    /// <summary>
    /// Set only for objects tagged "Enemy", from a StageMonster component on the parent transform;
    /// it stays null for traps.
    /// </summary>
    public StageMonster m_StageMonster { get;private set; }

    /// <summary>
    /// 오브젝트명
    /// </summary>
    private string objName;
    /// <summary>
    /// The setter removes every "(Clone)" occurrence, so a parent named "Slime(Clone)" is stored as
    /// "Slime"; any other name is kept as is.
    /// </summary>
    public string ObjName
    {
        get { return objName; }
        private set
        {
            if (value.Contains("(Clone)"))
            {
                objName = value.Replace("(Clone)", string.Empty);
            }
            else
            {
                objName = value;
            }
        }
    }

    /// <summary>
    /// Monster AI Script
    /// </summary>
    [SerializeField]
    private AI m_ai;
    public AI m_AI { get { return m_ai; } }

    /// <summary>
    /// AdvancedMonster Movement Script
    /// </summary>
	[SerializeField]
	private AdvancedMovement advancedMovement;
	public AdvancedMovement m_AdvancedMovement { get { return advancedMovement; } }

    /// <summary>
    /// Monster EnemyAttack Script
    /// </summary>
    [SerializeField]
    private EnemyAttack enemyAttack;
    public EnemyAttack m_EnemyAttack { get { return enemyAttack; } }

    /// <summary>
    /// Obstacle Script
    /// </summary>
    [SerializeField]
    private Obstacle obstacle;
    public Obstacle m_Obstacle { get { return obstacle; } }

    /// <summary>
    /// ObstacleDoor Script
    /// </summary>
    [SerializeField]
    private ObstacleDoor obstacleDoor;
    public ObstacleDoor m_ObstacleDoor { get { return obstacleDoor; } }

    /// <summary>
    /// EnemyHealth Script
    /// </summary>
    private EnemyHealth enemyHealth;
    public EnemyHealth m_EnemyHealth { get { return enemyHealth; } }
    /// <summary>
    /// Returns the same field as m_EnemyHealth, which is null for objects that are not tagged
    /// "Enemy".
    /// </summary>
    public EnemyHealth GetEnemyHealth()
    {
        return enemyHealth;
    }

    /// <summary>
    /// EnemyStatus Script
    /// </summary>
    private EnemyStatus enemyStatus;

    /// <summary>
    /// EnemySkill Script
    /// </summary>
    private EnemySkill enemySkill;

    /// <summary>
    /// EnemyAnimationController Script
    /// </summary>
    private EnemyAnimation enemyAnimation;

    /// <summary>
    /// 페이즈 변경 스크립트
    /// </summary>
    private PhaseChange phaseChange;

    /// <summary>
    /// 보스 AI 스크립트
    /// </summary>
    private BossAI bossAI;

    /// <summary>
    /// The name is read from the parent transform, so the enemy object is expected to sit under a
    /// parent.
    /// </summary>
    public EnemyObjectData(GameObject enemy)
    {
        myGameObject = enemy;
        myTransform = enemy.transform;
        if (m_Transform == null || m_Transform.parent == null)
        {
            Constants.LogError(enemy);
        }
        ObjName = m_Transform.parent.name;

        // GetComponentsInChildren also returns renderers on the object itself; the Contains check
        // keeps each renderer in the list only once.
        MeshRenderer[] meshRen = enemy.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshren in meshRen)
        {
            if (!m_MeshRendererList.Contains(meshren))
            {
                m_MeshRendererList.Add(meshren);
            }
        }

        SkinnedMeshRenderer[] skinRen = enemy.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer skinmeshren in skinRen)
        {
            if (!m_SkinnedMeshRendererList.Contains(skinmeshren))
            {
                m_SkinnedMeshRendererList.Add(skinmeshren);
            }
        }

       
        // Only the "Enemy" and "Trap" tags fill component fields. Any other tag leaves them all
        // null, so the null-guarded setters below do nothing for it.
        switch (enemy.tag)
        {
            case "Enemy":
                m_ai = enemy.GetComponent<AI>();
                enemyAttack = enemy.GetComponent<EnemyAttack>();
				advancedMovement = enemy.GetComponent<AdvancedMovement>();
                enemyHealth = enemy.GetComponent<EnemyHealth>();
                enemyStatus = enemy.GetComponent<EnemyStatus>();
                enemySkill = enemy.GetComponent<EnemySkill>();
                enemyAnimation = enemy.GetComponent<EnemyAnimation>();
                m_StageMonster = enemy.transform.parent.GetComponent<StageMonster>();
                break;
            case "Trap":
                obstacle = enemy.GetComponent<Obstacle>();
                obstacleDoor = enemy.GetComponent<ObstacleDoor>();
                break;
        }
    }
    
    /// <summary>
    /// Silently ignored when the object has no EnemyStatus, for example a trap.
    /// </summary>
    public void SetLevel(int level)
    {
        if (enemyStatus != null)
        {
            enemyStatus.Level = level;
        }
    }

    /// <summary>
    /// 몬스터 이름
    /// </summary>
    public void SetEnemyName(int nameID)
    {
        if (enemyStatus != null)
        {
            enemyStatus.EnemyNameID = nameID;
        }        
    }

    /// <summary>
    /// 몬스터 타입 설정
    /// </summary>
    public void SetMonsterType(Constants.StatusEnum.E_Monster monsterType)
    {
        if (enemyStatus != null)
        {
            enemyStatus.e_Monster = monsterType;
        }

        // A boss type needs a BossAI plus an EnemySkill. Any existing non-boss AI is destroyed
        // immediately before the BossAI is added, so the object never carries both AIs at once.
        if (IsBossType(monsterType))
        {
            if (m_ai == null || (m_ai is BossAI) == false)
            {
                if (m_ai != null)
                {
                    MonoBehaviour.DestroyImmediate(m_ai as NormalAI);
                }
                m_ai = m_GameObject.AddComponent<BossAI>();
            }
            if (enemySkill == null)
            {
                enemySkill = m_GameObject.AddComponent<EnemySkill>();
            }
            // Cached so that setAI can fill boss-only fields and setEnemyHealth can mark health as
            // boss health.
            bossAI = m_ai as BossAI;
            m_GameObject.layer = LayerMask.NameToLayer("Boss");
        }
        else
        {
            // The non-boss path mirrors the boss path: it swaps to NormalAI, removes the skill
            // component and moves the object to the "Monster" layer.
            if (m_ai == null || (m_ai is NormalAI) == false)
            {
                if (m_ai != null)
                {
                    MonoBehaviour.DestroyImmediate(m_ai as BossAI);
                }
                m_ai = m_GameObject.AddComponent<NormalAI>();

            }

            // The field is not cleared, but Unity's overloaded equality treats a destroyed
            // component as null, so setEnemySkill's null check still skips it.
            if (enemySkill != null)
            {
                MonoBehaviour.DestroyImmediate(enemySkill);
            }
            m_GameObject.layer = LayerMask.NameToLayer("Monster");
        }
    }

    /// <summary>
    /// 보스형 몬스터 검사
    /// </summary>
    public bool IsBossType(Constants.StatusEnum.E_Monster monsterType)
    {
        // NormalBoss, HardBoss and Hidden_Boss count as bosses; every other value returns false.
        switch(monsterType)
        {
            case Constants.StatusEnum.E_Monster.NormalBoss:
            case Constants.StatusEnum.E_Monster.HardBoss:
            case Constants.StatusEnum.E_Monster.Hidden_Boss:
                return true;
        }
        return false;
    }

    /// <summary>
    /// 몬스터의 AI 정보 설정
    /// </summary>
    public void SetMonsterAIData(MonsterAIData aiData)
    {
        // Order matters here. setAI runs first and ends by calling Init on the AI. setEnemyHealth
        // reads bossAI, which is set by SetMonsterType. A missing AI, attack or health component
        // is logged and skipped, while a missing skill component is skipped silently.
        setAI(aiData);
        setEnemyAttack(aiData);
        setEnemyHealth(aiData);
        setEnemySkill(aiData);
    }

    /// <summary>
    /// AI 스탯 반영
    /// </summary>
    private void setAI(MonsterAIData aiData)
    {
        if (m_ai == null)
        {
            Constants.LogError("Ai is Null");
            return;
        }

        m_ai.mode = aiData.e_AIMode;
        m_ai.Cognizance = aiData.Cognizance;
        m_ai.Area1Distance = aiData.Area1Distance;
        m_ai.MinAttackDistance = aiData.MinAttackDistance;
        m_ai.MaxAttackDistance = aiData.MaxAttackDistance;
        m_ai.StopTime = aiData.StopTime;
        m_ai.AttackAbleTime = aiData.AttackAbleTime;
        m_ai.AttatkCoolTime = aiData.AttackCoolTime;
        m_ai.AttackBeforeDelayTime = aiData.AttackBeforeDelay;
        m_ai.AttackAfterDelayTime = aiData.AttackAfterDelay;
        m_ai.TargetChangeTime = aiData.TargetChangeTime;

        // Boss-only fields are applied only when the AI reports itself as a boss and
        // SetMonsterType has cached bossAI.
        if (m_ai.IsBoss && bossAI != null)
        {
            // Decision skills are stored by name, so each ID is resolved through StageDataManager;
            // an unknown ID becomes an empty string instead of failing.
            MonsterSkillData manageSkill = StageDataManager.Instance.GetManageSkillData(aiData.Area1DecisionSkill);
            if (manageSkill == null)
            {
                bossAI.Area1DecisionSkill = string.Empty;    
            }
            else
            {
                bossAI.Area1DecisionSkill = manageSkill.SkillName;
            }
            
            manageSkill = StageDataManager.Instance.GetManageSkillData(aiData.Area2DecisionSkill);
            if (manageSkill == null)
            {
                bossAI.Area2DecisionSkill = string.Empty;
            }
            else
            {
                bossAI.Area2DecisionSkill = manageSkill.SkillName;
            }

            bossAI.SkillAbleTime = aiData.SkillAbleTime;
            bossAI.Area2Distance = aiData.Area2Distance;
            // The list is rebuilt on each call. Unknown IDs stay in it as empty strings, so its
            // indices line up with aiData.SkillList.
            bossAI.SkillNameList = new List<string>(aiData.SkillList.Count);
            foreach (var item in aiData.SkillList)
            {
                manageSkill = StageDataManager.Instance.GetManageSkillData(item);
                bossAI.SkillNameList.Add(manageSkill == null ? string.Empty : manageSkill.SkillName);
            }

            bossAI.TimeCheckTime = aiData.TimeCheckTime;
            bossAI.DecisionPoint = aiData.DecisionPoint;

            // A PhaseNextAI of 0 means no phase change. Otherwise one PhaseChange component is
            // added on first use and reused on later calls.
            if (aiData.PhaseNextAI != 0)
            {
                if (phaseChange == null)
                {
                    phaseChange = myGameObject.AddComponent<PhaseChange>();
                }
                phaseChange.SetPhase(aiData.PhaseChange, aiData.PhaseNextAI);
            }
        }

        // Init runs last so the AI starts with all the table values already assigned.
        m_ai.Init();
    }

    /// <summary>
    /// 공격 속도 반영
    /// </summary>
    private void setEnemyAttack(MonsterAIData aiData)
    {
        if (enemyAttack == null)
        {
            Constants.LogError("EnemyAttack is Null");
            return;
        }

        enemyAttack.DamageCoolDown = aiData.DamageCoolDown;
        enemyAttack.throwObject = aiData.ThrowObject;
    }

    /// <summary>
    /// 몬스터 체력 스탯 반영
    /// </summary>
    private void setEnemyHealth(MonsterAIData aiData)
    {
        if (enemyHealth == null)
        {
            Constants.LogError("EnemyHealth is Null");
            return;
        }

        // Boss status comes from the cached bossAI set by SetMonsterType, not from the table data.
        enemyHealth.IsBoss = bossAI != null;
        enemyHealth.IsAutoRecovery = aiData.RecoveryUse;
        enemyHealth.RecoverySpeed = aiData.RecoverySpeed;
        enemyHealth.RecoveryValue = aiData.RecoveryValue;
    }

    /// <summary>
    /// 몬스터 스킬 데이터 넣기
    /// </summary>
    private void setEnemySkill(MonsterAIData aiData)
    {
        if (enemySkill == null)
        {
            return;
        }

        // The list is reused and cleared, so calling SetMonsterAIData again replaces the skills
        // instead of adding more.
        if (enemySkill.SkillList == null)
        {
            enemySkill.SkillList = new List<EnemySkillData>();
        }
        enemySkill.SkillList.Clear();

        for (int i = 0; i < aiData.SkillList.Count; i++)
        {
            int skillId = aiData.SkillList[i];
            // Unlike setAI, this step drops entries. For SkillList [101, 0, 999], where 101 exists
            // and 999 does not, the 0 is skipped without a log, 999 is logged and skipped, and
            // only one EnemySkillData is added.
            if (skillId == 0) continue;
            MonsterSkillData manageSkillData = StageDataManager.Instance.GetManageSkillData(skillId);
            if (manageSkillData==null)
            {
                Constants.LogError("잘못된 스킬 번호입니다: ", skillId);
            }
            else
            {
                // Copies each table field into a fresh runtime entry; a few field names differ
                // between the two types, such as DownAttack to IsDownAttack.
                EnemySkillData enemySkillData = new EnemySkillData();
                enemySkillData.SkillId = manageSkillData.SkillId;
                enemySkillData.SkillName = manageSkillData.SkillName;
                enemySkillData.SkillDamage = manageSkillData.SkillDamage;
                enemySkillData.Power = manageSkillData.Power;
                enemySkillData.SkillEffectName = manageSkillData.SkillEffectName;
                enemySkillData.SkillIdleName = manageSkillData.SkillIdleName;
                enemySkillData.SkillIdleEffectName = manageSkillData.SkillIdleEffectName;
                enemySkillData.IdleDuration = manageSkillData.IdleDuration;
                enemySkillData.SkillDuration = manageSkillData.SkillDuration;
                enemySkillData.MinAreaDistance = manageSkillData.MinAreaDistance;
                enemySkillData.MaxAreaDistance = manageSkillData.MaxAreaDistance;
                enemySkillData.StateRate = manageSkillData.StateRate;
                enemySkillData.IsDownAttack = manageSkillData.DownAttack;
                enemySkillData.IsBurn = manageSkillData.Burn;
                enemySkillData.IsFrozen = manageSkillData.Fronzen;
                enemySkillData.IsSlow = manageSkillData.Slow;
                enemySkillData.IsStun = manageSkillData.Stun;
                enemySkillData.IsDown = manageSkillData.Down;
                enemySkillData.IsEffectExit = manageSkillData.EffectExit;
                enemySkillData.EffectExitTime = manageSkillData.EffectExitTime;
                enemySkillData.MoveDuration = manageSkillData.MoveDuration;
                enemySkillData.MoveSpeed = manageSkillData.MoveSpeed;
                enemySkillData.MoveDelay = manageSkillData.MoveDelay;

                enemySkill.SkillList.Add(enemySkillData);
            }
        }
    }

    /// <summary>
    /// 캐릭터 초기화
    /// </summary>
    public void StartInit()
    {
        // Calls Init on status, attack, animation and health with no null checks, so all four
        // components must exist, which only the "Enemy" tag sets up.
        enemyStatus.Init();
        enemyAttack.StartInit();
        enemyAnimation.Init();
        enemyHealth.StartInit();
    }
}
