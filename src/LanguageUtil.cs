using UnityEngine;
using Script.Data.Manager;

static class LanguageUtil
{
    /// <summary> <see cref="int"/>형의 값을 받아<see cref="Script.Data.Manager.LanguageDataManager"/>에 있는 언어텍스트로 반환해 줍니다. </summary>
    public static string ToLanguageText(this int key)
    {
        // Returns the literal "Null" while the language data is not loaded yet, so the text stays
        // visible rather than empty.
        if (NonCreateSingleton<LanguageDataManager>.Instance == null)
        {
            return "Null";
        }

        return NonCreateSingleton<LanguageDataManager>.Instance.GetLanguageText(key);
    }
}
