/*
 * Fills one reusable list row for a friend entry: SetData stores the entry, loads its picture and
 * chooses which buttons show, then onLocalize writes the text labels. Sending friend points goes
 * through onClickSend, a yes/no box, sendFriendPoint and the server reply in onFriendPointSend,
 * which stores the returned unlock time through updateGameFriendDT. The checkTime coroutine keeps
 * btnSendDisable active with a per-second countdown until that unlock time passes. A row whose uid
 * and cid are both -1 gets the A886 text, no character name and no buttons.
 */
using Script.Data.Enum;
using Script.UI;
using Script.UI.Common;
using Script.GameSystem.Manager;

using Sfs2X.Entities.Data;

using UnityEngine;

public class LineFriendBar : BaseLocalizeLabel, IWrapContent<DLineFriendInfo>
{
	[SerializeField]
	private UIButtonHelper btnIcon;
	[SerializeField]
	private UIButtonHelper btnView;
	[SerializeField]
	private UIButtonHelper btnSend;
	[SerializeField]
	private UIButtonHelper btnSendDisable;

	[SerializeField]
	private UILabel labelLineID;
	[SerializeField]
	private UILabel labelCharInfo;
	[SerializeField]
	private UILabel labelCharName;

	[SerializeField]
	private UITexture texIconChar;

	/// <summary>
	/// Entry currently shown; rows are reused, so this changes on every SetData and may be null.
	/// </summary>
	private DLineFriendInfo data;
	/// <summary>
	/// Cached in Awake so SetActive does not fetch gameObject on each call.
	/// </summary>
	private GameObject myGameObject;

	//* awake override
	protected override void Awake()
	{
		base.Awake();

		myGameObject = gameObject;

		// Icon and view buttons both send the same info request; btnSendDisable gets no click
		// handler here.
		EventDelegate.Add(btnIcon.onClick, onClickedBtnInfoView);
		EventDelegate.Add(btnView.onClick, onClickedBtnInfoView);
		EventDelegate.Add(btnSend.onClick, onClickSend);
	}

	public void SetActive(bool isActive)
	{
		CustomUtils.SetActive(myGameObject, isActive);
	}

	//override LocaliseUIString

	protected override void onLocalize()
	{
		// Set before the null check so the send button is labelled even when the row has no entry.
		btnSend.ButtonText = LocalUtil.ToText(E_LocalizeKey.A869);

		if (data == null)
			return;

		if (data.uid == -1 && data.cid == -1)
		{
			labelCharInfo.text = LocalUtil.ToText(E_LocalizeKey.A886);
			labelCharName.text = string.Empty;
		}
		else
		{
			// Level and job name wrapped in an NGUI colour tag; for level 12 this gives
			// "[FC8711]Lv.12 ", then the job name, then "[-]" to end the colour.
			labelCharInfo.text = "[FC8711]Lv." + data.level + " "
							   + JobUtil.GetJobName(Script.GameSystem.Job.BaseJob.GetJob(data.job.ToEnum<Script.GameSystem.Job.BaseJob.E_Job>()).e_Job)
							   + "[-]";

			labelCharName.text = data.name;
		}
	}

	//* update friend bar data
	public void SetData(DLineFriendInfo data)
	{
		this.data = data;

		// Stops any countdown left from the entry this row showed before; the name form is used
		// because Unity stops a coroutine by name only when it was started by name.
		StopCoroutine("checkTime");

		if (data == null)
			return;

		labelLineID.text = data.displayName;

		// Placeholder image shown until the download replaces it.
		UICustomUtils.SetTexture(texIconChar, "Public/Texture/Basic/JobIcon/No Image");
		Singleton<ImageDownloadManager>.Instance.ImageFromURL(data.pictureUrl, texIconChar, false);

		if (data.uid == -1 && data.cid == -1)
		{
			btnView.SetActive(false);
			btnSend.SetActive(false);
			btnSendDisable.SetActive(false);
		}
		else
		{
			btnView.SetActive(true);
			btnSend.SetActive(true);
			btnSendDisable.SetActive(true);

			// Countdown starts from the entry's stored unlock time, so a reused row shows that
			// friend's own cooldown.
			StartCoroutine("checkTime", data.fp_unlock_datetime);
		}

		// Labels depend on the new entry, so they are rewritten last.
		onLocalize();
	}

