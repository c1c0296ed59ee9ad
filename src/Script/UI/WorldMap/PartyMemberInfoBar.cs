/*
 * Draws one slot of a party room in one of three forms: a joined member (SetData), a friend with a
 * pending invite (SetInviteData), or an empty slot (SetEmptySlot). Each form rewrites the profile
 * icon, labels and invite button. The index set by SetIndex is what OnInvite and OnInviteCancel
 * receive, and myInfo is non-null only while an invite is pending. The bar subscribes to the
 * multi-dungeon manager's daily match event in Awake and unsubscribes in OnDestroy; when a match
 * succeeds while an invite is pending, it asks the party window to drop the invite for its index.
 */
using Script.Data.Enum;
using System;
using Script.Data.Manager;
using UnityEngine;

namespace Script.UI.WorldMap
{
    public class PartyMemberInfoBar : BaseLocalizeLabel
    {
        [SerializeField]
        private UITexture               icon;

        [SerializeField]
        private UILabel                 labelGuildName;

        [SerializeField]
        private UILabel                 labelTitle;

        [SerializeField]
        private UILabel                 labelLevel;

        [SerializeField]
        private UILabel                 labelCharName;

        [SerializeField]
        private UILabel                 labelWating;

        [SerializeField]
        private UIButtonAdvanced        btnInviteFriend;

        [SerializeField]
        private UIGrid                  widget;

        [SerializeField]
        private GameObject              ready;

        [SerializeField]
        private GameObject              goOn;
        [SerializeField]
        private UISprite                spriteOn;

        private GameObject              labelGuildNameGO;
        private GameObject              labelLevelGO;

        /// <summary>
        /// Slot position given by SetIndex; it is passed to the invite callbacks and to
        /// InviteRemove.
        /// </summary>
        private int                     myIndex;

        public Action<int>              OnInvite;
        public Action<int>              OnInviteCancel;

        /// <summary>
        /// Set only by SetInviteData; SetIndex, SetData and SetEmptySlot clear it, which stops
        /// match events from removing an invite for this slot.
        /// </summary>
        private InviteInfo              myInfo;

        #region -> BaseLocalizeLabel
        protected override void Awake()
        {
            // Subscribes to a singleton that outlives this bar, so OnDestroy must unsubscribe to
            // keep the event from calling a destroyed object.
            NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchDungeonDailyEvent += this.onMatchDungeonDaily;
            UIEventListener.Get( this.btnInviteFriend.gameObject ).onClick += this.onClickedInviteFriend;            
            this.icon.mainTexture = null;
            this.labelGuildNameGO = this.labelGuildName.gameObject;
            this.labelLevelGO = this.labelLevel.gameObject;

            base.Awake();
        }

        protected override void OnDestroy()
        {
            // The manager may already be gone during teardown, so it is checked before
            // unsubscribing.
            if (NonCreateSingleton<MultiDungeonManager>.Instance != null)
            {
                NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchDungeonDailyEvent -= this.onMatchDungeonDaily;
            }
            base.OnDestroy();
        }

        protected override void onLocalize()
        {
            this.btnInviteFriend.EnableLabelText = LocalUtil.ToText(E_LocalizeKey.A571);
            this.btnInviteFriend.DisableLabelText = LocalUtil.ToText(E_LocalizeKey.A572);

            this.setTitle(LocalUtil.ToText(E_LocalizeKey.A604));
        }
        public override void Find()
        {
            FindComponentUtil.FindField<UITexture>(this);
            FindComponentUtil.FindField<UILabel>(this);
            FindComponentUtil.FindField<UIButtonAdvanced>(this);
            FindComponentUtil.FindField<UIGrid>(this);
            // Ready is looked up by its child path rather than by component type.
            this.ready = FindByName("PartyMemberData/Ready");
        }
        #endregion

        public void SetIndex(int index)
        {
            this.myInfo  = null;
            this.myIndex = index;
            // A fresh index starts with no pending invite and an enabled button, so the first
            // click sends an invite.
            this.btnInviteFriend.isEnabled = true;
        }

