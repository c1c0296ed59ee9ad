/*
 * A fixed set of keyed, labelled entries built on EnumBaseType, each carrying a read-only IsRun
 * flag. Lookups by key, or as a read-only list, go through the base class.
 */
using UnityEngine;
using EnhancedEnum;

public class Issue : EnumBaseType<Issue>
{
	public readonly bool IsRun;

	public Issue(int key, string value, bool isRun) : base(key, value)
	{
		IsRun = isRun;
	}

	public static readonly Issue TUTORIAL_TEST = new Issue(12, "튜토리얼 테스트", false);
	public static readonly Issue SKIP_TUTORIAL = new Issue(20, "튜토리얼을 스킵합니다", false);
	public static readonly Issue SHOW_BATTLE_AND_CHAT_UI = new Issue(21, "BattleUI와 ChatUI를 킵니다.", false);

	public static System.Collections.ObjectModel.ReadOnlyCollection<Issue> GetValues()
	{
		return GetBaseValues();
	}

	public static Issue GetByKey(int key)
	{
		return GetBaseByKey(key);
	}
}