	private void onClickedBtnInfoView()
	{
		if (data == null)
			return;

		// Entries with both ids at -1 have nothing to request, so the click is ignored.
		if (data.uid == -1 && data.cid == -1)
			return;

		SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
		NonCreateSingleton<FriendManager>.Instance.SendFriendInfo(data.uid, data.cid);
	}

	//* friend button
	private void onClickSend()
	{
		if (data == null)
		{
			Constants.LogError("data is Null");
			return;
		}
        SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

		// Confirmation text takes the friend's display name as its argument.
		string text = LocalUtil.ToText(E_LocalizeKey.A910, data.displayName);
		string titleText = LocalUtil.ToText(E_LocalizeKey.A869);

		Script.UI.MessageBox.MessageBoxUIManager.ShowYesNo(text, sendFriendPoint, null, titleText);
	}

	private void sendFriendPoint()
	{
		if (data == null)
        {
            Constants.LogError("data is Null");
			return;
        }
		// Only uid is checked because the request below sends uid and not cid.
		if (data.uid == -1)
        {
            Constants.LogError("UID is -1");
			return;
        }
		
		//ui disable
		btnSendDisable.SetActive(false);

		//server send
		SFSObject sendObject = SFSObject.NewInstance();
		// Key "1" carries the target uid and key "2" the player's own nickname.
		sendObject.PutInt("1", data.uid);
		sendObject.PutUtfString("2", NonCreateSingleton<LoginManager>.Instance.Nickname);

		// Kept in a local so the reply is applied to this friend even if data is replaced before
		// it arrives.
		DLineFriendInfo target = data;
		Protocol.FRIEND_POINT_SEND.Send(sendObject, (isSuccess, sfsObject, rCode) => onFriendPointSend(target, isSuccess, sfsObject, rCode));
	}

	/// <summary>
	/// target is the friend the points went to. The list reuses rows, so this row may show another
	/// friend when the reply comes; then only the target's data takes the cooldown.
	/// </summary>
	private void onFriendPointSend(DLineFriendInfo target, bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		//* ui auto enable!!
		if (target == data)
			btnSendDisable.SetActive(true);

		if (isSuccess)
		{
			string friendName = (target != null) ? target.name : string.Empty;
			LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A911, friendName));

			// Reply key "1" holds the new unlock time, which restarts this row's countdown and is
			// stored for the friend.
			long unlockTime = sfsObject.GetLong("1");

			if (target == data)
			{
				StopCoroutine("checkTime");
				StartCoroutine("checkTime", unlockTime);
			}

			updateGameFriendDT(target, unlockTime);
		}
		else
		{
			// On failure only the server's result message is shown; no unlock time is stored.
			Script.UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
		}
	}

	private void updateGameFriendDT(DLineFriendInfo friend, long unlockDateTime)
	{
		// Nothing is stored when FriendManager does not exist or no friend is given.
		if (NonCreateSingleton<FriendManager>.Instance == null)
			return;

		if (friend == null)
			return;

		// The value is written both to the friend's data and to FriendManager, so a redraw of the
		// row keeps the cooldown.
		friend.fp_unlock_datetime = unlockDateTime;
		NonCreateSingleton<FriendManager>.Instance.UpdateFriendDT(friend.uid, unlockDateTime);
	}

	//* friend button time check
	private System.Collections.IEnumerator checkTime(long dt)
	{
		long expiredDT = dt;
		// Network delay offset, zero when NetworkManager does not exist, passed to every
		// remaining-time check.
		long delayTime = (NetworkManager.Instance != null) ? NetworkManager.Instance.DelayTime : 0L;

		// One WaitForSeconds is reused for every tick.
		WaitForSeconds ws = new WaitForSeconds(1f);
		btnSendDisable.SetActive(true);

		string outText;

		// Loops while time remains, writing the remaining-time text into outText once a second.
		while (Constants.TimeStampLeftUtcToString(expiredDT, delayTime, out outText))
		{
			btnSendDisable.ButtonText = outText;
			yield return ws;
		}

		// Once the unlock time has passed, btnSendDisable is hidden and only btnSend stays shown.
		btnSendDisable.SetActive(false);
	}
}
