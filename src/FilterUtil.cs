using System.Text;
using UnityEngine;

/// <summary>
/// 텍스트 필터링 유틸
/// </summary>
public class FilterUtil
{
	/// <summary>
	/// Each banned string is replaced by the same number of these characters, so the text keeps its
	/// length.
	/// </summary>
	const char REPLACE_FILTER = '♥';

	StringBuilder sb;
	string[] filterText;

	/// <summary>
	/// 태국어가 닉네임에 쓰일 경우 문제가 생길 수 있기 때문에 별도로 검색해서 board tree에선 사용하지 않음
	/// </summary>
	char[] thaiNameFilter = new char[]
	{
		'๐', '๑', '๒', '๓', '๔', '๕', '๖', '๗', '๘', '๙', '๚', '๛',

	};

	public FilterUtil()
	{
		sb = new StringBuilder();
		// Loads the banned list once, one entry per line. RemoveEmptyEntries drops blank lines,
		// including the empty pieces left between \r and \n in CRLF text, because an empty entry
		// would match every text.
		TextAsset asset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Data/Filtering/Filter");

		char[] c = new char[2] { '\r', '\n' };
		filterText = asset.text.Split(c, System.StringSplitOptions.RemoveEmptyEntries);

		Resources.UnloadAsset(asset);
	}

	/// <summary>
	/// 캐릭터 명은 특정 이상의 문자를 필터링 해준다.
	/// </summary>
	/// <returns>문자가 포함 되어 있어 사용할 수 없는 경우</returns>
	public bool IsContainFilterCharacterName(string text)
	{
		// Null, empty or space-containing names are rejected before the word list is checked.
		if (string.IsNullOrEmpty(text))
			return true;

		if (text.Contains(" "))
			return true;

		// The Thai characters are checked for names only. The chat checks do not use them.
		for (int i = 0; i < thaiNameFilter.Length; i++)
		{
			if (text.IndexOf(thaiNameFilter[i]) >= 0)
				return true;
		}

		return IsContainFilterChat(text);
	}

	/// <summary>
	/// 필터링을 통과 하지 못할 경우 true
	/// </summary>
	public bool IsContainFilterChat(string text)
	{
		// This is a plain substring match, so a banned word hidden inside a longer word also
		// fails.
		for(int i = 0; i < filterText.Length; i++)
		{
			if (text.Contains(filterText[i]))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Entries are applied in file order, so a later entry can still match text changed by an
	/// earlier one. Unlike IsContainFilterChat, a null text here throws.
	/// </summary>
	public string ReplaceFilterChat(string text, char replace = REPLACE_FILTER)
	{
		for (int i = 0; i < filterText.Length; i++)
		{
			string filterChar = filterText[i];
			if (text.Contains(filterChar))
				text = text.Replace(filterChar, replaceFilter(filterChar, replace));
		}

		return text;
	}

	string replaceFilter(string filter, char replace = REPLACE_FILTER)
	{
		// Reuses the one StringBuilder, so calls on the same instance must not overlap.
		sb.Length = 0;
		for(int i = 0; i < filter.Length; i++)
		{
			sb.Append(replace);
		}
		return sb.ToString();
	}
}
