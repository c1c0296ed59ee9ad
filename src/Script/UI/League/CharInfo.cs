/*
 * Shows a league character's picture, job, level and name. Clicking the icon asks the friend
 * manager for that character's details, and the reply opens the character information UI. SetData
 * must run before a click, because the request uses the stored character's ids and onLocalize
 * needs its job.
 */
using UnityEngine;
using Script.GameSystem.Manager;

namespace Script.UI.League
{
    public class CharInfo : BaseLocalizeLabel
    {
        [SerializeField]
        UITexture icon = null;
        [SerializeField]
        UILabel labelJob = null;
        [SerializeField]
        UILabel labelLevel = null;
        [SerializeField]
        UILabel labelCharName = null;
        [SerializeField]
        UIButton btnIcon = null;

        DLeagueChar myData = null;

        protected override void Awake()
        {
            base.Awake();
            EventDelegate.Add(btnIcon.onClick, onClickedCharInfo);
            // The reply handler is subscribed only by the clicked row and removed when the reply
            // arrives or the row is destroyed.
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The handler is removed when the manager exists, so a row destroyed while its request
            // is pending does not stay on the event.
            if (NonCreateSingleton<FriendManager>.IsInatance)
                NonCreateSingleton<FriendManager>.Instance.onShowFriendInfo -= onShowFriendInfo;
        }

        protected override void onLocalize()
        {
            if (myData == null)
                return;

            labelJob.text = JobUtil.GetJobName(myData.job);
        }

        public override void Find()
        {
            FindComponentUtil.FindField<UITexture>(this);
            FindComponentUtil.FindField<UILabel>(this);
        }

        public void SetData(DLeagueChar data, bool btnEnable)
        {
            myData = data;

            // 사진
            UICustomUtils.SetTexture(icon, "Public/Texture/Basic/JobIcon/No Image");
            // A placeholder job image is set first, then ImageFromURL is asked to put the profile
            // picture on the same texture.
            Singleton<ImageDownloadManager>.Instance.ImageFromURL(data.ProfileURL, icon, false);

            labelLevel.text = "Lv. " + myData.level;
            labelCharName.text = myData.name;
            btnIcon.isEnabled = btnEnable;

            // Calls onLocalize directly so the job name appears without waiting for a language
            // change.
            onLocalize();
        }

        void onClickedCharInfo()
        {
            // Removing before adding keeps repeated clicks from subscribing twice, so one reply
            // opens one window.
            FriendManager.Instance.onShowFriendInfo -= onShowFriendInfo;
            FriendManager.Instance.onShowFriendInfo += onShowFriendInfo;
            NonCreateSingleton<FriendManager>.Instance.SendFriendInfo(this.myData.uid, this.myData.cid);
        }

        void onShowFriendInfo(DCharBattleInfo obj)
        {
            // The handler unsubscribes before opening the window, so replies requested by other
            // rows do not reach this row.
            FriendManager.Instance.onShowFriendInfo -= onShowFriendInfo;
            Script.UI.CharacterInformation.CharacterInformationUIManager.CreateUI(obj);
        }
    }
}