        public void SetData(DCharBattleInfo dcharBattleInfo)
        {
            this.myInfo = null;

            this.labelWating.text = string.Empty;

            this.setProfileIcon(dcharBattleInfo.ProfileURL);
            this.setGuildName(dcharBattleInfo.GuildName);
            this.setTitle(LocalUtil.ToText(E_LocalizeKey.A604));
            this.setLevel(dcharBattleInfo.level);
            this.setCharName(dcharBattleInfo.name);

            // The grid is repositioned after the guild and level labels may have been shown or
            // hidden.
            this.widget.Reposition();
            spriteOn.spriteName = "Circle03";
        }

        public void SetInviteData(InviteInfo info)
        {
            this.myInfo = info;

            this.setProfileIcon(info.FriendInfo.img_url);
            this.setGuildName(string.Empty);
            this.setTitle(string.Empty);

            // An empty name hides the level label object, and the name label keeps its earlier
            // text.
            this.setCharName(string.Empty);

            this.goOn.SetActive(true);
            this.spriteOn.spriteName = "Circle02";
            this.labelWating.text = LocalUtil.ToText(E_LocalizeKey.A570,info.FriendInfo.level,info.FriendInfo.name);
            // Disabling the button marks the invite as pending, so the next click cancels it.
            this.btnInviteFriend.isEnabled = false;
        }

        public void SetActiveInviteButton(bool isActive)
        {
            this.btnInviteFriend.SetActive(isActive);
        }

        public void SetRoomOnwerSlot(bool isOnwer)
        {
            this.ready.SetActive(!isOnwer);
        }

        public void SetEmptySlot()
        {
            this.myInfo = null;

            this.icon.mainTexture = null;
            this.setGuildName(string.Empty);
            this.setCharName(string.Empty);
            this.setTitle(string.Empty);

            this.labelWating.text = LocalUtil.ToText(E_LocalizeKey.A600);
            this.goOn.SetActive(false);
            this.btnInviteFriend.isEnabled = true;
        }

        private void onClickedInviteFriend(GameObject go)
        {
            SoundManager.Instance.PlayEffect( E_SoundPath.BtnSelect01 );

            // The button state decides the action: enabled sends OnInvite, and disabled sends
            // OnInviteCancel and re-enables the button so the next click invites again.
            if (this.btnInviteFriend.isEnabled == true)
            {
                if(this.OnInvite != null)
                    this.OnInvite.Invoke(this.myIndex);
            }
            else
            {
                if(this.OnInviteCancel != null)
                    this.OnInviteCancel.Invoke(this.myIndex);

                this.btnInviteFriend.isEnabled = true;
            }
        }

        private void setCharName(string charName)
        {
            if (string.IsNullOrEmpty(charName))
            {
                this.labelLevelGO.SetActive(false);
            }
            else
            {
                this.labelLevelGO.SetActive(true);
                this.labelCharName.text = charName;
            }
        }

        private void setLevel(int level)
        {
            this.labelLevel.text = "Lv. " + level;
        }

        private void setTitle(string title)
        {
            this.labelTitle.text = title;
        }

        private void setGuildName(string guildName)
        {
            this.labelGuildName.text = guildName;

            // An empty or null guild name hides the guild label.
            this.labelGuildNameGO.SetActive(!string.IsNullOrEmpty(guildName));
        }

        private void setProfileIcon(string url)
        {
            // A placeholder texture is set first; the download from the URL then replaces it.
            UICustomUtils.SetTexture(this.icon, "Public/Texture/Basic/JobIcon/No Image", false);
            Singleton<ImageDownloadManager>.Instance.ImageFromURL(url, this.icon, false, false);
        }

        private void onMatchDungeonDaily(ResultCode mResultCode, int queueNumber)
        {
            // Only a successful match with an invite still pending removes that invite from the
            // party window.
            if (mResultCode == ResultCode.SUCCESS && this.myInfo != null)
            {
                Script.UI.Base.UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<Script.UI.WorldMap.PartyWindow>().InviteRemove(this.myIndex);
            }
        }
    }
}
