/*
 * Extension helpers that turn localization keys into display text through the NGUILocalization
 * singleton and send text to the notice and touch-notice UI managers. While no localization
 * instance exists, every key lookup yields an empty string, and the key overloads of the notice
 * helpers pass that empty string on.
 */
using UnityEngine;
using Script.Data.Enum;
using Script.UI.Notice;
using Script.UI.TouchNotice;

static class LocalUtil
{
    public static string ToText(this E_LocalizeKey key)
    {
        if (NGUILocalization.instance != null)
            return NGUILocalization.instance.Get(key);
        else
            return string.Empty;
    }
    public static string ToText(this E_LocalizeKey key, params object[] args)
    {
        // The localized string is the composite format, so args fill its {0}-style slots.
        if (NGUILocalization.instance != null)
            return string.Format(NGUILocalization.instance.Get(key), args);
        else
            return string.Empty;
    }
    // 알림메세지 출력
    public static void ShowNotice(this string str)
    {
        NoticeUIManager.ShowNotice(str, true);
    }
    // 알림메세지 출력
    public static void ShowNotice(this E_LocalizeKey key)
    {
        ShowNotice(key.ToText());
    }

    // 터치 알림메세지 출력
    public static void ShowTouchNotice(this string str)
    {
        TouchNoticeUIManager.ShowDescriptionNotice(str, null);
    }
    // 터치 알림메세지 출력
    public static void ShowTouchNotice(this E_LocalizeKey key)
    {
        ShowTouchNotice(key.ToText());
    }
}
