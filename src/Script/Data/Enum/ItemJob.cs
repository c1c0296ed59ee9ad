/*
 * Defines the job types an item can be worn by, plus helpers that name a job and decide whether
 * two jobs match. IsCompare treats ALL on either side as a match. Otherwise it folds each job into
 * its base group with getJobGroup, so an advanced job matches its base job and its sibling jobs.
 */
using System;

namespace Script.Data.Enum
{
    // 아이템 착용 가능 직업 타입
    public enum E_ItemJob
    {
        None = 0,
        ALL = 1,
        FIGHTER = 2,
        MAGICIAN = 3,
        THIEF = 4,
        ARCHER = 5,
        KNIGHT = 6,
        WARRIOR = 7,
        MAGE = 8,
        BATTLE_MAGE = 9,
        ROGUE = 10,
        ASSASSIN = 11
    }

    static class ItemJobUtil
    {
        /// <summary>
        /// Each job except None maps to its own localization key; None and any unlisted value fall
        /// through to an empty string.
        /// </summary>
        public static string GetItemJobName(this E_ItemJob itemJob)
        {
            switch (itemJob)
            {
                case E_ItemJob.ALL: return E_LocalizeKey.A205.ToText();
                case E_ItemJob.FIGHTER: return E_LocalizeKey.A206.ToText();
                case E_ItemJob.MAGICIAN: return E_LocalizeKey.A207.ToText();
                case E_ItemJob.THIEF: return E_LocalizeKey.A208.ToText();
                case E_ItemJob.ARCHER: return E_LocalizeKey.A209.ToText();
                case E_ItemJob.KNIGHT: return E_LocalizeKey.A99.ToText();
                case E_ItemJob.WARRIOR: return E_LocalizeKey.A100.ToText();
                case E_ItemJob.MAGE: return E_LocalizeKey.A101.ToText();
                case E_ItemJob.BATTLE_MAGE: return E_LocalizeKey.A102.ToText();
                case E_ItemJob.ROGUE: return E_LocalizeKey.A103.ToText();
                case E_ItemJob.ASSASSIN: return E_LocalizeKey.A104.ToText();
            }

            return string.Empty;
        }

        /// <summary>
        /// Symmetric, so swapping the arguments gives the same result. Example: KNIGHT vs WARRIOR
        /// both fold to FIGHTER and match, while KNIGHT vs MAGE gives FIGHTER vs MAGICIAN and
        /// fails.
        /// </summary>
        public static bool IsCompare(this E_ItemJob itemJob, E_ItemJob itemJob2)
        {
            if (itemJob == E_ItemJob.ALL) return true; // 아이템이 All인 경우
            if (itemJob2 == E_ItemJob.ALL) return true; // 상대 아이템이 All인 경우

            itemJob = itemJob.getJobGroup();
            itemJob2 = itemJob2.getJobGroup();

            // None never matches, even None against None, because these checks run before the
            // equality test.
            if (itemJob == E_ItemJob.None) return false;
            if (itemJob2 == E_ItemJob.None) return false;

            return itemJob == itemJob2;
        }

        /// <summary>
        /// ARCHER forms a group of its own. None and ALL are not listed and return None, though ALL
        /// never reaches here from IsCompare, which returns early for it.
        /// </summary>
        private static E_ItemJob getJobGroup(this E_ItemJob itemJob)
        {
            switch (itemJob)
            {
                case E_ItemJob.FIGHTER:
                case E_ItemJob.KNIGHT:
                case E_ItemJob.WARRIOR:
                    return E_ItemJob.FIGHTER;
                case E_ItemJob.MAGICIAN:
                case E_ItemJob.MAGE:
                case E_ItemJob.BATTLE_MAGE:
                    return E_ItemJob.MAGICIAN;
                case E_ItemJob.THIEF:
                case E_ItemJob.ROGUE:
                case E_ItemJob.ASSASSIN:
                    return E_ItemJob.THIEF;
                case E_ItemJob.ARCHER:
                    return E_ItemJob.ARCHER;
            }

            return E_ItemJob.None;
        }
    }
}
