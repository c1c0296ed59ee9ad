/*
 * Loads three XML tables of AI data (action sectors, player data and attack-type weights) and
 * answers lookups into them. preLoad reads each text asset into one reused XmlDocument and keeps
 * only the root element's child nodes. The three registered read methods then turn those node
 * lists into dictionaries, report progress, log and skip duplicate keys, and drop the node lists.
 * Action rows become Sector1, Sector2 or Sector3 objects depending on their Sector number, and
 * each parses its action names and optional ATK, DEF, Duration, Use and Action values.
 * AIAttackTypeData holds ten weights and draws a weighted random attack type from them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using UnityEngine;
using Script.Data.Manager.Base;
using AIData;
using AIActionData;

namespace Script.Data.Manager
{
    public class AIDataManager : BaseDataManager<AIDataManager>
    {
        /// <summary>
        /// These resource paths are loaded through BundlePatchManager in preLoad. Each child of an
        /// asset's root element becomes one row object in the read methods.
        /// </summary>
        private const string PATH_OF_AI_ACTION_DATA = "Data/AI/AIActionData";
        private const string PATH_OF_AI_PLAYER_DATA = "Data/AI/AIPlayerData";
        private const string PATH_OF_AI_ATTACK_TYPE_DATA = "Data/AI/AIAttackTypeData";

        /// <summary>
        /// preLoad fills these node lists and the matching read method consumes them. Each read
        /// method sets its list back to null once its dictionary is built.
        /// </summary>
        private XmlNodeList aiActionDataList;
        private XmlNodeList aiPlayerDataList;
        private XmlNodeList aiAttackTypeDataList;

        /// <summary>
        /// Lookup tables keyed by SectorCode, player Code and attack-type No. Each stays null until
        /// its read method runs with a non-null node list.
        /// </summary>
        private Dictionary<SectorCode, SectorBase> actionDataDic;
        private Dictionary<int, AIPlayerData> aiPlayerDataDic;
        private Dictionary<int, AIPlayerData> aiPlayerData_WordlBossDic;
        private Dictionary<int, AIAttackTypeData> aiAttackTypeDic;

        public AIDataManager()
        {

        }

        /// <summary>
        /// Registers the three read methods, each with the same argument 1. If preLoad found no
        /// asset, the matching reader returns without touching its dictionary.
        /// </summary>
        protected override void setLoadEvent()
        {
            _setLoadEvent(readAIActionData, 1);
            _setLoadEvent(readAIPlayerData, 1);
            _setLoadEvent(readAIAttackTypeData, 1);
        }
        protected override void preLoad()
        {
            TextAsset textAssetAsync;
            // One XmlDocument is reused for all three files. A null XmlResolver means no external
            // resources are resolved while parsing.
            XmlDocument xmlAsync = new XmlDocument();
            xmlAsync.XmlResolver = null;

            #region readAIActionData
            textAssetAsync = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>(PATH_OF_AI_ACTION_DATA);
            if (textAssetAsync != null)
            {
                xmlAsync.LoadXml(textAssetAsync.text);
                // The asset is unloaded as soon as its text is parsed, since only the XML tree is
                // kept.
                Resources.UnloadAsset(textAssetAsync);
                textAssetAsync = null;

                // Only the root's child list is kept. RemoveAll detaches that root from the
                // document, so the list keeps its nodes when the document is reused for the next
                // file.
                aiActionDataList = xmlAsync.DocumentElement.ChildNodes;
                xmlAsync.RemoveAll();
            }
            #endregion
            #region readAIPlayerData
            textAssetAsync = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>(PATH_OF_AI_PLAYER_DATA);
            if (textAssetAsync != null)
            {
                xmlAsync.LoadXml(textAssetAsync.text);
                Resources.UnloadAsset(textAssetAsync);
                textAssetAsync = null;

                aiPlayerDataList = xmlAsync.DocumentElement.ChildNodes;
                xmlAsync.RemoveAll();
            }
            #endregion
            #region readAIAttackTypeData
            textAssetAsync = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>(PATH_OF_AI_ATTACK_TYPE_DATA);
            if (textAssetAsync != null)
            {
                xmlAsync.LoadXml(textAssetAsync.text);
                Resources.UnloadAsset(textAssetAsync);
                textAssetAsync = null;

                aiAttackTypeDataList = xmlAsync.DocumentElement.ChildNodes;
                xmlAsync.RemoveAll();
            }
            #endregion
        }

        protected override void addEvent()
        {

        }

        protected override void removeEvent()
        {

        }
        /// <summary>
        /// Empties the dictionaries but keeps their instances. The read methods reuse an existing
        /// dictionary and clear it again before refilling it.
        /// </summary>
        protected override void clearData()
        {
            if (actionDataDic != null)
                actionDataDic.Clear();

            if (aiPlayerDataDic != null)
                aiPlayerDataDic.Clear();

            if (aiPlayerData_WordlBossDic != null)
                aiPlayerData_WordlBossDic.Clear();

            if (aiAttackTypeDic != null)
                aiAttackTypeDic.Clear();
        }
        
        protected override void clearCachedData()
        {

        }

        #region --- Load Xml Data ---

        /// <summary>
        /// Builds actionDataDic from aiActionDataList. progress is set to i / size before each row,
        /// so with 4 rows it reports 0, 0.25, 0.5 and 0.75, and never 1 inside the loop.
        /// </summary>
        private void readAIActionData(ref float progress)
        {
            if (aiActionDataList == null)
                return;

            int size = aiActionDataList.Count;
            if (actionDataDic == null)
                actionDataDic = new Dictionary<SectorCode, SectorBase>(size);

            actionDataDic.Clear();
            for (int i = 0; i < size; i++)
            {
                progress = (float)i / size;
                // Parsing the key throws on non-numeric text or on a sector 1 code outside 1 to 6,
                // and that stops the whole read.
                SectorCode sc = new SectorCode(aiActionDataList[i]);
                // SectorCode is a struct, so keys compare by their Sector and Code values. On a
                // duplicate the first row is kept, and later rows are logged and skipped.
                if (actionDataDic.ContainsKey(sc))
                {
                    Constants.LogError("This SetcorCode already exists: " + sc);
                    continue;
                }

                // convertDataToSectorData throws for an unknown sector or an out-of-range code,
                // and the exception ends the loop.
                actionDataDic.Add(sc, convertDataToSectorData(sc, aiActionDataList[i]));
            }


            // With the node list dropped, a second call returns early until preLoad fills the list
            // again.
            aiActionDataList = null;
        }

        /// <summary>
        /// Follows the same pattern as readAIActionData, keyed by AIPlayerData.Code; the first row
        /// for each code is kept.
        /// </summary>
        private void readAIPlayerData(ref float progress)
        {
			if (aiPlayerDataList == null)
				return;

            int size = aiPlayerDataList.Count;
            if (aiPlayerDataDic == null)
                aiPlayerDataDic = new Dictionary<int, AIPlayerData>(size);

            aiPlayerDataDic.Clear();
            for (int i = 0; i < size; i++)
            {
                progress = (float)i / size;
                AIPlayerData data = new AIPlayerData(aiPlayerDataList[i]);
                if (aiPlayerDataDic.ContainsKey(data.Code))
                {
                    Constants.LogError("겹치는 Code값이 존재합니다 : Code = ", data.Code);
                    continue;
                }

                aiPlayerDataDic.Add(data.Code, data);
            }

            aiPlayerDataList = null;
        }

        /// <summary>
        /// Follows the same pattern, keyed by AIAttackTypeData.No.
        /// </summary>
        private void readAIAttackTypeData(ref float progress)
        {
            if(aiAttackTypeDataList == null)
                return;

            int size = aiAttackTypeDataList.Count;
            if (aiAttackTypeDic == null)
                aiAttackTypeDic = new Dictionary<int, AIAttackTypeData>(size);

            aiAttackTypeDic.Clear();
            for (int i = 0; i < size; i++)
            {
                progress = (float)i / size;
                AIAttackTypeData data = new AIAttackTypeData(aiAttackTypeDataList[i]);
                if (aiAttackTypeDic.ContainsKey(data.No))
                {
                    Constants.LogError("겹치는 No값이 존재합니다 : No = ", data.No);
                    continue;
                }

                aiAttackTypeDic.Add(data.No, data);
            }

            aiAttackTypeDataList = null;
        }

        #endregion

        /// <summary>
        /// Builds the key with the two-int constructor, which skips the range check, so any pair
        /// can be looked up. A missing pair returns null.
        /// </summary>
        public SectorBase GetAIActionData(int sector, int code)
        {
            SectorCode sc = new SectorCode(sector, code);
            return actionDataDic.ContainsKey(sc) ? actionDataDic[sc] : null;
        }

        /// <summary>
        /// Returns null for an unknown code.
        /// </summary>
        public AIPlayerData GetAIPlayerData(int code)
        {
            return aiPlayerDataDic.ContainsKey(code) ? aiPlayerDataDic[code] : null;
        }

        public AIAttackTypeData GetAIAttackTypeData(int no)
        {
            return aiAttackTypeDic.ContainsKey(no) ? aiAttackTypeDic[no] : null;
        }

        /// <summary>
        /// Node를 받으면 섹터코드에 맞게 돌려주는 함수
        /// </summary>
        private SectorBase convertDataToSectorData(SectorCode sc, XmlNode node)
        {
            // Sector 1 accepts codes 1 to 6, and sectors 2 and 3 accept 0 to 9. Any other sector,
            // such as 0 or 4, throws. Sector 1 codes were already checked when the SectorCode was
            // parsed.
            switch(sc.Sector)
            {
                case 1:
                    if (sc.Code < 1 || sc.Code > 6)
                        throw new Exception("AI Action Code Error, Sector: " + sc.Sector + ", Code: " + sc.Code);

                    return new Sector1(node);

                case 2:
                    if (sc.Code < 0 || sc.Code > 9)
                        throw new Exception("AI Action Code Error, Sector: " + sc.Sector + ", Code: " + sc.Code);

                    return new Sector2(node);
                case 3:
                    if (sc.Code < 0 || sc.Code > 9)
                        throw new Exception("AI Action Code Error, Sector: " + sc.Sector + ", Code: " + sc.Code);

                    return new Sector3(node);

                default:
                    throw new Exception("AI Action Code Error, Sector: " + sc.Sector + ", Code: " + sc.Code);
            }
        }
    }
}

namespace AIActionData
{
    /// <summary>
    /// Composite key made of a Sector and a Code, read from a row's Sector and Code elements.
    /// </summary>
    public struct SectorCode
    {
        private const string Element_Sector = "Sector";
        private const string Element_Code = "Code";

        public readonly int Sector;
        public readonly int Code;

        public SectorCode(XmlNode node)
        {
            // int.Parse throws when either element is missing or not a number. Only sector 1 gets
            // a range check here, 1 to 6.
            Sector = int.Parse(node[Element_Sector].InnerText);
            Code = int.Parse(node[Element_Code].InnerText);

            switch (Sector)
            {
                case 1:
                    if (Code < 1 || Code > 6)
                        throw new Exception("AI Action Code Error, Sector: " + Sector + ", Code: " + Code);
                    break;
            }
        }

        /// <summary>
        /// WorldBoss Pattern 사용할 때 만듦
        /// </summary>
        public SectorCode(int sector, int code)
        {
            Sector = sector;
            Code = code;
        }
    }

    /// <summary>
    /// 액션 데이터의 상위 클래스 (데이터의 기본 액션열을 저장한다, 액션에 따른 데이터를 파싱한다)
    /// </summary>
    public abstract class SectorBase
    {
        /// <summary>
        /// Char is protected because each subclass reads it into its own enum.
        /// </summary>
        protected const string Element_Char = "Char";

        private const string Element_Value1 = "Value1";
        private const string Element_Value2 = "Value2";
        private const string Element_Value3 = "Value3";
        private const string Element_ATK = "ATK";
        private const string Element_DEF = "DEF";
        private const string Element_Duration = "Duration";
        private const string Element_Use = "Use";
        private const string Element_Action = "Action";

        /// <summary>
        /// Names must match the XML text exactly, because lookup compares each enum name through
        /// ToString and Equals.
        /// </summary>
        public enum E_SectorChar : int
        {
            Ohs,
            Ths,
            Stf,
            Spr,
            Clw,
            Ktr,
        }
        public enum E_SectorChar23 : int
        {
            Potion,
            Idle,
            Berserk,
            Fury,
            Sad,
            Hi,
            Fun,
            Absurd,
            Love,
            Warning,
            Yawning,
            Go,
            Awesome,
            Exhaustion,
            Thankyou,
            Surprise,
            Angel,
        }
        /// <summary>
        /// Action values name one of these members. A numeric code written as a plain number
        /// matches the A-prefixed member, so 101 becomes A101.
        /// </summary>
        public enum E_Action : int
        {
            Atk = 0,
            Skill = 1,
            AtkSkill = 2,
            CountSkill = 3,
            Dash = 4,
            BackDash = 5,
            Dodge = 6,
            A101 = 101,
            A102 = 102,
            A103 = 103,
        }
        /// <summary>
        /// Payload for A101: ATK, DEF and Duration, each null when its element is missing or empty.
        /// </summary>
        public struct Action101
        {
            public readonly int? Atk;
            public readonly int? Def;
            public readonly float? Duration;

            public Action101(int? atk, int? def, float? duration)
            {
                Atk = atk;
                Def = def;
                Duration = duration;
            }
        }
        public struct Action102
        {
            public readonly string Use;

            public Action102(string use)
            {
                Use = use;
            }
        }
        public struct Action103
        {
            public readonly string Action;

            public Action103(string action)
            {
                Action = action;
            }
        }

        /// <summary>
        /// Filled for every row, whatever actions it lists. The fields hold nulls when their
        /// elements are absent.
        /// </summary>
        public readonly Action101 A101;
        public readonly Action102 A102;
        public readonly Action103 A103;

        /// <summary>
        /// Gets one entry each for Value1, Value2 and Value3, in that order, so it holds three
        /// entries after a successful construction.
        /// </summary>
        private List<E_Action> e_actionList = new List<E_Action>(3);
        public List<E_Action> e_ActionList
        {
            get { return e_actionList; }
        }

        /// <summary>
        /// Actions are parsed before the optional fields, so a bad action name throws before any
        /// ATK or Duration text is read.
        /// </summary>
        public SectorBase(XmlNode node)
        {
            string value1 = node[Element_Value1].InnerText;
            string value2 = node[Element_Value2].InnerText;
            string value3 = node[Element_Value3].InnerText;
            setAction(value1);
            setAction(value2);
            setAction(value3);

            // An ATK of "15" yields 15 and a blank ATK yields null. Duration uses the invariant
            // culture, so "1.5" reads as 1.5 under any device locale. Non-numeric text makes Parse
            // throw.
            A101 = new Action101
                (
                 isNullOrBlank(node, Element_ATK) ? (int?)null : int.Parse(node[Element_ATK].InnerText),
                 isNullOrBlank(node, Element_DEF) ? (int?)null : int.Parse(node[Element_DEF].InnerText),
                 isNullOrBlank(node, Element_Duration) ? (float?)null : float.Parse(node[Element_Duration].InnerText, CultureInfo.InvariantCulture)
                );

            string use = !isNullOrBlank(node, Element_Use) ? node[Element_Use].InnerText : null;
            A102 = new Action102(use);

            string action = !isNullOrBlank(node, Element_Action) ? node[Element_Action].InnerText : null;
            A103 = new Action103(action);
        }

        /// <summary>
        /// Maps one action string to an E_Action by name. A numeric string first gains an A prefix,
        /// so "102" matches A102 and "Dash" matches Dash, while "4" becomes "A4", matches nothing
        /// and throws.
        /// </summary>
        private void setAction(string actionValue)
        {
            if (CustomUtils.IsNumber(actionValue))
                actionValue = "A" + actionValue;

            foreach (E_Action a in Enum.GetValues(typeof(E_Action)))
            {
                if (a.ToString().Equals(actionValue))
                {
                    e_actionList.Add(a);
                    return;
                }
            }

            // The reported index is the count so far plus one, so a bad Value2 after a valid
            // Value1 is reported as Action Value 2.
            throw new Exception("Action Value " + (e_actionList.Count + 1) + " Error: " + actionValue);
        }

        /// <summary>
        /// True when the row's own text is empty, the named child is missing, or the child's text
        /// is empty. Any of these makes the optional field null.
        /// </summary>
        private bool isNullOrBlank(XmlNode node, string name)
        {
            return node == null || node.InnerText == null || node.InnerText.Equals(string.Empty) || node[name] == null || node[name].InnerText == null || node[name].InnerText.Equals(string.Empty);
        }
    }
    public class Sector1 : SectorBase
    {
        public readonly E_SectorChar e_Sector;
        /// <summary>
        /// The base constructor runs first, so action errors come before Char errors. Char must
        /// name an E_SectorChar member exactly, case included, or the constructor throws.
        /// </summary>
        public Sector1(XmlNode node) : base(node)
        {
            string s = node[Element_Char].InnerText;
            foreach (E_SectorChar c in Enum.GetValues(typeof(E_SectorChar)))
            {
                if (c.ToString().Equals(s))
                {
                    e_Sector = c;
                    return;
                }
            }

            throw new Exception("Sector Char Error: " + s);
        }
    }
    public class Sector2 : SectorBase
    {
        public readonly E_SectorChar23 e_Sector;
        /// <summary>
        /// Same as Sector1, except Char must name an E_SectorChar23 member.
        /// </summary>
        public Sector2(XmlNode node) : base(node)
        {
            string s = node[Element_Char].InnerText;
            foreach (E_SectorChar23 c in Enum.GetValues(typeof(E_SectorChar23)))
            {
                if (c.ToString().Equals(s))
                {
                    e_Sector = c;
                    return;
                }
            }

            throw new Exception("Sector Char Error: " + s);
        }
    }
    public class Sector3 : SectorBase
    {
        public readonly E_SectorChar23 e_Sector;
        /// <summary>
        /// Parses exactly like Sector2; sector 3 rows use the same E_SectorChar23 names.
        /// </summary>
        public Sector3(XmlNode node) : base(node)
        {
            string s = node[Element_Char].InnerText;
            foreach (E_SectorChar23 c in Enum.GetValues(typeof(E_SectorChar23)))
            {
                if (c.ToString().Equals(s))
                {
                    e_Sector = c;
                    return;
                }
            }

            throw new Exception("Sector Char Error: " + s);
        }
    }
}

namespace AIData
{
    /// <summary>
    /// AI의 공격 타입, 해당 타입의 공격 확률이 어느정도 되는지 가지고 있다.
    /// </summary>
    public class AIAttackTypeData
    {
        private const string Element_No = "No";
        private const string Element_Combo1 = "Combo1";
        private const string Element_DashAttack = "DashAttack";
        private const string Element_Combo2 = "Combo2";
        private const string Element_MAttack1 = "MAttack1";
        private const string Element_Combo3 = "Combo3";
        private const string Element_Combo4 = "Combo4";
        private const string Element_MAttack2 = "MAttack2";
        private const string Element_Combo5 = "Combo5";
        private const string Element_MAttack3 = "MAttack3";
        private const string Element_Combo6 = "Combo6";

        public readonly int No;
        public readonly int Combo1;
        public readonly int DashAttack;
        public readonly int Combo2;
        public readonly int MAttack1;
        public readonly int Combo3;
        public readonly int Combo4;
        public readonly int MAttack2;
        public readonly int Combo5;
        public readonly int MAttack3;
        public readonly int Combo6;

        /// <summary>
        /// Every weight element must be present and numeric, or int.Parse throws.
        /// </summary>
        public AIAttackTypeData(XmlNode node)
        {
            No = int.Parse(node[Element_No].InnerText);
            Combo1 = int.Parse(node[Element_Combo1].InnerText);
            DashAttack = int.Parse(node[Element_DashAttack].InnerText);
            Combo2 = int.Parse(node[Element_Combo2].InnerText);
            MAttack1 = int.Parse(node[Element_MAttack1].InnerText);
            Combo3 = int.Parse(node[Element_Combo3].InnerText);
            Combo4 = int.Parse(node[Element_Combo4].InnerText);
            MAttack2 = int.Parse(node[Element_MAttack2].InnerText);
            Combo5 = int.Parse(node[Element_Combo5].InnerText);
            MAttack3 = int.Parse(node[Element_MAttack3].InnerText);
            Combo6 = int.Parse(node[Element_Combo6].InnerText);
        }

        /// <summary>
        /// 해당 타입별 랜덤 확률을 적용해서 AIAttackType을 리턴한다
        /// </summary>
        public Constants.AIAttackEnum.AIAttakType GetRandomAIAttackType()
        {
            // The argument order fixes the index each weight yields: Combo1 is 0, DashAttack is 1,
            // and so on up to Combo6 at 9. That index is passed to Constants.ToEnum.
            int type = getRateValue(Combo1, DashAttack, Combo2, MAttack1, Combo3, Combo4, MAttack2, Combo5, MAttack3, Combo6); 
            return Constants.ToEnum<Constants.AIAttackEnum.AIAttakType>(type);
        }

        /// <summary>
        /// Picks an index at random, with each index's chance proportional to its rate.
        /// </summary>
        private int getRateValue(params int[] rates)
        {
            int total, check;
            total = 0;
            check = 0;

            foreach (int rate in rates)
            {
                total += rate;
            }

            // The int overload of UnityEngine.Random.Range excludes the upper bound, so random
            // runs from 0 to total minus 1.
            int random = UnityEngine.Random.Range(0, total);

            // Walks the running sum and returns the first index whose sum exceeds random. With
            // rates 10, 0, 30 the total is 40. A draw of 25 is not under 10 or 10, then falls
            // under 40 and returns 2. A weight of 0 is never chosen.
            for (int i = 0; i < rates.Length; i++)
            {
                check += rates[i];
                if (random < check)
                    return i;
            }

            // Reached when no running sum exceeds the draw, as when every weight is 0.
            return 0;
        }
    }
}
