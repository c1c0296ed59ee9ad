/*
 * Static helpers and nested constant holders used across the game. One group is extension methods:
 * picking a boss icon name for a monster kind, parsing strings and integers into enums, and
 * copying a dictionary into a new object's public fields by field name. Another group is logging
 * that runs only in debug builds; each message goes to the Unity console and, when
 * MDNManager.Instance exists, also to its ShowXcodeLog. Timestamp helpers scale a stamp by
 * multiplyTicks, add it to the Unix epoch, compare the result with DateTime.UtcNow shifted by a
 * delay, and format dates or spans by replacing brace tokens. The nested Resource class builds
 * data keys and file paths from persistentDataPath, so that field must be assigned before any path
 * is built; DNLog buffers text in one shared builder until ShowLog flushes it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds the static persistentDataPath field, which Resource.GetEnumResPath reads each time it is
/// called.
/// </summary>
public static class Constants
{
    /// <summary>
    /// iOS 저장공간
    /// </summary>
    public static string persistentDataPath;

    //================================================
    // 보스에 따른 아이콘 이용
    //================================================
    public static string BossIconName(this StatusEnum.E_Monster type)
    {
        // Groups several monster kinds under one icon; the name returned is a string key that
        // callers look up elsewhere.
        switch (type)
        {
            // The normal boss and both hard kinds share the normal boss icon.
            case StatusEnum.E_Monster.NormalBoss:
            case StatusEnum.E_Monster.HardMonster:
            case StatusEnum.E_Monster.HardBoss:
                return "Icon NormalBoss";
            // The raid boss and the raid core share the raid icon.
            case StatusEnum.E_Monster.RaidBoss:
            case StatusEnum.E_Monster.RaidCore:
                return "Icon RaidBoss";
            case StatusEnum.E_Monster.Hidden_Boss:
                return "Icon HiddenBoss";
        }
        // Any kind not matched above, including NONE and NormalMonster, also gets the normal boss
        // icon.
        return "Icon NormalBoss";
    }

    //================================================
    // string -> Enum 타입 변환
    //================================================
    public static T ToEnum<T>(this string enumString)
    {
        // Enum.Parse is case-sensitive and throws on null, on an empty string or on a name that is
        // not a member. A numeric string is accepted even when no member has that value.
        return (T)Enum.Parse(typeof(T), enumString);
    }

    //================================================
    // int -> Enum 타입 변환
    //================================================
    public static T ToEnum<T>(this int enumInt)
    {
        // The number is turned into its decimal text and parsed as a numeric string. For example,
        // 5.ToEnum<StatusEnum.E_Monster>() gives RaidCore and -1 gives NONE; an undefined number
        // such as 99 still parses into an unnamed value.
        return (T)Enum.Parse(typeof(T), enumInt.ToString());
    }

    //================================================
    // short -> Enum 타입 변환
    //================================================
    public static T ToEnum<T>(this short enumShort)
    {
        // Follows the same text round trip as the int overload, so any short value parses,
        // including one with no member.
        return (T)Enum.Parse(typeof(T), enumShort.ToString());
    }

    //================================================
    // byte -> Enum 타입 변환
    //================================================
    public static T ToEnum<T>(this byte enumByte)
    {
        // Follows the same text round trip as the int overload; a byte can only yield values from
        // 0 to 255.
        return (T)Enum.Parse(typeof(T), enumByte.ToString());
    }

    //================================================
    // Dictionary<string, object> -> C# 객체 파서
    //================================================
    public static T KakaoPaser<T>(this Dictionary<string, object> dict)
    {
        // T needs a public parameterless constructor or this call throws. Because the instance is
        // held as object, field writes go into that box, and a struct T keeps them when it is
        // unboxed at the return.
        object obj = Activator.CreateInstance<T>();
        Type objType = typeof(T);

        // GetFields with no flags returns public fields only, so properties and non-public fields
        // are never filled.
        var fields = objType.GetFields();
        foreach (var field in fields)
        {
            var fieldName = field.Name;
            // The key must match the field name exactly under the dictionary's own comparer.
            if (dict.ContainsKey(fieldName))
            {
                // FieldInfo.SetValue does not convert types. A value whose runtime type cannot be
                // assigned to the field, such as a long for an int field, throws
                // ArgumentException.
                field.SetValue(obj, dict[fieldName]);
            }
            else
            {
                // A missing key only logs and moves on to the next field, leaving that field at
                // whatever the constructor set.
                Constants.LogError(fieldName, "에러 확인 해주세요");
            }
        }

        return (T)obj;
    }
    /// <summary>
    /// 본 디버그는 빌드시 제거 됩니다.
    /// </summary>
    public static void Log(params object[] message)
    {
        // This is checked at runtime on every call, so in a non-development player nothing is
        // built or sent.
        if (Debug.isDebugBuild)
        {
            // The capacity is the number of parts, not a character count; the builder grows as it
            // needs to.
            StringBuilder sb = new StringBuilder(message.Length);
            for (int i = 0; i < message.Length; i++)
            {
                // Parts are joined with no separator and null parts add nothing. For example,
                // Log("hp=", 10, " mp=", 3) produces "hp=10 mp=3".
                sb.Append(message[i]);
            }
            Debug.Log(sb.ToString());

            // The forward happens only once the MDNManager instance exists; earlier messages reach
            // only the Unity console.
            if (MDNManager.Instance != null)
                MDNManager.Instance.ShowXcodeLog(sb.ToString());
        }
    }

    /// <summary>
    /// 본 디버그는 빌드시 제거 됩니다.
    /// </summary>
    public static void LogError(params object[] message)
    {
        // Works like Log, but the console entry uses Unity's error level.
        if (Debug.isDebugBuild)
        {
            // As in Log, the capacity counts parts rather than characters.
            StringBuilder sb = new StringBuilder(message.Length);
            for (int i = 0; i < message.Length; i++)
            {
                sb.Append(message[i]);
            }
            Debug.LogError(sb.ToString());

            // As in Log, the message is forwarded only when the manager instance exists.
            if (MDNManager.Instance != null)
                MDNManager.Instance.ShowXcodeLog(sb.ToString());
        }
    }

    /// <summary>
    /// 본 디버그는 빌드시 제거 됩니다.
    /// </summary>
    public static void LogWarning(params object[] message)
    {
        // Works like Log, but the console entry uses Unity's warning level.
        if (Debug.isDebugBuild)
        {
            StringBuilder sb = new StringBuilder(message.Length);
            for (int i = 0; i < message.Length; i++)
            {
                sb.Append(message[i]);
            }
            Debug.LogWarning(sb.ToString());

            // The forwarded copy carries no marker of its level, so it looks the same as a Log
            // message.
            if (MDNManager.Instance != null)
                MDNManager.Instance.ShowXcodeLog(sb.ToString());
        }
    }

    /// <summary>
    /// 본 디버그는 빌드시 제거 됩니다.
    /// </summary>
    public static void LogException(Exception exception)
    {
        // Unity receives the exception object itself, so its console entry keeps the stack trace.
        if (Debug.isDebugBuild)
        {
            Debug.LogException(exception);

            // The forwarded text is exception.ToString(), which holds the type, the message and
            // the stack trace.
            if (MDNManager.Instance != null)
                MDNManager.Instance.ShowXcodeLog(exception.ToString());
        }
    }

    /// <summary>
    /// timeStamp를 dateTime으로 변경한 utc 반환
    /// </summary>
    public static DateTime TimeStampToDateTimeUtc(long time, long multiplyTicks = 10000)
    {
        // The stamp is multiplied into 100-nanosecond ticks and added to the UTC epoch. With the
        // default 10000 ticks per millisecond, a stamp of 1500 lands 1.5 seconds after the epoch;
        // passing 10000000 reads the stamp as seconds instead. The result must stay inside the
        // DateTime range or Add throws.
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Add(new TimeSpan(time * multiplyTicks));
    }

    /// <summary>
    /// 특정 timeStamp 값으로 utc와 차이 구하기
    /// </summary>
    public static long TimeStampToDelay(long toTimeStamp, long multiplyTicks = 10000)
    {
        // Uses the same scaling as TimeStampToDateTimeUtc, so the same multiplyTicks unit applies
        // here.
        var toDateTime = TimeStampToDateTimeUtc(toTimeStamp, multiplyTicks);
        // The result is in ticks: positive while the stamp is still ahead, negative once it has
        // passed. For example, a millisecond stamp two seconds ahead gives about 20,000,000.
        return toDateTime.Ticks - DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// 특정 timeStamp 값으로 utc와 차이 구한뒤 인자로 들어온 타입으로 반환, return 값은 지났는지
    /// </summary>
    public static bool TimeStampLeftUtcToString(long to, long delay, out string outText, bool reverse = false, string format = "{dd}:{hh}:{mm}:{ss}:{ff}", long multiplyTicks = 10000, int plusHour = 0)
    {
        TimeSpan ts;
        // ts comes back unclamped, so after the moment passes its parts are negative.
        var result = TimeStampLeftUtc(to, delay, out ts, reverse, multiplyTicks, plusHour);
        // A span of minus five seconds therefore renders "{ss}" as "-05", since the "00" format
        // keeps the sign.
        outText = TimeSpanToString(ts, format);
        return result;
    }

    /// <summary>
    /// 특정 timeStamp 값으로 utc와 차이 구한뒤 인자로 들어온 타입으로 반환
    /// </summary>
    public static void TimeStampLocalToString(long to, out string outText, string format = "{YYYY}:{MM}:{dd}:{hh}:{mm}:{ss}:{ff}", long multiplyTicks = 10000)
    {
        DateTime localNow;
        // Building a new DateTime from raw ticks drops the Utc kind and leaves it Unspecified.
        var copy = new DateTime(TimeStampToDateTimeUtc(to, multiplyTicks).Ticks);
        // ToLocalTime treats an Unspecified value as UTC, so this converts from UTC to the
        // device's time zone.
        localNow = copy.ToLocalTime();
        outText = DateTimeToString(localNow, format);
    }

    /// <summary>
    /// 특정 timeStamp 값으로 utc와 차이 구한뒤 인자로 들어온 타입으로 반환
    /// </summary>
    public static void TimeStampUtcToString(long to, out string outText, string format = "{YYYY}:{MM}:{dd}:{hh}:{mm}:{ss}:{ff}", long multiplyTicks = 10000)
    {
        DateTime localNow;
        // This keeps the UTC wall-clock value; only the kind marker is lost, and formatting does
        // not read it.
        var copy = new DateTime(TimeStampToDateTimeUtc(to, multiplyTicks).Ticks);
        localNow = copy;
        outText = DateTimeToString(localNow, format);
    }

    /// <summary>
    /// 특정 timeStamp 값으로 utc와 차이 구하기: ts is the time left until to (plusHour hours later),
    /// or with reverse the time since it; the result is whether that span is positive.
    /// </summary>
    public static bool TimeStampLeftUtc(long to, long delay, out TimeSpan ts, bool reverse = false, long multiplyTicks = 10000, int plusHour = 0)
    {
        // plusHour moves the target later before the comparison. For example, plusHour 1 means the
        // span runs until one hour after the stamp.
        return DateTimeLeftUtc(TimeStampToDateTimeUtc(to, multiplyTicks).AddHours(plusHour), delay, out ts, reverse);
    }

    /// <summary>
    /// The span between to and the current UTC time shifted by delay ticks, as DateTimeLeftUtcBool judges it.
    /// </summary>
    public static bool DateTimeLeftUtc(DateTime to, long delay, out TimeSpan ts, bool reverse = false)
    {
        // delay is added to the current UTC ticks, so a positive delay makes "now" later and the
        // remaining time shorter.
        long utcNow = DateTime.UtcNow.Ticks + delay;
        // Without reverse, ts is the time left until to; with reverse, it is the time elapsed
        // since to. For a target 30 seconds ahead with no delay, ts is 30 seconds, or minus 30
        // seconds with reverse.
        ts = new TimeSpan(reverse ? utcNow - to.Ticks : to.Ticks - utcNow);
        // A span of exactly zero counts as not positive, so the return is false at the very moment
        // the target is reached.
        return ts.Ticks > 0;
    }

    /// <summary>
    /// 인자로 들어온 타입으로 string 변환
    /// </summary>
    public static string DateTimeToString(DateTime time, string format)
    {
        // Each Replace is ordinal and case-sensitive, so "{MM}" (month) and "{mm}" (minute) never
        // collide. A brace token that is not listed stays in the text unchanged.
        format = format.Replace("{YYYY}", time.Year.ToString());
        format = format.Replace("{YY}", time.Year.ToString("00"));
        // The two-digit tokens pad with a leading zero; for example, hour 7 and minute 9 with
        // "{hh}:{mm}" give "07:09".
        format = format.Replace("{MM}", time.Month.ToString("00"));
        // "{M}" is not a substring of "{MM}", because the closing brace differs, so replacing the
        // long form first and the short form second works in either order.
        format = format.Replace("{M}", time.Month.ToString());
        format = format.Replace("{dd}", time.Day.ToString("00"));
        format = format.Replace("{d}", time.Day.ToString());
        format = format.Replace("{hh}", time.Hour.ToString("00"));
        format = format.Replace("{h}", time.Hour.ToString());
        format = format.Replace("{mm}", time.Minute.ToString("00"));
        format = format.Replace("{m}", time.Minute.ToString());
        format = format.Replace("{ss}", time.Second.ToString("00"));
        format = format.Replace("{s}", time.Second.ToString());
        format = format.Replace("{ff}", time.Millisecond.ToString());
        format = format.Replace("{f}", time.Millisecond.ToString());
        return format;
    }

    /// <summary>
    /// 인자로 들어온 타입으로 string 변환
    /// </summary>
    public static string TimeSpanToString(TimeSpan ts, string format)
    {
        // These are the span's components, not its totals. A 90-minute span gives "{hh}" as "01"
        // and "{mm}" as "30", and days are not capped, so 40 days gives "40".
        format = format.Replace("{dd}", ts.Days.ToString("00"));
        format = format.Replace("{d}", ts.Days.ToString());
        format = format.Replace("{hh}", ts.Hours.ToString("00"));
        format = format.Replace("{h}", ts.Hours.ToString());
        format = format.Replace("{mm}", ts.Minutes.ToString("00"));
        format = format.Replace("{m}", ts.Minutes.ToString());
        format = format.Replace("{ss}", ts.Seconds.ToString("00"));
        format = format.Replace("{s}", ts.Seconds.ToString());
        format = format.Replace("{ff}", ts.Milliseconds.ToString());
        format = format.Replace("{f}", ts.Milliseconds.ToString());
        return format;
    }

    #region OldTimeFunction - 기존 방법은 속도가 너무 느립니다.
    /// <summary>
    /// 특정 시간 지났는지 여부
    /// </summary>
    public static bool DateTimeLeftUtcBool(DateTime to, long delay, bool reverse = false)
    {
        // The parameter is a value type, so this is already a copy; only its ticks are compared
        // below.
        var copy = to;
        // The shifted "now" is built from raw ticks, so the comparison ignores the kind of either
        // value.
        var utcNow = new DateTime(DateTime.UtcNow.Ticks + delay);
        if (reverse)
        {
            // With reverse, the result stays false until now has moved strictly past to.
            if (copy.Ticks >= utcNow.Ticks)
                return false;
        }
        else
        {
            // Without reverse, the result becomes false as soon as now reaches to, matching
            // DateTimeLeftUtc, where a zero span returns false.
            if (copy.Ticks <= utcNow.Ticks)
                return false;
        }

        return true;
    }

    /// <summary>
    /// 특정 시간 지난뒤 특정시간으로 표시
    /// </summary>
    public static bool DateTimeLeftUtcToString(DateTime to, long delay, out string outText, bool reverse = false, string format = "{dd}:{hh}:{mm}:{ss}:{ff}")
    {
        TimeSpan ts;
        // The boolean and the span come from DateTimeLeftUtc, so the same delay and reverse rules
        // apply.
        var result = DateTimeLeftUtc(to, delay, out ts, reverse);

        // Does the same token replacement as TimeSpanToString, done here inline.
        format = format.Replace("{dd}", ts.Days.ToString("00"));
        format = format.Replace("{d}", ts.Days.ToString());
        format = format.Replace("{hh}", ts.Hours.ToString("00"));
        format = format.Replace("{h}", ts.Hours.ToString());
        format = format.Replace("{mm}", ts.Minutes.ToString("00"));
        format = format.Replace("{m}", ts.Minutes.ToString());
        format = format.Replace("{ss}", ts.Seconds.ToString("00"));
        format = format.Replace("{s}", ts.Seconds.ToString());
        format = format.Replace("{ff}", ts.Milliseconds.ToString());
        format = format.Replace("{f}", ts.Milliseconds.ToString());

        outText = format;
        return result;
    }

    /// <summary>
    /// 인자로 들어온 타입으로 string 변환
    /// </summary>
    public static void DateTimeUtcToString(DateTime to, long delay, out string outText, string format = "{YYYY}:{MM}:{dd}:{hh}:{mm}:{ss}:{ff}")
    {
        // delay is added to the value's ticks before formatting, so the text shows the shifted
        // time. For example, TimeSpan.TicksPerHour shows one hour later.
        var copy = new DateTime(to.Ticks + delay);

        // Uses the same token set and replacement order as DateTimeToString.
        format = format.Replace("{YYYY}", copy.Year.ToString());
        format = format.Replace("{YY}", copy.Year.ToString("00"));
        format = format.Replace("{MM}", copy.Month.ToString("00"));
        format = format.Replace("{M}", copy.Month.ToString());
        format = format.Replace("{dd}", copy.Day.ToString("00"));
        format = format.Replace("{d}", copy.Day.ToString());
        format = format.Replace("{hh}", copy.Hour.ToString("00"));
        format = format.Replace("{h}", copy.Hour.ToString());
        format = format.Replace("{mm}", copy.Minute.ToString("00"));
        format = format.Replace("{m}", copy.Minute.ToString());
        format = format.Replace("{ss}", copy.Second.ToString("00"));
        format = format.Replace("{s}", copy.Second.ToString());
        format = format.Replace("{ff}", copy.Millisecond.ToString());
        format = format.Replace("{f}", copy.Millisecond.ToString());

        outText = format;
    }
    #endregion

    public static class Resource
    {
        /// <summary>
        /// Members are grouped in blocks of ten. After each explicit value the next members count
        /// up from it, so SkillData is 11, ItemOptionCategoryData is 21 and MonsterData is 41.
        /// </summary>
        public enum E_DataType
        {
            BasisData,          //기본 정보
            BasisDetailData,    //기본 상세 정보
            LanguageData,       //언어정보
            RandomTableData,    //랜덤 테이블

            /// <summary>
            /// Values 4 to 9 are skipped because this block restarts at 10.
            /// </summary>
            CharStatusData = 10,//캐릭터 정보
            SkillData,          //캐릭터 스킬 정보
            CharAttackInfoData, //캐릭터 공격 정보

            ItemData = 20,      //아이템 정보
            ItemOptionCategoryData,
            ItemOptionGrantData,
            ItemOptionFixData,
            ItemUpgradeData,
            BoxDropData,
            ItemSetOptionData,

            QuestData = 30,     //퀘스트
            QuestDropSimpleData,
            QuestDropCardData,
            QuestDropFieldData,
            QuestDropHiddenBossData,
            MainMissionData,

            MonsterStatusData = 40, //몬스터 스탯
            MonsterData,            //몬스터정보
            MonsterSkillData,       //몬스터 스킬 정보
            MonsterAIData,          //몬스터 AI 정보
            MonsterManageData,      //몬스터 테이블 생성시 사용

            /// <summary>
            /// MultiDungeonGradeList through RaidBossPatternData are 50 to 53; three of them are
            /// among the kinds IsUseDB excludes.
            /// </summary>
            MultiDungeonGradeList = 50,     //멀티던젼 클리어 등급
            QuestExtData,                   //퀘스트 확장정보
            DungeonMonsterSpwan,            //던젼, 틀란던젼 맵별로 몬스터 스폰 정보
            RaidBossPatternData,            // 레이드 보스 패턴테이블

            /// <summary>
            /// The last block runs from 60 up to StoryBookData at 69.
            /// </summary>
            LoginBonusData = 60,        //로그인 보상 테이블
            AchieveData,        // 업적 보상 테이블
            ItemShopData,       // 아이템 샵 테이블
            VipGradeData,       // VIP 등급 테이블
            VipBenefitsData,    // vip혜택 테이블
            RouletteData,       // 쓰디드 스쿨 돌림판
            LeagueRewardData,   // PvP 랭킹 보상
            DiaShopFirstRewardData, // 다이아 첫구매 보상 테이블
            GMCharData,         // GM 캐릭 
            StoryBookData,      // 동화책 데이터 
        }

        /// <summary>
        /// 데이터 종류별 res 키
        /// </summary>
        public static string GetEnumResKey(E_DataType e_type)
        {
            // The enum name is concatenated as text. ItemData gives "res_ItemDataDB", while a kind
            // excluded by IsUseDB, such as GMCharData, gives "res_GMCharData".
            if (IsUseDB(e_type))
            {
                return "res_" + e_type + "DB";
            }

            return "res_" + e_type;
        }

        /// <summary>
        /// 데이터 종류별 res_hash 키
        /// </summary>
        public static string GetEnumResHashKey(E_DataType e_type)
        {
            // Uses the same naming rule as GetEnumResKey with a different prefix, so a data kind's
            // key and its hash key always agree on the "DB" suffix.
            if (IsUseDB(e_type))
            {
                return "res_hash_" + e_type + "DB";
            }

            return "res_hash_" + e_type;
        }

        public const string DataPath = "/Data/";

        /// <summary>
        /// 데이터 종류별 경로
        /// </summary>
        public static string GetEnumResPath(E_DataType e_type)
        {
            // This reads persistentDataPath at call time. If that field is still null, string
            // concatenation treats it as empty and the path starts at "/Data/".
            if (IsUseDB(e_type))
            {
                // For example, ItemData resolves to persistentDataPath + "/Data/ItemDataDB".
                return persistentDataPath + DataPath + e_type + "DB";
            }

            return persistentDataPath + DataPath + e_type;
        }

        public static bool IsUseDB(E_DataType e_type)
        {
            // Exactly six kinds return false here.
            switch (e_type)
            {
                case E_DataType.MultiDungeonGradeList:
                case E_DataType.QuestExtData:
                case E_DataType.DungeonMonsterSpwan:
                case E_DataType.QuestDropFieldData:
                case E_DataType.QuestDropHiddenBossData:
                case E_DataType.GMCharData:
                    return false;
            }
            // Every other kind returns true, including any numeric value with no named member.
            return true;
        }

        public static string GetDBPath(E_DataType e_type)
        {
            // The choice between databases does not consult IsUseDB, so even non-DB kinds get a
            // database path here.
            switch (e_type)
            {
                case E_DataType.ItemData:
                    // Only ItemData uses the main database path; this requires
                    // SQLiteManager.Instance to exist.
                    return SQLiteManager.Instance.MainDBPath;
                default:
                    // All remaining kinds share the data database path.
                    return SQLiteManager.Instance.DataDBPath;
            }
        }
    }

    /// <summary>
    /// 디버그 로그 출력 클래스
    /// </summary>
    public static class DNLog
    {
        /// <summary>
        /// One builder is shared by both AddDebug overloads and emptied only by ShowLog, so entries
        /// from separate calls pile up until then.
        /// </summary>
        static StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Outside debug builds this appends nothing, so ShowLog later finds the buffer empty.
        /// </summary>
        public static void AddDebug(object obj)
        {
            if (Debug.isDebugBuild)
            {
                // Every entry after the first starts on a new line, so each AddDebug call becomes
                // one line of the final output.
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }

                // Only public fields are listed. A null obj throws at GetType. An object with
                // fields hp = 10 and mp = 3 adds "[hp] = 10, [mp] = 3, ".
                foreach (var field in obj.GetType().GetFields())
                {
                    sb.Append("[").Append(field.Name).Append("] = ").Append(field.GetValue(obj)).Append(", ");
                }
            }
        }

        public static void AddDebug(string str, object obj)
        {
            if (Debug.isDebugBuild)
            {
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }
                // Adds one labelled pair; for example, AddDebug("stage", 3) appends "[stage] = 3,
                // ".
                sb.Append("[").Append(str).Append("] = ").Append(obj).Append(", ");
            }
        }

        public static void ShowLog()
        {
            if (Debug.isDebugBuild)
            {
                // An empty buffer produces no log line.
                if (sb.Length > 0)
                {
                    // The output goes through Constants.Log, so it also reaches MDNManager when
                    // that instance exists.
                    Constants.Log(sb.ToString());
                    // Setting Length to zero empties the builder but keeps its capacity for the
                    // next batch.
                    sb.Length = 0;
                }
            }
        }
    }

    /// <summary>
    /// 다운로드 받는 AssetBundle 명들
    /// </summary>
    public static class AssetBundle
    {
        public static readonly string ChText = "@";
        public static readonly string ChText2 = "/";

        /// <summary>
        /// Each entry pairs an integer key with a bundle path, held by the EnhancedEnum base class,
        /// and adds one flag that ContainsValueByLastDown reports.
        /// </summary>
        public class AssetBundleNames : EnhancedEnum.EnumBaseType<AssetBundleNames>
        {
            public readonly bool IsLastDown;
            public AssetBundleNames(int key, string value, bool isLastDown) : base(key, value)
            {
                IsLastDown = isLastDown;
            }

            /// <summary>
            /// Keys run from -1 for NONE and then without gaps from 0 to 91. The flag is true only
            /// for the Ch03, Ch04 and Ch30 to Ch60 scenes, the LeagueStage scene, and the
            /// BGMChapter Ch03, Ch04 and Ch30 to Ch60 bundles.
            /// </summary>
            public static readonly AssetBundleNames
            NONE = new AssetBundleNames(-1, "NONE", false),
            ScenesCh01 = new AssetBundleNames(0, "Scenes/Ch01", false),
            ScenesCh02 = new AssetBundleNames(1, "Scenes/Ch02", false),
            ScenesCh03 = new AssetBundleNames(2, "Scenes/Ch03", true),
            ScenesCh04 = new AssetBundleNames(3, "Scenes/Ch04", true),
            ScenesCh20 = new AssetBundleNames(4, "Scenes/Ch20", false),
            ScenesCh30 = new AssetBundleNames(5, "Scenes/Ch30", true),
            ScenesCh40 = new AssetBundleNames(6, "Scenes/Ch40", true),
            ScenesCh50 = new AssetBundleNames(7, "Scenes/Ch50", true),
            ScenesCh60 = new AssetBundleNames(8, "Scenes/Ch60", true),
            ScenesLeagueStage = new AssetBundleNames(9, "Scenes/LeagueStage", true),
            ScenesTown = new AssetBundleNames(10, "Scenes/Town", false),
            PublicCharacters = new AssetBundleNames(11, "Public/Characters", false),
            PublicMonster = new AssetBundleNames(12, "Public/Monster", false),
            PublicPet = new AssetBundleNames(13, "Public/Pet", false),
            PublicItem = new AssetBundleNames(14, "Public/Item", false),
            PublicEffect = new AssetBundleNames(15, "Public/Effect", false),
            PublicEtc = new AssetBundleNames(16, "Public/Etc", false),
            PublicSoundBGM = new AssetBundleNames(17, "Public/Sound/BGM", false),
            PublicSoundChapterCh_01 = new AssetBundleNames(18, "Public/Sound/Chapter/Ch_01", false),
            PublicSoundChapterCh_02 = new AssetBundleNames(19, "Public/Sound/Chapter/Ch_02", false),
            PublicSoundChapterCh_03 = new AssetBundleNames(20, "Public/Sound/Chapter/Ch_03", false),
            PublicSoundChapterCh_04 = new AssetBundleNames(21, "Public/Sound/Chapter/Ch_04", false),
            PublicSoundEffectCharacterCommon = new AssetBundleNames(22, "Public/Sound/Effect/Character/Common", false),
            PublicSoundEffectCharacterKnight = new AssetBundleNames(23, "Public/Sound/Effect/Character/Knight", false),
            PublicSoundEffectCharacterWizard = new AssetBundleNames(24, "Public/Sound/Effect/Character/Wizard", false),
            PublicSoundEffectCharacterThief = new AssetBundleNames(25, "Public/Sound/Effect/Character/Thief", false),
            PublicSoundEffectEtc = new AssetBundleNames(26, "Public/Sound/Effect/Etc", false),
            PublicSoundEffectMission = new AssetBundleNames(27, "Public/Sound/Effect/Mission", false),
            PublicSoundEffectUI = new AssetBundleNames(28, "Public/Sound/Effect/UI", false),
            PublicSoundUI = new AssetBundleNames(29, "Public/Sound/UI", false),
            PublicSoundPet = new AssetBundleNames(30, "Public/Sound/Pet", false),
            PublicSoundVoice = new AssetBundleNames(31, "Public/Sound/Voice", false),
            PublicAnimation0_Common = new AssetBundleNames(32, "Public/Animation/0_Common", false),
            PublicAnimation1_FighterCommon = new AssetBundleNames(33, "Public/Animation/1_Fighter/Common", false),
            PublicAnimation1_FighterHand = new AssetBundleNames(34, "Public/Animation/1_Fighter/Hand", false),
            PublicAnimation1_FighterOneHand = new AssetBundleNames(35, "Public/Animation/1_Fighter/OneHand", false),
            PublicAnimation1_FighterTwoHand = new AssetBundleNames(36, "Public/Animation/1_Fighter/TwoHand", false),
            PublicAnimation1_FighterFemaleHand = new AssetBundleNames(37, "Public/Animation/1_Fighter/Female/Hand", false),
            PublicAnimation1_FighterFemaleOneHand = new AssetBundleNames(38, "Public/Animation/1_Fighter/Female/OneHand", false),
            PublicAnimation1_FighterFemaleTwoHand = new AssetBundleNames(39, "Public/Animation/1_Fighter/Female/TwoHand", false),
            PublicAnimation1_FighterMaleHand = new AssetBundleNames(40, "Public/Animation/1_Fighter/Male/Hand", false),
            PublicAnimation1_FighterMaleOneHand = new AssetBundleNames(41, "Public/Animation/1_Fighter/Male/OneHand", false),
            PublicAnimation1_FighterMaleTwoHand = new AssetBundleNames(42, "Public/Animation/1_Fighter/Male/TwoHand", false),
            PublicAnimation2_MagicianCommon = new AssetBundleNames(43, "Public/Animation/2_Magician/Common", false),
            PublicAnimation2_MagicianHand = new AssetBundleNames(44, "Public/Animation/2_Magician/Hand", false),
            PublicAnimation2_MagicianStaff = new AssetBundleNames(45, "Public/Animation/2_Magician/Staff", false),
            PublicAnimation2_MagicianFemaleHand = new AssetBundleNames(46, "Public/Animation/2_Magician/Female/Hand", false),
            PublicAnimation2_MagicianFemaleStaff = new AssetBundleNames(47, "Public/Animation/2_Magician/Female/Staff", false),
            PublicAnimation2_MagicianMaleHand = new AssetBundleNames(48, "Public/Animation/2_Magician/Male/Hand", false),
            PublicAnimation2_MagicianMaleStaff = new AssetBundleNames(49, "Public/Animation/2_Magician/Male/Staff", false),
            PublicAnimation3_ThiefCommon = new AssetBundleNames(50, "Public/Animation/3_Thief/Common", false),
            PublicAnimation3_ThiefHand = new AssetBundleNames(51, "Public/Animation/3_Thief/Hand", false),
            PublicAnimation3_ThiefClaw = new AssetBundleNames(52, "Public/Animation/3_Thief/Claw", false),
            PublicAnimation3_ThiefFemaleClaw = new AssetBundleNames(53, "Public/Animation/3_Thief/Female/Claw", false),
            PublicAnimation3_ThiefFemaleHand = new AssetBundleNames(54, "Public/Animation/3_Thief/Female/Hand", false),
            PublicAnimation3_ThiefMaleClaw = new AssetBundleNames(55, "Public/Animation/3_Thief/Male/Claw", false),
            PublicAnimation3_ThiefMaleHand = new AssetBundleNames(56, "Public/Animation/3_Thief/Male/Hand", false),

            // 데이터 파일
            Data = new AssetBundleNames(57, "Data", false),

            // 업데이트 이후에 분리된 번들
            PublicSoundBGMChapterCh01 = new AssetBundleNames(58, "Public/Sound/BGMChapter/Ch01", false),
            PublicSoundBGMChapterCh02 = new AssetBundleNames(59, "Public/Sound/BGMChapter/Ch02", false),
            PublicSoundBGMChapterCh03 = new AssetBundleNames(60, "Public/Sound/BGMChapter/Ch03", true),
            PublicSoundBGMChapterCh04 = new AssetBundleNames(61, "Public/Sound/BGMChapter/Ch04", true),
            PublicSoundBGMChapterCh20 = new AssetBundleNames(62, "Public/Sound/BGMChapter/Ch20", false),
            PublicSoundBGMChapterCh30 = new AssetBundleNames(63, "Public/Sound/BGMChapter/Ch30", true),
            PublicSoundBGMChapterCh40 = new AssetBundleNames(64, "Public/Sound/BGMChapter/Ch40", true),
            PublicSoundBGMChapterCh50 = new AssetBundleNames(65, "Public/Sound/BGMChapter/Ch50", true),
            PublicSoundBGMChapterCh60 = new AssetBundleNames(66, "Public/Sound/BGMChapter/Ch60", true),

            // 텍스처
            PublicTextureBasic = new AssetBundleNames(67, "Public/Texture/Basic", false),
            PublicTextureDialogImage = new AssetBundleNames(68, "Public/Texture/DialogImage", false),
            PublicTextureItemIcon = new AssetBundleNames(69, "Public/Texture/ItemIcon", false),
            PublicTextureMission = new AssetBundleNames(70, "Public/Texture/Mission", false),
            PublicTexturePetSkillIcon = new AssetBundleNames(71, "Public/Texture/PetSkillIcon", false),
            PublicTextureShopItemIcon = new AssetBundleNames(72, "Public/Texture/ShopItemIcon", false),
            PublicTextureSkillIcon = new AssetBundleNames(73, "Public/Texture/SkillIcon", false),

            // UI
            PublicUIBasic = new AssetBundleNames(74, "Public/UI/Basic", false),
            PublicUIBattle = new AssetBundleNames(75, "Public/UI/Battle", false),
            PublicUICharacterCreate = new AssetBundleNames(76, "Public/UI/CharacterCreate", false),
            PublicUIControl = new AssetBundleNames(77, "Public/UI/Control", false),
            PublicUIDirection = new AssetBundleNames(78, "Public/UI/Direction", false),
            PublicUIEtc = new AssetBundleNames(79, "Public/UI/Etc", false),
            PublicUIInfinityForest = new AssetBundleNames(80, "Public/UI/InfinityForest", false),
            PublicUILeague = new AssetBundleNames(81, "Public/UI/League", false),
            PublicUILoading = new AssetBundleNames(82, "Public/UI/Loading", false),
            PublicUIShop = new AssetBundleNames(83, "Public/UI/Shop", false),
            PublicUISkill = new AssetBundleNames(84, "Public/UI/Skill", false),
            PublicUIStoryBook = new AssetBundleNames(85, "Public/UI/StoryBook", false),
            PublicUITown = new AssetBundleNames(86, "Public/UI/Town", false),
            PublicUITutorial = new AssetBundleNames(87, "Public/UI/Tutorial", false),
            PublicUIWorldMap = new AssetBundleNames(88, "Public/UI/WorldMap", false),

            // 아틀라스
            PublicUIAtlasBasic = new AssetBundleNames(89, "Public/UI/Atlas/Basic", false),
            PublicUIAtlasEtc = new AssetBundleNames(90, "Public/UI/Atlas/Etc", false),
            PublicUIAtlasItem = new AssetBundleNames(91, "Public/UI/Atlas/Item", false);

            public static ReadOnlyCollection<AssetBundleNames> GetValues()
            {
                // Returns whatever collection the base class holds for this type; it is read-only,
                // so callers cannot add entries.
                return EnhancedEnum.EnumBaseType<AssetBundleNames>.GetBaseValues();
            }

            public static AssetBundleNames GetByKey(int key)
            {
                // The lookup itself happens in the base class; this method only casts the result
                // to AssetBundleNames.
                return (AssetBundleNames)EnhancedEnum.EnumBaseType<AssetBundleNames>.GetBaseByKey(key);
            }

            public static bool ContainsValueByLastDown(string value)
            {
                // Scans every entry in order and compares paths with case-sensitive string
                // equality.
                foreach (var item in GetValues())
                {
                    // The first entry with a matching path decides the result; for example,
                    // "Scenes/Ch03" returns true and "Scenes/Town" returns false.
                    if (item.Value == value)
                        return item.IsLastDown;
                }
                // A path that matches no entry, including a different letter case, returns false.
                return false;
            }
        }
    }

    /// <summary>
    /// 벡터 계산기
    /// </summary>
    public static class VectorCalc
    {
        /// <summary>
        /// 두 벡터의 각도를 부호 있는 -180 ~ 180 의 값으로 리턴합니다. (Vector3 fwd : 정면 방향, Vector3 targetDir : target방향)
        /// </summary>
        /// <param name="fwd">정면 방향</param>
        /// <param name="targetDir">target방향</param>
        /// <returns></returns>
        public static float ContAngle(Vector3 fwd, Vector3 targetDir)
        {
            // Vector3.Angle gives an unsigned angle from 0 to 180 degrees; only the sign is added
            // here.
            var angle = Vector3.Angle(fwd, targetDir);
            // The sign is judged around the world up axis. With fwd (0,0,1), target (1,0,0) gives
            // +90 and target (-1,0,0) gives -90. When AngleDir returns 0, the angle stays
            // positive, so a target straight behind gives 180.
            if (AngleDir(fwd, targetDir, Vector3.up) == -1)
            {
                return -angle;
            }

            return angle;
        }

        /// <summary>
        /// AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) : 회전 방향(1, -1, 0) 리턴 (Vector3 fwd : 정면 방향, Vector3 targetDir : target방향, Vector3 up : 로컬업)
        /// </summary>
        /// <param name="fwd">정면 방향</param>
        /// <param name="targetDir">target방향</param>
        /// <param name="up">up타입(ex : Vector3.up)</param>
        /// <returns></returns>
        public static int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
        {
            // The cross product is perpendicular to both vectors, and its direction encodes which
            // way fwd turns toward targetDir.
            Vector3 perp = Vector3.Cross(fwd, targetDir);
            // The dot with up projects that turn onto the given axis. For fwd (0,0,1) and target
            // (1,0,0), the cross is (0,1,0) and the dot with Vector3.up is 1.
            float dir = Vector3.Dot(perp, up);

            if (dir > 0.0f)
            {
                return 1;
            }
            else if (dir < 0.0f)
            {
                return -1;
            }
            else
            {
                // This covers an exactly zero dot, which happens with parallel or opposite vectors
                // or when the cross product lies flat against up.
                return 0;
            }
        }
    }

    /// <summary>
    /// AI attack enum 변수
    /// </summary>
    public static class AIAttackEnum
    {
        /// <summary>
        /// Attak type 변수
        /// </summary>
        public enum AIAttakType
        {
            /// <summary>
            /// None
            /// </summary>
            None = -1,

            /// <summary>
            /// Combo1
            /// </summary>
            Combo1,

            /// <summary>
            /// Dash attack
            /// </summary>
            DashAttack,

            /// <summary>
            /// Combo2
            /// </summary>
            Combo2,

            /// <summary>
            /// M_Attack1
            /// </summary>
            M_Attack1,

            /// <summary>
            /// Combo3
            /// </summary>
            Combo3,

            /// <summary>
            /// Combo4
            /// </summary>
            Combo4,

            /// <summary>
            /// M_Attack2
            /// </summary>
            M_Attack2,

            /// <summary>
            /// Combo5
            /// </summary>
            Combo5,

            /// <summary>
            /// M_Attack3
            /// </summary>
            M_Attack3,

            /// <summary>
            /// Combo6
            /// </summary>
            Combo6,
        }
    }

    /// <summary>
    /// 콤보 체크용 enum 변수
    /// </summary>
    public static class ChainComboEnum
    {
        /// <summary>
        /// None is -1 and the other three keys take 0, 1 and 2.
        /// </summary>
        public enum E_AttackKey
        {
            None = -1,
            A_ttack = 0,
            M_agic,
            D_ash,
        }

        /// <summary>
        /// 콤보 enum 변수
        /// 예제 ) 검사 종류_콤보 번호_스텝(A, B, C, D...)
        ///		Sword = O
        ///		TwoHandedSword = T
        ///		Staff = S
        ///		Claw = C
        /// </summary>
        public enum E_COMBO
        {
            //대시, 대시 공격
            Dash = -2, DashAttack = -1,

            //단손검 0
            OHS_Combo01_A, OHS_Combo01_B,
            /// <summary>
            /// Numbering continues on from OHS_Combo01_A = 0, so this block runs from OHS_Combo01_C
            /// = 2 to OHS_Combo05_E = 13, which leaves 14 for THS_Combo01_A.
            /// </summary>
            OHS_Combo01_C, OHS_Combo01_D, OHS_Combo01_E,
            OHS_Combo02_E, OHS_Combo03_D, OHS_Combo03_E,
            OHS_Combo03_F, OHS_Combo04_E, OHS_Combo04_F,
            OHS_Combo05_C, OHS_Combo05_D, OHS_Combo05_E,

            //양손검 14
            THS_Combo01_A, THS_Combo01_B, THS_Combo01_C,
            /// <summary>
            /// THS_Combo01_D and THS_Combo01_E are 17 and 18.
            /// </summary>
            THS_Combo01_D, THS_Combo01_E,
            THS_Combo02_D, THS_Combo02_E, THS_Combo03_C,
            THS_Combo03_D, THS_Combo03_E, THS_Combo04_B,
            THS_Combo04_C, THS_Combo04_D, THS_Combo04_E,
            /// <summary>
            /// THS_Combo05_E is 29, so the following OHS_Combo00_A and THS_Combo00_A take 30 and
            /// 31, below the explicit 100 where the staff block restarts.
            /// </summary>
            THS_Combo05_D, THS_Combo05_E,
            
            //스페스 수직 베기(공격 키로 홀딩 회전할 때, 카메라 칼 방향 조준 시)
            OHS_Combo00_A, THS_Combo00_A,

            //스태프 100
            ST_Combo01_A = 100,
            /// <summary>
            /// Counting up from ST_Combo01_A = 100, ST_Combo02_A to ST_Combo02_D are 101 to 104.
            /// </summary>
            ST_Combo02_A,ST_Combo02_B, ST_Combo02_C,ST_Combo02_D,
            /// <summary>
            /// ST_Combo03_D to ST_Combo05_D are 105 to 108.
            /// </summary>
            ST_Combo03_D,ST_Combo04_C,ST_Combo04_D,ST_Combo05_D,
            
            //클로 200
            CL_Combo01_A = 200, CL_Combo01_B, CL_Combo01_C,CL_Combo01_D,CL_Combo01_E,
            /// <summary>
            /// The claw block starts at 200, so CL_Combo01_E is 204 and these two members are 205
            /// and 206.
            /// </summary>
            CL_Combo02_E,CL_Combo02_F,
            CL_Combo03_D,CL_Combo03_E,CL_Combo03_F,
            /// <summary>
            /// CL_Combo04_C to CL_Combo04_F are 210 to 213.
            /// </summary>
            CL_Combo04_C,CL_Combo04_D,CL_Combo04_E,CL_Combo04_F,
            CL_Combo05_C, CL_Combo05_D,CL_Combo05_E,CL_Combo05_F,
            /// <summary>
            /// CL_Combo06_F is 218, the highest combo value.
            /// </summary>
            CL_Combo06_F,
        }
    }

    /// <summary>
    /// 기타 옵션 데이터
    /// </summary>
    public static class OPTION
    {
        /// <summary>
        /// PVP 길드레이드 상대 노드 HP 배율
        /// </summary>
        public const int PVP_HP_RATE = 4;
        /// <summary>
        /// 라인 이용약관 URL *현재 미사용
        /// </summary>
        public const string DRAGONICA_LINE_TERMS = "http://terms2.line.me/LGAPP_term/sp";
        /// <summary>
        /// 공지사항 URL
        /// </summary>
        public const string DRAGONICA_BRISAVIO_NOTICE = "http://game-portal.example/notice/";
        /// <summary>
        /// 헤드라인 URL
        /// </summary>
        public const string DRAGONICA_BRISAVIO_TIP_TOON = "http://game-portal.example/tip_toon/";
        /// <summary>
        /// 고객센터 URL
        /// </summary>
        public const string DRAGONICA_BRISAVIO_CS = "http://events.game-portal.example/mobile/DragonicaMobile/";
        /// <summary>
        /// 스테이지 보상 기본 선택(ex: 아이템 - 1번 , 몬스터 - 2번)
        /// </summary>
        public const int DEFAULT_STAGE_REWARD_SELECT = 1;
        /// <summary>
        /// 스테이지 보상 팝업 2중 push처리 방지
        /// </summary>
        public const int MAX_STAGE_REWARD_SELECT = 4;
    }

    /// <summary>
    /// 장애물 오브젝트의 Anmation 명칭
    /// </summary>
    public static class ObstacleAniName
    {
        /// <summary>
        /// 기본 Animation 명칭
        /// </summary>
        public const string IdleAniName = "Idle";
        /// <summary>
        /// 공격 Animation 명칭
        /// </summary>
        public const string AtkAniName = "Atk";
        /// <summary>
        /// 죽었을때 Animation 명칭
        /// </summary>
        public const string DieAniName = "Die";
        /// <summary>
        /// 데미지 받았을 때 Animation 명칭
        /// </summary>
        public const string DamageAniName = "Dmg";

        /// <summary>
        /// 공중에 있을 때 루프를 돌릴 Animation 명칭
        /// </summary>
        public const string LoopAniName = "Loop";
        /// <summary>
        /// 공중에 있다가 떨어지기 전 마지막 Start Animation 명칭
        /// </summary>
        public const string StartAniName = "Start";
        /// <summary>
        /// 이동할 때 Animation 명칭
        /// </summary>
        public const string MoveAniName = "Move";
        /// <summary>
        /// 맞아서 날아갈 때
        /// </summary>
        public const string BlowAniName = "Blow";
    }

    /// <summary>
    /// enum 상태 변수
    /// </summary>
    public static class StatusEnum
    {
        /// <summary>
        /// 몬스터 종류
        /// </summary>
        public enum E_Monster
        {
            /// <summary>
            /// None
            /// </summary>
            NONE = -1,

            /// <summary>
            /// 일반 몬스터 (normal monster)
            /// </summary>
            NormalMonster,

            /// <summary>
            /// 일반 보스 (normal boss)
            /// </summary>
            NormalBoss,

            /// <summary>
            /// 어려운 몬스터 (hard monster)
            /// </summary>
            HardMonster,

            /// <summary>
            /// 어려운 보스 (hard boss)
            /// </summary>
            HardBoss,

            /// <summary>
            /// 레이드 보스 (raid boss)
            /// </summary>
            RaidBoss,

            /// <summary>
            /// 유물
            /// </summary>
            RaidCore,

            /// <summary>
            /// 히든 보스 (hidden boss)
            /// </summary>
            Hidden_Boss,
        }
    }
}
