/*
 * Registers every UI screen the game can open as a fixed set of entries. Each entry pairs a UI
 * manager's class name with the Resources path of its view and four display flags. The entries are
 * built once as static fields through a private constructor, so no other code can add one, and
 * GetValues and GetByManager read them back from the enum base class. CachedUIBaseTransform
 * resolves the UI root lazily: it uses the scene's resolution helper first, and otherwise
 * instantiates a root from UI_ROOT_PATH and keeps it across scene loads.
 */
using System.Collections.ObjectModel;
using EnhancedEnum;
using UnityEngine;

namespace Script.UI.Base
{
    /// <summary>
    /// One entry per screen, keyed by the class name of its UI manager, with the Resources path of
    /// its view (the value) and how it sits among the other screens. A fixed depth keeps a screen
    /// in its own depth band above the stacked screens; ignoreRatio marks full-screen views that
    /// the letterbox border has to cover.
    /// </summary>
    public class UIType : EnumBaseType<UIType, string, string>
    {
        /// <summary>
        /// Resources path of the fallback root prefab, read only when no UIResolutionHelper
        /// instance is found. Like every Resources.Load path, it is relative to a Resources folder
        /// and has no file extension.
        /// </summary>
        private const string UI_ROOT_PATH = "Public/UI/Basic/UI Root";

        /// <summary>
        /// True for only three entries, the screens that take more than one finger at once: the
        /// league battle, battle and control screens.
        /// </summary>
        public readonly bool IsMultiTouch;
        /// <summary>
        /// Null for a normally stacked screen; a number places the screen at that depth instead.
        /// Eight entries set one, from 400 for the web view to 900 for the notice.
        /// </summary>
        public readonly int? FixedDepth;
        /// <summary>
        /// True for six entries: title, character select, character create, town, world map and
        /// battle.
        /// </summary>
        public readonly bool IgnoreRatio;
        /// <summary>
        /// Defaults to true, so only entries that pass false opt out. There are eleven of them,
        /// among them the title, town, message box and tutorial screens.
        /// </summary>
        public readonly bool UseBackKey;

        /// <summary>
        /// The optional named arguments let each entry state only what differs from a plain
        /// stacked, single-touch screen that uses the back key. The base receives the manager name
        /// as key and the path as value.
        /// </summary>
        private UIType(string managerName, string path, bool isMultiTouch = false, int? fixedDepth = null, bool ignoreRatio = false, bool useBackKey = true)
            : base(managerName, path)
        {
            IsMultiTouch = isMultiTouch;
            FixedDepth = fixedDepth;
            IgnoreRatio = ignoreRatio;
            UseBackKey = useBackKey;
        }

        /// <summary>
        /// The key is the string GetByManager matches against, so a manager name that differs by
        /// even one character finds no entry.
        /// </summary>
        public string ManagerName => Key;
        public string Path => Value;

        // 타이틀, 캐릭터
        public static readonly UIType TitleUIManager = new UIType("TitleUIManager", "Public/UI/Title/Title UI", ignoreRatio: true, useBackKey: false);
        /// <summary>
        /// Fixed at 450, between the web view's 400 and the tutorial's 500.
        /// </summary>
        public static readonly UIType TermsUIManager = new UIType("TermsUIManager", "Public/UI/Title/Terms UI", fixedDepth: 450);
        public static readonly UIType CharacterSelectUIManager = new UIType("CharacterSelectUIManager", "Public/UI/CharacterCreate/CharacterSelect UI", ignoreRatio: true, useBackKey: false);
        public static readonly UIType CharacterCreateUIManager = new UIType("CharacterCreateUIManager", "Public/UI/CharacterCreate/CharacterCreate UI", ignoreRatio: true);
        public static readonly UIType CharacterInformationUIManager = new UIType("CharacterInformationUIManager", "Public/UI/Basic/CharacterInformation UI");

