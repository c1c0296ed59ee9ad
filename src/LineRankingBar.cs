/*
 * Fills one reusable ranking row for a friend: SetData shows name, picture and rank, then
 * onLocalize writes level, job, league and score. When the entry's mid equals the logged-in ID,
 * the entry's display name and picture are replaced with the player's own before drawing. A row
 * with uid and cid both -1 shows the A886 text, no league and no rank icon, but still its ranking
 * number. Tapping the icon requests the friend's info unless both ids are -1.
 */
using UnityEngine;

using Sfs2X.Entities.Data;

using Script.UI;
using Script.UI.Common;
using Script.Data.Enum;
using Script.GameSystem.Manager;

public class LineRankingBar : BaseLocalizeLabel, IWrapContent<DLineFriendInfo>
{
	[SerializeField]
	private UIButtonHelper btnIcon;

	[SerializeField]
	private UILabel labelLineID;
	[SerializeField]
	private UILabel labelCharInfo;
	[SerializeField]
	private UILabel labelCharName;		
	[SerializeField]
	private UILabel labelRank;
	[SerializeField]
	private UILabel labelLeague;
	[SerializeField]
	private UILabel labelScore;

	[SerializeField]
	private UITexture texIconChar;
	[SerializeField]
	private UISprite iconRank;
	[SerializeField]
	private UISprite iconLeague;

	private DLineFriendInfo data;

	//* awake override
	protected override void Awake()
	{
		base.Awake();

		EventDelegate.Add(btnIcon.onClick, onClickedBtnInfoView);
	}

	//override LocaliseUIString
	protected override void onLocalize()
	{
		if (data == null)
			return;

		// Stays None for the -1/-1 row, so the gradient lines at the end use the None colours.
		E_LeagueGradeType grade = E_LeagueGradeType.None;
		if (data.uid == -1 && data.cid == -1)
		{
			labelCharInfo.text = LocalUtil.ToText(E_LocalizeKey.A886);
			labelScore.text = LocalUtil.ToText(E_LocalizeKey.A925);
			labelCharName.text = string.Empty;
			labelLeague.text = string.Empty;
			iconLeague.enabled = false;
		}
		else
		{
			labelCharInfo.text = "[FC8711]Lv." + data.level + " "
							   + JobUtil.GetJobName(Script.GameSystem.Job.BaseJob.GetJob(data.job.ToEnum<Script.GameSystem.Job.BaseJob.E_Job>()).e_Job)
							   + "[-]";


			// Grade None shows the A925 text and hides the league icon; any other grade shows the
			// score and the league name.
			grade = data.league_grade.ToEnum<E_LeagueGradeType>();
			if (grade == E_LeagueGradeType.None)
			{
				labelScore.text = LocalUtil.ToText(E_LocalizeKey.A925);
				labelLeague.text = string.Empty;
				iconLeague.enabled = false;
			}
			else
			{
				labelScore.text = LocalUtil.ToText(E_LocalizeKey.A537, data.score);
				labelLeague.text = LeagueGradeUtil.LeageGradeName(grade);	
				iconLeague.enabled = true;
			}
			
			labelCharName.text = data.name;
		}

		// Sprite and size are set only when the league icon is shown.
		if (iconLeague.enabled)
		{
			iconLeague.spriteName = LeagueGradeUtil.LeagueGradeIconToString(grade);
			UICustomUtils.MakePixelPerfect(iconLeague);
		}

		labelLeague.gradientTop = LeagueGradeUtil.LeagueGradeGradientTopToColor(grade);
		labelLeague.gradientBottom = LeagueGradeUtil.LeagueGradeGradientBottomToColor(grade);
	}

	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	//* update friend bar data
	public void SetData(DLineFriendInfo data)
	{
		this.data = data;

		if (data == null)
			return;

		//978 내가 나를 못찾음. 험..
		if (data.mid == LoginManager.Instance.LoginID)
		{
			// Written into the entry object itself, so anything else holding the same entry sees
			// these values too.
			data.displayName = LoginManager.Instance.Nickname;
			data.pictureUrl = LoginManager.Instance.ProfileURL;
		}

		labelLineID.text = data.displayName;

		UICustomUtils.SetTexture(texIconChar, "Public/Texture/Basic/JobIcon/No Image");
		Singleton<ImageDownloadManager>.Instance.ImageFromURL(data.pictureUrl, texIconChar, false);

		if (data.uid == -1 && data.cid == -1)
		{
			iconRank.enabled = false;
		}
		else
		{
			iconRank.enabled = true;

			// Sprite picked by rank number; ranking 3 gives "rank_3".
			iconRank.spriteName = "rank_" + data.ranking;
		}

		// The number shows even for the -1/-1 row, whose rank icon is hidden.
		labelRank.text = data.ranking.ToString();
		onLocalize();
	}

	private void onClickedBtnInfoView()
	{
		if (data == null)
			return;

		if (data.uid == -1 && data.cid == -1)
			return;

		SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
		NonCreateSingleton<FriendManager>.Instance.SendFriendInfo(data.uid, data.cid);
	}
}
