/// <summary>
/// First byte of the RESULT_MONSTER_SENDDATA payload: what the rest of the byte array holds. 1 is
/// a monster wave, which the handler reads as a plain number, so these start at 2.
/// </summary>
public enum PROTOCOL_ID : byte
{
	PROTOCOL_ID_MONSTER_CREATE_DATA = 2,
	RAID_BOSS_PATTERN_COUNT_TILE,
	RAID_BOSS_DAMAGE_REAPPER,
	RAID_BOSS_CORE_TIMEOUT_DAMAGE_REAPPER,
	RAID_CORE_SELECT_TILE,
	BOSS_HEAL_PLUS_HP,
	RAID_CORE_BUFF_BOSS_HEAL_PLUS_HP,
}
