/*
 * Read-only view of a user's character: user and character IDs, name, job, gender, level, profile
 * URL, face and hair, and equipped items keyed by ItemPos.
 */
using Script.Data.Enum;
using Script.GameSystem.Job;
using System.Collections.Generic;

public interface IUserinfo
{
	int UserID { get; }

	int CharacterID { get; }

	string CharacterName { get; }

	BaseJob.E_Job CharacterJob { get; }

	BaseJob.E_Gender CharacterGender { get; }

	short CharacterLevel { get; }

	string ProfileURL { get; }

	int Face { get; }

	int Hair { get; }

	byte Hair_color { get; }

	Dictionary<ItemPos, DCharItem> EquipItemDic { get; }
}
