/*
 * Plain data holders for the multiplayer dungeon: per-round spawn settings, attack hit ranges, and
 * monster attack and target-change records. AttackInfo can be built from defaults, from a table
 * row, or as a copy of another AttackInfo.
 */
using Script.Data.DNData;

namespace Multi.Object
{
	// 라운드별 몬스터 스폰 설정
	public class SpawnConfigData
	{
		public short index;
		public short maxSpawn;
		/// <summary>
		/// Index 0 is the x offset and index 1 the z offset from the arena centre;
		/// MultiDungeonController overwrites both to -5 and 5 before spawning.
		/// </summary>
		public float[] startLocationSpawns;
		public float[] endLocationSpawns;
		public float monsterHPper;
		/// <summary>
		/// setPrefabSpawnMonsters preloads one prefab per distinct ID listed here.
		/// </summary>
		public int[] monsterIDs;
		public int[] monsterAIs;
		public int[] monsterGrades;
		public int[] monsterLevels;
	}

	// 공격 판정 정보
	public class AttackInfo
	{
		public float minDistance;
		public float maxDistance;
		public float forwardAngle;
		public byte damageCount;
		public float damageDelay;
		public byte attackLevel;
		public float colliderScale;

		/// <summary>
		/// Defaults describe a hit from 0.2 to 2.3 units, within 25 degrees of forward, landing 3
		/// times with no delay.
		/// </summary>
		public AttackInfo(float minDistance = 0.2f, float maxDistance = 2.3f, float forwardAngle = 25f, byte damageCount = 3, float damageDelay = 0f, byte attackLevel = 0, float colliderScale = 1f)
		{
			this.minDistance = minDistance;
			this.maxDistance = maxDistance;
			this.forwardAngle = forwardAngle;
			this.damageCount = damageCount;
			this.damageDelay = damageDelay;
			this.attackLevel = attackLevel;
			this.colliderScale = colliderScale;
		}

		public AttackInfo(CharAttackInfoDataHelper data)
		{
			this.minDistance = data.min_distance;
			this.maxDistance = data.max_distance;
			this.forwardAngle = data.angle;
			this.damageCount = data.damage_count;
			this.damageDelay = data.damage_delay_time;
			this.attackLevel = data.attack_level;
			this.colliderScale = data.collider_scale;
		}

		/// <summary>
		/// Every field is a value type, so the copy can be edited without changing the source.
		/// </summary>
		public AttackInfo(AttackInfo data)
		{
			this.minDistance = data.minDistance;
			this.maxDistance = data.maxDistance;
			this.forwardAngle = data.forwardAngle;
			this.damageCount = data.damageCount;
			this.damageDelay = data.damageDelay;
			this.attackLevel = data.attackLevel;
			this.colliderScale = data.colliderScale;
		}
	}

	// 몬스터 공격 동기화 정보
	public class MonsterAttackData
	{
		public short monsterIndex;
		public short monsterAttackID;
		public float positionX;
		public float positionY;
		public float positionZ;
		public float rotateY;
	}

	// 몬스터 타겟 변경 정보
	public class MonsterTargetData
	{
		public int cid;
		public byte state;
		public int firstCid;

		public MonsterTargetData(int cid, byte state, int firstCid)
		{
			this.cid = cid;
			this.state = state;
			this.firstCid = firstCid;
		}
	}
}
