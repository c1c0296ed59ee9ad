// Plain stand-in for the game's SmartFox server: skills. A character keeps its skill points, the
// levels of each upgrade of its skills and the four skills in its slots. Costs and maximum levels
// of the upgrades are the client's SkillUpgradeType values; the level a skill needs comes from the
// skill table, the point price and reset price from the basis table.
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class ServerCharacter
	{
		/// <summary>Skill points to spend; a new character has one level's worth (basis 51).</summary>
		public int SkillPoint = Tables.Basis(51);
		public short SkillPointBuyCount;
		/// <summary>The skills in the four slots, 0 for an empty slot.</summary>
		public readonly int[] SkillSlots = new int[4];
		/// <summary>Each learnt skill's levels, by skill id: [0] range, [1] mana, [2] power (or the passive's level).</summary>
		public readonly Dictionary<int, byte[]> SkillLevels = new Dictionary<int, byte[]>();
	}

	public partial class Handlers
	{
		public const string SKILL_LEVELUP = "51";
		public const string SKILL_SLOT_CHANGE = "52";
		public const string SKILL_POINT_BUY = "83";
		public const string SKILL_INIT = "84";

		public const byte NOT_ENOUGHT_SKILL_POINT = 24;
		public const byte LEVELUP_MAX = 74;

		/// <summary>SkillUpgradeType by key (1 range, 2 mana, 3 power, 4 passive): the level it raises, its point cost and maximum level.</summary>
		private static readonly Dictionary<byte, (int level, int sp, int max)> upgradeTypes = new Dictionary<byte, (int, int, int)>
		{
			{ 1, (0, 2, 5) }, { 2, (1, 1, 5) }, { 3, (2, 3, 3) }, { 4, (2, 3, 5) },
		};

		private void registerSkill()
		{
			Set(SKILL_LEVELUP, SkillLevelUp);
			Set(SKILL_SLOT_CHANGE, SkillSlotChange);
			Set(SKILL_POINT_BUY, SkillPointBuy);
			Set(SKILL_INIT, SkillInit);
		}

		/// <summary>
		/// Request "1" skill id, "2" upgrade key (1..3 for an active skill, 4 for a passive one).
		/// FAIL for an unknown skill or key, or below the skill's level; LEVELUP_MAX at the top
		/// level; NOT_ENOUGHT_SKILL_POINT without the cost. Reply "1" points left, "2" the skill's levels.
		/// </summary>
		public ISFSObject SkillLevelUp(Session session, ISFSObject request)
		{
			ServerCharacter c = session.Account.Playing;
			int id = request.GetInt("1");
			byte key = request.GetByte("2");
			Dictionary<string, string> skill = Tables.Find("SkillData", "skill_id", id);
			if (c == null || skill == null || !upgradeTypes.ContainsKey(key) || (key == 4) != (skill["skill_type"] == "2")
				|| c.Level < int.Parse(skill["need_level"]))
			{
				return Fail();
			}
			var upgrade = upgradeTypes[key];
			byte[] levels;
			if (!c.SkillLevels.TryGetValue(id, out levels))
			{
				levels = new byte[3];
			}
			if (levels[upgrade.level] >= upgrade.max)
			{
				return Result(LEVELUP_MAX);
			}
			if (c.SkillPoint < upgrade.sp)
			{
				return Result(NOT_ENOUGHT_SKILL_POINT);
			}
			c.SkillPoint -= upgrade.sp;
			levels[upgrade.level]++;
			c.SkillLevels[id] = levels;
			SFSObject reply = Success();
			reply.PutInt("1", c.SkillPoint);
			reply.PutSFSObject("2", skillLevel(id, levels));
			return reply;
		}

		/// <summary>Request "1": the four slots' skill ids (0 for none), each an active skill of the table. Reply: the result.</summary>
		public ISFSObject SkillSlotChange(Session session, ISFSObject request)
		{
			ServerCharacter c = session.Account.Playing;
			int[] slots = request.GetIntArray("1");
			if (c == null || slots.Length != c.SkillSlots.Length
				|| slots.Any(id => id != 0 && Tables.Rows("SkillData").All(r => r["skill_id"] != id.ToString() || r["skill_type"] != "1")))
			{
				return Fail();
			}
			slots.CopyTo(c.SkillSlots, 0);
			return Success();
		}

		/// <summary>
		/// One skill point for the basis price in diamonds (basis 25), up to the basis limit of
		/// purchases (26): FAIL past it, NOT_ENOUGHT_CASH without the diamonds. Reply "1" diamonds, "2" points.
		/// </summary>
		public ISFSObject SkillPointBuy(Session session, ISFSObject request)
		{
			ServerCharacter c = session.Account.Playing;
			int price = Tables.Basis(25);
			if (c == null || c.SkillPointBuyCount >= Tables.Basis(26))
			{
				return Fail();
			}
			if (!session.Account.PayDia(price))
			{
				return Result(NOT_ENOUGHT_CASH);
			}
			c.SkillPointBuyCount++;
			c.SkillPoint++;
			SFSObject reply = Success();
			reply.PutInt("1", session.Account.Dia);
			reply.PutInt("2", c.SkillPoint);
			return reply;
		}

		/// <summary>
		/// Forgets every skill level and empties the slots for the basis price in diamonds (basis
		/// 22); the points spent come back. NOT_ENOUGHT_CASH without the diamonds. Reply "1" diamonds, "2" points.
		/// </summary>
		public ISFSObject SkillInit(Session session, ISFSObject request)
		{
			ServerCharacter c = session.Account.Playing;
			int price = Tables.Basis(22);
			if (c == null)
			{
				return Fail();
			}
			if (!session.Account.PayDia(price))
			{
				return Result(NOT_ENOUGHT_CASH);
			}
			foreach (var skill in c.SkillLevels)
			{
				bool passive = Tables.Find("SkillData", "skill_id", skill.Key)["skill_type"] == "2";
				foreach (var upgrade in upgradeTypes.Where(u => (u.Key == 4) == passive))
				{
					c.SkillPoint += skill.Value[upgrade.Value.level] * upgrade.Value.sp;
				}
			}
			c.SkillLevels.Clear();
			System.Array.Clear(c.SkillSlots, 0, c.SkillSlots.Length);
			SFSObject reply = Success();
			reply.PutInt("1", session.Account.Dia);
			reply.PutInt("2", c.SkillPoint);
			return reply;
		}

		/// <summary>The character's skill levels, each as DCharSkillLevel reads it.</summary>
		private static SFSArray skillLevels(ServerCharacter c)
		{
			SFSArray list = SFSArray.NewInstance();
			foreach (var skill in c.SkillLevels)
			{
				list.AddSFSObject(skillLevel(skill.Key, skill.Value));
			}
			return list;
		}

		/// <summary>As DCharSkillLevel reads it: "1" id, "2" range level, "3" mana level, "4" power (or passive) level.</summary>
		private static SFSObject skillLevel(int id, byte[] levels)
		{
			SFSObject o = SFSObject.NewInstance();
			o.PutInt("1", id);
			o.PutByte("2", levels[0]);
			o.PutByte("3", levels[1]);
			o.PutByte("4", levels[2]);
			return o;
		}
	}
}
