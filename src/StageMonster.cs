/*
 * Reports a monster's death through the static OnMonsterDie event shared by all monsters, passing
 * its group name, prefab name, monster kind and position. It plays a boss death sound first.
 */
using UnityEngine;
using Script.Data.Enum;

public class StageMonster : MonoBehaviour
{
	public static monsterDieEvent OnMonsterDie;

	public int MonsterNameID;
	public string MonsterGroupName = string.Empty;  //인덱스
	public int MonsterPosition = -1;  // 위치

    public delegate void monsterDieEvent(string monsterName, string prefabName, Constants.StatusEnum.E_Monster e_monster, Vector3 position);

	public void Die()
	{
		// Nothing happens, not even the boss sound, when no one has subscribed.
		if(OnMonsterDie != null)
        {
		    // Instantiated copies carry the (Clone) suffix; removing it gives the prefab's name.
		    string prefabName = name.Replace("(Clone)", string.Empty);
            EnemyStatus info = GetComponentInChildren<EnemyStatus>();
            // Without an EnemyStatus, the kind is passed as -1 and the position as Vector3.zero.
            Constants.StatusEnum.E_Monster tempMonster = info == null ? (Constants.StatusEnum.E_Monster)(-1) : info.e_Monster;

            switch (tempMonster)
            {
                case Constants.StatusEnum.E_Monster.NormalBoss:
                case Constants.StatusEnum.E_Monster.HardBoss:
                case Constants.StatusEnum.E_Monster.Hidden_Boss:
                    SoundManager.Instance.PlayEffect(E_SoundPath.S19);
                    break;
                case Constants.StatusEnum.E_Monster.RaidBoss:
                    SoundManager.Instance.PlayEffect(E_SoundPath.S20);
                    break;
                default:
                    break;
            }

			OnMonsterDie(MonsterGroupName, prefabName, tempMonster, info == null ? Vector3.zero : info.transform.position);
        }
	}
}