        // 공용
        public static readonly UIType MessageBoxUIManager = new UIType("MessageBoxUIManager", "Public/UI/Basic/MessageBox UI", fixedDepth: 700, useBackKey: false);
        /// <summary>
        /// The notice has the highest fixed depth, 900, above the touch notice at 800 and the exit
        /// prompt at 750.
        /// </summary>
        public static readonly UIType NoticeUIManager = new UIType("NoticeUIManager", "Public/UI/Basic/Notice UI", fixedDepth: 900, useBackKey: false);
        public static readonly UIType TouchNoticeUIManager = new UIType("TouchNoticeUIManager", "Public/UI/Basic/TouchNotice UI", fixedDepth: 800, useBackKey: false);
        /// <summary>
        /// The tooltip's 600 is below the message box's 700.
        /// </summary>
        public static readonly UIType ToolTipUIManager = new UIType("ToolTipUIManager", "Public/UI/Basic/ToolTip UI", fixedDepth: 600);
        public static readonly UIType SampleUIManager = new UIType("SampleUIManager", "Public/UI/Basic/Sample UI");
        public static readonly UIType ExitUIManager = new UIType("ExitUIManager", "Public/UI/Basic/Exit UI", fixedDepth: 750, useBackKey: false);
        /// <summary>
        /// At 400, the web view has the lowest of the fixed depths.
        /// </summary>
        public static readonly UIType WebViewUIManager = new UIType("WebViewUIManager", "Public/UI/Basic/WebView UI", fixedDepth: 400);
        public static readonly UIType SettingUIManager = new UIType("SettingUIManager", "Public/UI/Basic/Setting UI");
        public static readonly UIType LevelUpUIManager = new UIType("LevelUpUIManager", "Public/UI/Basic/LevelUp UI");
        public static readonly UIType VIPLevelUpUIManager = new UIType("VIPLevelUpUIManager", "Public/UI/Basic/VIPLevelUp UI");
        public static readonly UIType ItemListUIManager = new UIType("ItemListUIManager", "Public/UI/Basic/ItemList UI");
        public static readonly UIType UnSealProductionUIManager = new UIType("UnSealProductionUIManager", "Public/UI/Basic/UnSealProduction UI");
        public static readonly UIType SelectKeyUIManager = new UIType("SelectKeyUIManager", "Public/UI/Basic/SelectKey UI");
        public static readonly UIType LoginEventUIManager = new UIType("LoginEventUIManager", "Public/UI/Basic/LoginEvent UI");
        public static readonly UIType MissionAssistUIManager = new UIType("MissionAssistUIManager", "Public/UI/Basic/MissionAssist UI");
        public static readonly UIType HiddenDungeonUIManager = new UIType("HiddenDungeonUIManager", "Public/UI/Basic/HiddenDungeon UI");
        public static readonly UIType RouletteUIManager = new UIType("RouletteUIManager", "Public/UI/Basic/Roulette UI");
        public static readonly UIType ContentsResultUIManager = new UIType("ContentsResultUIManager", "Public/UI/Basic/ContentsResult UI");
        public static readonly UIType CostumePreviewUIManager = new UIType("CostumePreviewUIManager", "Public/UI/Basic/CostumePreview UI");

