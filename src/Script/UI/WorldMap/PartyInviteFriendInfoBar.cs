/*
 * Displays one friend in a party-invite list and raises OnInvite when its invite toggle is
 * switched on. SetData fills the toggle and the friend's level, name, job and icon, and records
 * whether the friend is connected. onChangedInvite ignores one change event through isFisrt. A
 * friend who is not connected gets the toggle switched back off and a notice instead of an invite.
 * A friend already invited shows the toggle on and disabled.
 */
using System;
using Script.Data.Enum;
using Script.GameSystem.Job;
using Script.UI.Common;
using Script.UI.Notice;
using UnityEngine;

namespace Script.UI.WorldMap
{
    public class PartyInviteFriendInfoBar : BaseLocalizeLabel, IWrapContent<InviteInfo>
    {
        [SerializeField]
        private UITexture             icon;

        [SerializeField]
        private UILabel               labelLevel;

        [SerializeField]
        private UILabel               labelCharName;

        [SerializeField]
        private UILabel               labelJob;

        [SerializeField]
        private UIToggleHelper        toggleInvite;

        [SerializeField]
        private UISpriteState         logState;

        private GameObject            myGameObject;
        private InviteInfo            info;

        public Action<InviteInfo>     OnInvite;

        /// <summary>
        /// Swallows one onChange callback: the first after Awake, or one raised while SetData
        /// assigns the toggle value; SetData clears it again either way.
        /// </summary>
        private bool                  isFisrt = true;

        #region -> BaseLocalizeLabel
        protected override void Awake()
        {
            // Registered before base.Awake, so the handler exists before the base class does its
            // own setup.
            EventDelegate.Add(this.toggleInvite.onChange, this.onChangedInvite);
            this.icon.mainTexture = null;
            this.myGameObject = this.gameObject;

            base.Awake();
        }

        protected override void onLocalize()
        {
             this.toggleInvite.DefaultText  = LocalUtil.ToText(E_LocalizeKey.A568);
             this.toggleInvite.ToggleedText = LocalUtil.ToText(E_LocalizeKey.A569);
        }

        public override void Find()
        {
            FindComponentUtil.FindField<UITexture>(this);
            FindComponentUtil.FindField<UILabel>(this);
            FindComponentUtil.FindField<UIToggleHelper>(this);
            FindComponentUtil.FindField<UISpriteState>(this);
        }
        #endregion
        private void onChangedInvite()
        {
            if (this.isFisrt == true)
            {
                this.isFisrt = false;
                return;
            }

            // Only switching on does anything; switching off neither cancels nor notifies.
            if(UIToggle.current.value == true)
            {
                // logState mirrors the connect flag from SetData; when the friend is offline, the
                // toggle is forced back off and a notice is shown.
                if(this.logState.isEnabled == false)
                {
                    UIToggle.current.Set(false);
                    NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A50), true);
                    return;
                }                
                    
                if (this.OnInvite != null)
                    this.OnInvite.Invoke(this.info);
            }
        }

        public void SetActive( bool isActive )
        {
            this.myGameObject.SetActive( isActive );
        }
        public void SetData(InviteInfo data)
        {
            this.isFisrt              = true;            
            this.info                 = data;
            this.toggleInvite.value   = data.IsInvite;
            // An already-invited friend's toggle is locked on, so the invite cannot be withdrawn
            // from this bar.
            this.toggleInvite.IsEnabled = !data.IsInvite;
            this.isFisrt              = false;

            BaseJob.E_Job job = Constants.ToEnum<BaseJob.E_Job>(this.info.FriendInfo.job);
            UICustomUtils.SetTexture(this.icon, BaseJob.GetClassRule3(job, "Public/Texture/Basic/JobIcon/Icon ", string.Empty), false);
            this.labelLevel.text    = "Lv. "    + this.info.FriendInfo.level;
            this.labelCharName.text = this.info.FriendInfo.name;
            this.labelJob.text      = JobUtil.GetJobName(job, string.Empty, string.Empty);
            // A connect value of 1 counts as online; any other value counts as offline.
            this.logState.isEnabled = this.info.FriendInfo.connect == 1 ? true : false;

        }
    }
}
