/*
 * Holds an enemy's damage range, defence and health as read-only values copied once from an
 * EnemyStatusDataHelper row.
 */
using Script.Data.DNData;
using UnityEngine;
using System;

[Serializable]
public class EnemyStatusData
{
    public readonly int MaxDamage;
    public readonly int MinDamage;
    public readonly int Defence;
    public readonly int Health;

    public EnemyStatusData(EnemyStatusDataHelper data)
    {
        MaxDamage = data.max_damage;
        MinDamage = data.min_damage;
        Defence = data.defence;
        Health = data.health;
    }
}