        // 마을
        public static readonly UIType TownUIManager = new UIType("TownUIManager", "Public/UI/Town/Town UI", ignoreRatio: true, useBackKey: false);
        /// <summary>
        /// Chat keeps normal stacking but opts out of the back key.
        /// </summary>
        public static readonly UIType ChatUIManager = new UIType("ChatUIManager", "Public/UI/Town/Chat UI", useBackKey: false);
        public static readonly UIType InventoryUIManager = new UIType("InventoryUIManager", "Public/UI/Town/Inventory UI");
        public static readonly UIType AchievementUIManager = new UIType("AchievementUIManager", "Public/UI/Town/Achievement UI");
        public static readonly UIType CommunityUIManager = new UIType("CommunityUIManager", "Public/UI/Town/Community UI");
        public static readonly UIType FriendUIManager = new UIType("FriendUIManager", "Public/UI/Town/Friend UI");
        public static readonly UIType LineFriendUIManager = new UIType("LineFriendUIManager", "Public/UI/Town/LineFriend UI");
        public static readonly UIType MailBoxUIManager = new UIType("MailBoxUIManager", "Public/UI/Town/MailBox UI");
        public static readonly UIType MainMissionUIManager = new UIType("MainMissionUIManager", "Public/UI/Town/MainMission UI");
        /// <summary>
        /// A path need not follow the grouping: this entry, listed with the town screens, loads
        /// from the StoryBook folder.
        /// </summary>
        public static readonly UIType StoryBookUIManager = new UIType("StoryBookUIManager", "Public/UI/StoryBook/StoryBook UI");
        public static readonly UIType VIPUIManager = new UIType("VIPUIManager", "Public/UI/Town/VIP UI");
        public static readonly UIType SaleEventUIManager = new UIType("SaleEventUIManager", "Public/UI/Town/SaleEvent UI");
        public static readonly UIType SaleBoothUIManager = new UIType("SaleBoothUIManager", "Public/UI/Town/SaleBooth UI");
        public static readonly UIType GuildCreateUIManager = new UIType("GuildCreateUIManager", "Public/UI/Town/GuildCreate UI");
        public static readonly UIType GuildLoginCheckUIManager = new UIType("GuildLoginCheckUIManager", "Public/UI/Town/GuildLoginCheck UI");
        public static readonly UIType GuildManagementUIManager = new UIType("GuildManagementUIManager", "Public/UI/Town/GuildManagement UI");
        public static readonly UIType GuildMemberInfoUIManager = new UIType("GuildMemberInfoUIManager", "Public/UI/Town/GuildMemberInfo UI");
        public static readonly UIType GuildRankingUIManager = new UIType("GuildRankingUIManager", "Public/UI/Town/GuildRanking UI");
        public static readonly UIType GuildSkillUIManager = new UIType("GuildSkillUIManager", "Public/UI/Town/GuildSkill UI");
        public static readonly UIType GuildTownUIManager = new UIType("GuildTownUIManager", "Public/UI/Town/GuildTown UI");
        public static readonly UIType GuildUpgradeUIManager = new UIType("GuildUpgradeUIManager", "Public/UI/Town/GuildUpgrade UI");
        public static readonly UIType GuildVIPUIManager = new UIType("GuildVIPUIManager", "Public/UI/Town/GuildVIP UI");

        // 상점
        public static readonly UIType CashShopUIManager = new UIType("CashShopUIManager", "Public/UI/Shop/CashShop UI");
        public static readonly UIType GoldShopUIManager = new UIType("GoldShopUIManager", "Public/UI/Shop/GoldShop UI");
        public static readonly UIType ContentsShopUIManager = new UIType("ContentsShopUIManager", "Public/UI/Shop/ContentsShop UI");
        public static readonly UIType UpgradeShopUIManager = new UIType("UpgradeShopUIManager", "Public/UI/Shop/UpgradeShop UI");
        public static readonly UIType EnchantShopUIManager = new UIType("EnchantShopUIManager", "Public/UI/Shop/EnchantShop UI");
        public static readonly UIType DecomposeShopUIManager = new UIType("DecomposeShopUIManager", "Public/UI/Shop/DecomposeShop UI");
        public static readonly UIType CostumeComposeShopUIManager = new UIType("CostumeComposeShopUIManager", "Public/UI/Shop/CostumeComposeShop UI");
        public static readonly UIType PetGrowthShopUIManager = new UIType("PetGrowthShopUIManager", "Public/UI/Shop/PetGrowthShop UI");

        // 스킬
        public static readonly UIType SkillUIManager = new UIType("SkillUIManager", "Public/UI/Skill/Skill UI");

