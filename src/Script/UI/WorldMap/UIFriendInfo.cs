/*
 * Displays one friend's portrait, guild, character name, job and level from a DFriendAccInfo, and
 * exposes that friend's fuid and fcid to callers.
 */
using UnityEngine;

using Script.Data.Enum;
using Script.GameSystem.Job;

namespace Script.UI.WorldMap
{
	public class UIFriendInfo : FindComponent
	{
		[SerializeField]
		UITexture icon;
		[SerializeField]
		UILabel labelGuildName;
		[SerializeField]
		UISprite guildIcon;
		[SerializeField]
		UILabel labelCharName;
		[SerializeField]
		UILabel labelJob;
		[SerializeField]
		UILabel labelLevel;

		DFriendAccInfo info;

		/// <summary>
		/// Returns 0 while no friend is set; Fcid follows the same rule.
		/// </summary>
		public int Fuid
		{
			get{
				return info != null ? info.fuid : 0;
			}
		}

		public int Fcid
		{
			get{
				return info != null ? info.fcid : 0;
			}
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void SetData(DFriendAccInfo info)
		{
			this.info = info;

			if (info != null)
			{
				// A placeholder texture is set before the image download from img_url is
				// requested.
				UICustomUtils.SetTexture(icon, "Public/Texture/Basic/JobIcon/No Image", false);
				Singleton<ImageDownloadManager>.Instance.ImageFromURL(info.img_url, icon, false, false);
			}
			else
			{
				UICustomUtils.SetTexture(icon, null, false);
			}

			// Passing null clears the icon and every text field, and the guild icon sprite is
			// cleared in both cases.
			guildIcon.spriteName = null;
			labelGuildName.text = info != null ? info.guild_name : null;
			labelCharName.text = info != null ? info.name : null;
			labelJob.text = info != null ? JobUtil.GetJobName(Constants.ToEnum<BaseJob.E_Job>(info.job), string.Empty, string.Empty) : null;
			labelLevel.text = info != null ? "Lv. " + info.level : null;
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UITexture>(this);
			FindComponentUtil.FindField<UILabel>(this);
			FindComponentUtil.FindField<UISprite>(this);
		}
	}
}
