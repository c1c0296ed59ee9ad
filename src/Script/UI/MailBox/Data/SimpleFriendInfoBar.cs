using System;
using UnityEngine;

using Script.Data.Enum;
using Script.GameSystem.Job;

namespace Script.UI.MailBox.Data
{
	/// <summary>
	/// A friend offered as a companion: icon, level, name and job. Switching the row's toggle on
	/// picks the friend; a friend still resting from an earlier stage cannot be picked until the
	/// time shown runs out.
	/// </summary>
	public class SimpleFriendInfoBar : FindComponent, IWrapContent<DFriendAccInfo>
	{
		[SerializeField] private UIToggle toggle;
		[SerializeField] private UITexture icon;
		[SerializeField] private UILabel labelLevel;
		[SerializeField] private UILabel labelCharName;
		[SerializeField] private UILabel labelJob;
		[SerializeField] private UILabel labelRemainTime;

		private DFriendAccInfo info;
		private bool isSetting;

		/// <summary>
		/// The friend of this row was picked.
		/// </summary>
		public Action<DFriendAccInfo> onSelectedAccToggle { get; set; }

		public DFriendAccInfo Info
		{
			get { return info; }
		}

		private void Awake()
		{
			if (toggle == null)
				toggle = GetComponent<UIToggle>();
			if (toggle != null)
				EventDelegate.Add(toggle.onChange, onChangedToggle);
		}

		public void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
		}

		public void SetData(DFriendAccInfo data)
		{
			info = data;
			SetActive(data != null);
			if (data == null)
				return;

			// A reused row starts unpicked; setting it must not pick anyone.
			isSetting = true;
			if (toggle != null)
				toggle.value = false;
			isSetting = false;

			BaseJob.E_Job job = Constants.ToEnum<BaseJob.E_Job>(data.job);
			UICustomUtils.SetTexture(icon, "Public/Texture/Basic/JobIcon/No Image", false);
			if (icon != null && !string.IsNullOrEmpty(data.img_url))
				Singleton<ImageDownloadManager>.Instance.ImageFromURL(data.img_url, icon, false, false);
			UICustomUtils.SetText(labelLevel, "Lv. " + data.level);
			UICustomUtils.SetText(labelCharName, data.name);
			UICustomUtils.SetText(labelJob, JobUtil.GetJobName(job, string.Empty, string.Empty));

			updateRemainTime();
		}

		private void Update()
		{
			if (info != null && info.unlock_dt > 0)
				updateRemainTime();
		}

		/// <summary>
		/// A resting friend shows the time left and cannot be picked.
		/// </summary>
		private void updateRemainTime()
		{
			bool isResting = isLocked();
			if (toggle != null)
				toggle.enabled = !isResting;

			if (labelRemainTime == null)
				return;

			labelRemainTime.gameObject.SetActive(isResting);
			if (isResting)
			{
				string text;
				Constants.TimeStampLeftUtcToString(info.unlock_dt, NetworkManager.Instance != null ? NetworkManager.Instance.DelayTime : 0, out text, false, "{hh}:{mm}:{ss}");
				labelRemainTime.text = text;
			}
		}

		private bool isLocked()
		{
			if (info == null || info.unlock_dt <= 0)
				return false;

			// The call answers whether the time has passed.
			TimeSpan remain;
			return !Constants.TimeStampLeftUtc(info.unlock_dt, NetworkManager.Instance != null ? NetworkManager.Instance.DelayTime : 0, out remain, false, 10000, 0);
		}

		private void onChangedToggle()
		{
			if (isSetting || toggle == null || UIToggle.current != toggle || !toggle.value)
				return;

			if (isLocked())
			{
				toggle.value = false;
				LocalUtil.ShowNotice(E_LocalizeKey.A50);
				return;
			}

			if (onSelectedAccToggle != null)
				onSelectedAccToggle(info);
		}

		public override void Find()
		{
			toggle = GetComponent<UIToggle>();
			FindComponentUtil.FindField<UITexture>(this);
			FindComponentUtil.FindField<UILabel>(this);
		}
	}
}
