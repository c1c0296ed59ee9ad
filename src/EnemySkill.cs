/*
 * Holds a serialized list of enemy skill data and has no behavior of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySkill : MonoBehaviour {

    public List<EnemySkillData> SkillList;

}
