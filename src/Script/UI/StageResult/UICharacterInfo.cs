/*
 * Shows the player's portrait, name, level and an experience bar that animates from the level and
 * exp given to SetData up to the saved current values, with a level-up marker when the level rose.
 */
using UnityEngine;
using Script.UI.Common;
using Script.Data.Enum;

namespace Script.UI.StageResult
{
	public class UICharacterInfo : FindComponent
	{
		[SerializeField]
		UITexture charIcon;
		[SerializeField]
		UILabel labelCharName;
		[SerializeField]
		UILabel labelCharLevel;
		[SerializeField]
		ExpAnimation charExp;
		public ExpAnimation ExpAni { get { return charExp; } }
		[SerializeField]
		GameObject goCharLevelUp;

		int preCharLevel;
		int preCharExp;

		public void SetData( int preCharLevel, int preCharExp )
		{
			this.preCharLevel = preCharLevel;
			this.preCharExp = preCharExp;

			// Keeps the level label in step with the bar as the animation crosses levels.
			charExp.OnLevelChange = level => { labelCharLevel.text = "Lv. " + level; };
		}

		public void ShowUI(bool isFail)
		{
			// Without player data, both current level and exp fall back to 0.
			int level = SaveDataManager.IsPlayerData ? SaveDataManager.Instance.m_PlayerLevel : 0;
			int curExp = SaveDataManager.IsPlayerData ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp : 0;

			// On failure the starting point is set to the current values, so the bar shows no gain
			// and the level-up marker stays hidden.
			if (isFail)
			{
				preCharLevel = level;
				preCharExp = curExp;
			}

			// The placeholder image is set first so the icon is not empty while the profile image
			// is fetched.
			UICustomUtils.SetTexture(charIcon, "Public/Texture/Basic/JobIcon/No Image", false);
			Singleton<ImageDownloadManager>.Instance.ImageFromURL(NonCreateSingleton<LoginManager>.Instance.ProfileURL, charIcon, false, false);
			labelCharName.text = SaveDataManager.IsPlayerData ? SaveDataManager.Instance.m_PlayerName : string.Empty;
			labelCharLevel.text = "Lv. " + preCharLevel;
			charExp.SetExp( preCharLevel, preCharExp, level, curExp);

			CustomUtils.SetActive( goCharLevelUp, level > preCharLevel);

		}

		public override void Find()
		{
			FindComponentUtil.FindField<UILabel>(this);
			FindComponentUtil.FindField<UITexture>(this);
			FindComponentUtil.FindField<ExpAnimation>(this);
			goCharLevelUp = FindByName("CharIcon/CharLevelUp");
		}
	}
}
