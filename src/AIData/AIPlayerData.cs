/*
 * Holds one AI player's tuning values read from an XML node: distances, timers, point gains, an
 * initiative value and an attack type id. The constructor reads every value from a child element.
 * The attack type id is resolved lazily through AIDataManager into an AIAttackTypeData, and
 * getAttackType draws a random attack kind from it, falling back to None when no data is found.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;
using Script.Data.Manager;
using static Constants;

namespace AIData
{
    [System.Serializable]
    public class AIPlayerData
    {
        /// <summary>
        /// Child element names looked up on the node passed to the constructor; each must match the
        /// XML tag exactly, case included.
        /// </summary>
        const string Element_Code = "code";
        const string Element_AttackDistance = "AttackDistance";
        const string Element_SearchDistance = "SearchDistance";
        const string Element_EscapeDistance = "EscapeDistance";
        const string Element_AIPlayerMinDistance = "AIPlayerMinDistance";
        const string Element_PlayerDistance = "PlayerDistance";        
        const string Element_ResetPositionDistance = "ResetPositionDistance";
        const string Element_StayTime = "StayTime";
        const string Element_SkillPointIncreaseTime = "SkillPointIncreaseTime";
        const string Element_SkillPointIncreaseValue = "SkillPointIncreaseValue";
        const string Element_InteractionPointIncreaseTime = "InteractionPointIncreaseTime";
        const string Element_InteractionPointIncreaseValue = "InteractionPointIncreaseValue";
        const string Element_AttackAbleTime = "AttackAbleTime";
        const string Element_Initiative = "Initiative";
        const string Element_AttackType = "AttackType";

        //======================================================================================

        public readonly int Code;

        /// <summary>
        /// The constructor assigns each of these fields, so its values replace these initial ones.
        /// </summary>
        public readonly float AttackDistance = 2.0f;
        public readonly float SearchDistance = 6.0f;
        public readonly float EscapeDistance = 3.0f;
		public readonly float AIPlayerMinDistance = 2f;
        public readonly float PlayerDistance = 5.0f;
        public readonly float ResetPositionDistance = 8.0f;

        public readonly float StayTime;
        public readonly float SkillPointIncreaseTime = 8f;
        public readonly int SkillPointIncreaseValue = 1;
        public readonly float InteractionPointIncreaseTime;
        public readonly int InteractionPointIncreaseValue;
        public readonly float AttackAbleTime = 1.0f;
        public readonly int Initiative;

        /// <summary>
        /// Id passed to AIDataManager.GetAIAttackTypeData; it stays writable, but the cached
        /// AIAttackTypeData is not refreshed if it changes after the first read of AttackTypeData.
        /// </summary>
        public int AttackType = -1;
        private AIAttackTypeData attackTypeData;

        // ------------------------------------------------------
        public AIPlayerData(XmlNode node)
        {
            // Every element read below must exist: the XmlNode indexer yields null for a missing
            // child and reading InnerText then throws, so one absent tag aborts the whole record.
            Code = int.Parse(node[Element_Code].InnerText);

            // Decimals are parsed with the invariant culture, so a value written as "2.5" reads the
            // same on every device.
            AttackDistance = float.Parse(node[Element_AttackDistance].InnerText, CultureInfo.InvariantCulture);
            SearchDistance = float.Parse(node[Element_SearchDistance].InnerText, CultureInfo.InvariantCulture);
            EscapeDistance = float.Parse(node[Element_EscapeDistance].InnerText, CultureInfo.InvariantCulture);
			AIPlayerMinDistance = float.Parse(node[Element_AIPlayerMinDistance].InnerText, CultureInfo.InvariantCulture);
            PlayerDistance = float.Parse(node[Element_PlayerDistance].InnerText, CultureInfo.InvariantCulture);
            // Set to 10 here whatever the node holds, replacing the initializer of 8.
            ResetPositionDistance = 10f;

            StayTime = float.Parse(node[Element_StayTime].InnerText, CultureInfo.InvariantCulture);
            SkillPointIncreaseTime = float.Parse(node[Element_SkillPointIncreaseTime].InnerText, CultureInfo.InvariantCulture);
            SkillPointIncreaseValue = int.Parse(node[Element_SkillPointIncreaseValue].InnerText);
            InteractionPointIncreaseTime = float.Parse(node[Element_InteractionPointIncreaseTime].InnerText, CultureInfo.InvariantCulture);
            InteractionPointIncreaseValue = int.Parse(node[Element_InteractionPointIncreaseValue].InnerText);
            AttackAbleTime = float.Parse(node[Element_AttackAbleTime].InnerText, CultureInfo.InvariantCulture);
            Initiative = int.Parse(node[Element_Initiative].InnerText);

            AttackType = int.Parse(node[Element_AttackType].InnerText);
        }

        public AIAttackTypeData AttackTypeData
        {
            get
            {
                // Loaded on first read and kept; if the manager returns null nothing is cached, so
                // each later read asks again.
                if (attackTypeData == null)
                {
                    attackTypeData = AIDataManager.Instance.GetAIAttackTypeData(AttackType);
                }

                return attackTypeData;
            }
        }

        public AIAttackEnum.AIAttakType getAttackType()
        {
            // Reading the property triggers the lookup; the backing field it filled is then used
            // directly.
            if (AttackTypeData != null)
            {
                return attackTypeData.GetRandomAIAttackType();
            }

            // Reached when the manager gave no data for AttackType.
            return AIAttackEnum.AIAttakType.None;
        }
    }
}