        // 월드맵, 컨텐츠
        public static readonly UIType WorldMapUIManager = new UIType("WorldMapUIManager", "Public/UI/WorldMap/WorldMap UI", ignoreRatio: true);
        public static readonly UIType PvXSelectUIManager = new UIType("PvXSelectUIManager", "Public/UI/WorldMap/PvXSelect UI");
        public static readonly UIType InfinityForestUIManager = new UIType("InfinityForestUIManager", "Public/UI/InfinityForest/InfinityForest UI");
        public static readonly UIType TagMatchUIManager = new UIType("TagMatchUIManager", "Public/UI/WorldMap/TagMatch UI");
        public static readonly UIType LeagueUIManager = new UIType("LeagueUIManager", "Public/UI/League/League UI");
        /// <summary>
        /// Of the three league screens, only the battle takes multi-touch.
        /// </summary>
        public static readonly UIType LeagueBattleUIManager = new UIType("LeagueBattleUIManager", "Public/UI/League/LeagueBattle UI", isMultiTouch: true);
        public static readonly UIType LeagueResultUIManager = new UIType("LeagueResultUIManager", "Public/UI/League/LeagueResult UI");

        // 전투
        public static readonly UIType BattleUIManager = new UIType("BattleUIManager", "Public/UI/Battle/Battle UI", isMultiTouch: true, ignoreRatio: true);
        /// <summary>
        /// Control takes multi-touch and skips the back key but keeps the ratio, whereas the battle
        /// entry above also sets ignoreRatio.
        /// </summary>
        public static readonly UIType ControlUIManager = new UIType("ControlUIManager", "Public/UI/Control/Control UI", isMultiTouch: true, useBackKey: false);
        public static readonly UIType StageResultUIManager = new UIType("StageResultUIManager", "Public/UI/Battle/StageResult UI", useBackKey: false);

        // 튜토리얼
        public static readonly UIType TutorialUIManager = new UIType("TutorialUIManager", "Public/UI/Tutorial/Tutorial UI", fixedDepth: 500, useBackKey: false);

        /// <summary>
        /// Every entry declared above, as a read-only collection supplied by the base class.
        /// </summary>
        public static ReadOnlyCollection<UIType> GetValues()
        {
            return GetBaseValues();
        }

        /// <summary>
        /// The entry of a UI manager, by its class name; null when it has none.
        /// </summary>
        public static UIType GetByManager(string managerName)
        {
            return GetBaseByKey(managerName);
        }

        /// <summary>
        /// Filled on first read. Unity's overloaded null check also treats a destroyed root as
        /// null, so a root that has been lost is found or made again on the next read.
        /// </summary>
        private static Transform cachedUIBaseTransform;

        /// <summary>
        /// The UI root every screen is put under: the one in the scene, else one made from its view
        /// and kept across scenes, so open screens survive a scene change.
        /// </summary>
        public static Transform CachedUIBaseTransform
        {
            get
            {
                if (cachedUIBaseTransform == null)
                {
                    // A helper already in the scene takes priority, so no second root is
                    // instantiated.
                    UIResolutionHelper helper = NonCreateSingleton<UIResolutionHelper>.Instance;
                    if (helper != null)
                    {
                        cachedUIBaseTransform = helper.transform;
                    }
                    else
                    {
                        // Reached only while the cache is empty and no helper exists.
                        GameObject prefab = Resources.Load<GameObject>(UI_ROOT_PATH);
                        if (prefab == null)
                        {
                            // A missing prefab logs the path and returns null without caching, so
                            // every later read tries the load again and callers have to handle
                            // null.
                            Constants.LogError("경로가 잘못되었습니다: ", UI_ROOT_PATH);
                            return null;
                        }
                        // Instantiate names the copy after the prefab with a Clone suffix; the
                        // next line gives the root the prefab's plain name instead.
                        GameObject root = (GameObject)Object.Instantiate(prefab);
                        root.name = prefab.name;
                        // Keeps the root, and every screen under it, alive through scene loads.
                        Object.DontDestroyOnLoad(root);
                        cachedUIBaseTransform = root.transform;
                    }
                }
                return cachedUIBaseTransform;
            }
        }
    }
}
