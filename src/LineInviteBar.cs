/*
 * Fills one reusable row for a friend who can be invited: SetData shows the name and picture and
 * enables the invite button unless that friend's invite lock time is still running. onClickInvite
 * refuses when no daily invites remain, otherwise asks for confirmation, sends the invite and
 * disables the button on success. onLocalize labels the button by its enabled state, so it runs
 * after every change to isEnabled.
 */
using UnityEngine;

using Sfs2X.Entities.Data;

using Sfs2X.Entities.Data;
using Script.Data.Enum;
using Script.UI.Common;
using Script.Login.Line;

public class LineInviteBar : BaseLocalizeLabel, IWrapContent<LineUserProfile>
{
	[SerializeField]
	private UITexture icon;
	[SerializeField]
	private UILabel labelLineID;
	[SerializeField]
	private UIButtonHelper btnInvite;

	private LineUserProfile data;

	protected override void Awake()
	{
		base.Awake();

		EventDelegate.Add(btnInvite.onClick, onClickInvite);
	}

	protected override void onLocalize()
	{
		if (btnInvite.isEnabled)
			btnInvite.ButtonText = LocalUtil.ToText(E_LocalizeKey.A873);
		else
			btnInvite.ButtonText = LocalUtil.ToText(E_LocalizeKey.A874);
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public void SetData(LineUserProfile data)
	{
		this.data = data;

		if (data == null)
			return;
		
		Singleton<ImageDownloadManager>.Instance.ImageFromURL(data.ProfileImageURL, icon, false);
		labelLineID.text = data.DisplayName;

		// Lock list keyed by user id; a friend not in it can always be invited.
		var lst = LineGameManager.Instance.GetLineFriendInviteLockList();
		if (lst.ContainsKey(data.UserID))
		{
			System.TimeSpan outSpan;
			// True while the stored unlock time, adjusted by the network delay, is still ahead,
			// which keeps the button disabled.
			if (Constants.TimeStampLeftUtc(lst[data.UserID].unlock_datetime, NetworkManager.Instance.DelayTime, out outSpan))
			{
				btnInvite.isEnabled = false;
			}
			else
			{
				btnInvite.isEnabled = true;
			}
		}
		else
		{
			btnInvite.isEnabled = true;
		}

		onLocalize();
	}

	//* 버튼이벤트
	private void onClickInvite()
	{
		if (data == null)
			return;

		// A daily count of zero stops here with the A918 message, before any dialog or request.
		if (LineGameManager.Instance.DailyLineInviteRemain == 0)
		{
			Script.UI.MessageBox.MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A918));
			return;
		}

		Script.UI.MessageBox.MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A916, data.DisplayName),
														   delegate
														   {LineGameManager.Instance.SendLineFriendInvite(data.UserID, delegate (bool isSuccess, SFSObject sfsObject, ResultCode rCode) {
															   if (isSuccess)
															   {
																	Script.UI.Notice.NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A917, data.DisplayName), true);

																   // Disabled right away on success; onLocalize then
																   // switches the label to the A874 text.
																   btnInvite.isEnabled = false;
																   onLocalize();
															   }
															});
														   });
	}
}
