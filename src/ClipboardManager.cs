/*
 * Copies text to the system clipboard by platform. Android goes through EVVAVEXManager, iOS
 * through native functions linked as __Internal, and other platforms set GUIUtility's non-public
 * static systemCopyBuffer property via reflection. Reading works only on iPhone; every other
 * platform returns an empty string.
 */
using System;
using System.Runtime.InteropServices;

using Script.Data.Enum;
using Script.UI.Notice;

public static class ClipboardManager
{
    [DllImport("__Internal")]
    private static extern string GetClipboardString();

    [DllImport("__Internal")]
    private static extern void SetClipboardString(string copyString);

    public static void SetClipboard(string str)
    {
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            EVVAVEXManager.Instance.CopyToClipboard(str);
        }
        else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
        {
            SetClipboardString(str);
        }
        else
        {
            Type type = typeof(UnityEngine.GUIUtility);
            var pi = type.GetProperty("systemCopyBuffer", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            pi.SetValue(null, str, null);
        }

        // The copied notice appears after every set, whichever branch ran.
        NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A137), true);
    }

    public static string GetClipboard()
    {
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            // Android reading returns empty, the same as the fallback case.
            return string.Empty;
        }
        else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
        {
            return GetClipboardString();
        }

        return string.Empty;
    }
}
