using UnityEngine;
using Script.Data.Manager;
using Script.Data.Stage;

/// <summary>
/// Moves a boss to its next AI once its HP falls to the phase line: the AI data named by the
/// current data replaces it, and that data may name a further phase.
/// </summary>
public class PhaseChange : MonoBehaviour
{
    /// <summary>
    /// HP percent at or below which the next phase starts.
    /// </summary>
    private int phaseHP;
    private int nextAI;
    private bool isChanged = true;

    private EnemyHealth enemyHealth;

    void Awake()
    {
        enemyHealth = GetComponent<EnemyHealth>();
    }

    /// <summary>
    /// Arms the next phase; a next AI of 0 leaves the boss in this phase.
    /// </summary>
    public void SetPhase(int phaseChangeHP, int phaseNextAI)
    {
        phaseHP = phaseChangeHP;
        nextAI = phaseNextAI;
        isChanged = phaseNextAI == 0;
    }

    void Update()
    {
        if (isChanged || enemyHealth == null || enemyHealth.CurrentHP <= 0)
            return;

        if (enemyHealth.CurrentHPPer * 100.0f > phaseHP)
            return;

        // Marked first: applying the data calls SetPhase again with the new phase.
        isChanged = true;

        MonsterAIData aiData = StageDataManager.Instance.GetManageAIData(nextAI);
        EnemyObjectData enemyData = EnemyManager.Instance != null ? EnemyManager.Instance.GetEnemy(gameObject) : null;
        if (aiData == null || enemyData == null)
        {
            Constants.LogError("Phase change failed: ", name, ", ", nextAI);
            return;
        }

        enemyData.SetMonsterAIData(aiData);
    }
}
