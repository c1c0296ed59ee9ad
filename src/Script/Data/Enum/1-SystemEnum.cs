/*
 * Shared game enumerations for missions, quest modes, quest completion categories, shop types,
 * stage buffs, skills, sounds and tutorials, plus a struct holding four guild emblem indices. Most
 * enums give explicit integer values. E_StageBuffType is a [Flags] bitmask. E_TutorialType also
 * gives each member its own bit, so values of either type can be combined with bitwise OR.
 */
namespace Script.Data.Enum
{
    /// <summary>
    /// None is 0, so a zero-initialised field reads as no mission; the remaining codes run from 1
    /// to 10.
    /// </summary>
    public enum E_MainMissionType
    {
        None = 0,
        STAGE_CLEAR = 1,
        MONSTER_COUNT = 2,
        STAGE_CLEAR_EASY = 3,        // 스테이지 클리어(쉬움)
        STAGE_CLEAR_HARD = 4,        // 스테이지 클리어(어려움)
        RAID_CLEAR = 5,              // 레이드 클리어
        LEAGUE_TRY = 6,              // 리그 도전
        LEAGUE_WIN = 7,              // 리그 승리
        ITEM_GET = 8,            // 아이템 획득
        ITEM_UPGRADE = 9,        // 아이템 강화
        FRIEND_ACCOMPANY = 10,   // 친구 동행 플레이
    }
    /// <summary>
    /// Byte-backed: Mode1 to Mode5 take 1 to 5 implicitly, and casting a byte outside 0–5 yields an
    /// unnamed value.
    /// </summary>
    public enum E_QuestMode : byte
    {
        Init = 0,
        Mode1,
        Mode2,
        Mode3,
        Mode4,
        Mode5,
    }
    public enum E_QuestCompCategory
    {
        NONE = 0,
        Monster = 1,
        NPC = 2,
        Level = 3,
        Inven = 4,
        ComboCount = 5,
        Item = 6,
        TimeAttack = 7,
        Percent = 8,
        HitCount = 9,
        NoSkill = 10,
        NoObstacle = 11,
        Friend = 12,
        PvE = 13,
        MailSend = 14,
        Sell = 15,
        Enchant = 16,
        ComboSum = 17,
        SceneEnter = 18,
        NoItem = 19,
        Partner = 20,
        PartnerHelp = 21,
        NoPartner = 22,
        NoPartnerDie = 23,
        PartnerEnter = 24,
        NoDash = 25,
        Solo = 26,
        Making = 27,
        Disassemble = 28,
        MonsterPrefab = 29,
        Collect = 30,
        Pet = 31,
        PetUpgrade = 32,
        PetChange = 33,
        DownAtk = 34,
        SkillKill = 35,
        NoAuto = 36,
    }
    public enum E_QuestCompType
    {
        None = 0,
        Success = 1,
        Fail = 2,
    }
    /// <summary>
    /// Success is 0, so default(E_ResultKey) already reads as Success.
    /// </summary>
    public enum E_ResultKey
    {
        Success = 0,
        AlreadyExistedKey = 1,
        WrongKey = 2,
    }
    /// <summary>
    /// Numbering starts at 1, so a zero-initialised E_ShopType matches no member.
    /// </summary>
    public enum E_ShopType
    {
        Diamond = 1,
        Gold = 2,
        Equipment = 3,
        Costume = 4,
        Pet = 5,
        Consumable = 6,
        Beauty = 7,
        ActionPoint = 8,
        VIP = 9,
        SeasonCostume = 10,
    }
    [System.Flags]
    public enum E_StageBuffType
    {
        None = 0,
        Buff1 = 1 << 0,  // 1 (1) 강화당 확률
        Buff2 = 1 << 1,  // 2 (2) 보스 속도 20% 감소
        Buff3 = 1 << 2,  // 4 (4) 폭탄 속도 20% 증가
        Buff4 = 1 << 3,  // 8 (8) 성벽 HP 10% 증가
        /// <summary>
        /// int.MaxValue sets bits 0 to 30, so All contains every buff; for example, Buff1 | Buff3
        /// is 5, and All.HasFlag(Buff4) is true.
        /// </summary>
        All = int.MaxValue,
    }
    public enum E_SkillType
    {
        NONE = 0,
        Active = 1,
        Passive = 2,
    }
    public enum E_StageType
    {
        CountDown = 1,
        Defence = 2,
    }
    /// <summary>
    /// Values run without gaps from 0 to 38.
    /// </summary>
    public enum E_SoundPath
    {
        BtnBack01 = 0,
        BtnBack01_Inside = 1,
        BtnSelect01 = 2,
        BtnSelect01_Inside = 3,
        BtnTab01 = 4,
        BtnMenu01 = 5,
        PopUpOpen01 = 6,
S1 = 7,
S2 = 8,
S3 = 9,
S4 = 10,
S5 = 11,
S6 = 12,
S7 = 13,
S8 = 14,
S9 = 15,
S10 = 16,
S11 = 17,
S12 = 18,
S13 = 19,
S14 = 20,
S15 = 21,
S16 = 22,
S17 = 23,
S18 = 24,
S19 = 25,
S20 = 26,
S21 = 27,
S22 = 28,
S23 = 29,
S24 = 30,
S25 = 31,
S26 = 32,
S27 = 33,
S28 = 34,
S29 = 35,
S30 = 36,
S31 = 37,
S32 = 38,
    }
    public enum E_TutorialArrowType
    {
        Left = 0,
        Right = 1,
        Bottom = 2,
        Top = 3,
    }
    public enum E_TutorialNPCType
    {
        None = 0,
        Amy = 1,
        Dawin = 2,
        Walter = 3,
    }
    /// <summary>
    /// Each member after NONE is a separate bit, so Intro | Town gives 6; without [Flags], such a
    /// combined value prints as its number.
    /// </summary>
    public enum E_TutorialType
    {
        NONE = 0,
        Skip = 1 << 0,
        Intro = 1 << 1,
        Town = 1 << 2,
        FirstDungeon = 1 << 3,
        Upgrade = 1 << 4,
        UpgradeByStone = 1 << 5,
        Decompose = 1 << 6,
        SoulEnchant = 1 << 7,
        OptionChange = 1 << 8,
        CostumeCompose = 1 << 9,
        PetGrowth = 1 << 10,
        ALL = int.MaxValue,
    }
    public enum E_TutorialUIType
    {
        DialogueUI = 0,
        ClickUI = 1,
        CreateUI = 2,

        NoticePopup = 3,
        MessagePopup = 4,
        TouchMessagePopup = 5,
        CameraMovement = 6,

        Custom = 7,
    }
    /// <summary>
    /// As a value type, assignment copies all four indices, and default leaves each one at 0.
    /// </summary>
    public struct GuildEmblemData
    {
        public int IconDesignNo;
        public int IconColorNo;
        public int BgDesignNo;
        public int BgColorNo;
    };

    public enum E_RaidBoxType
    {
        NONE = 0,
        SET_ITEM = 1,
        ACCESSORIES = 2,
        SHOP_ITEM = 3,
        UPGRADE_ITEM = 4,
    }
}
