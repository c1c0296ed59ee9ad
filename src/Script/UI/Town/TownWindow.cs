/*
 * Drives the town screen's button bar. init looks up each widget by name, wires click handlers
 * that open other UIs, and subscribes to sale-event, notification, main-mission and story-book
 * events; destroy removes those subscriptions again. Badge and visibility state comes in from
 * those events and from the public Update methods, and goes out to the quick buttons and icons.
 * Party raid invites arrive through SetRaidInvite and are held in inviteData behind one invite
 * button. isReciveInviteAble decides whether a new invite is shown, or is rejected at once because
 * the accept dialog for an earlier one is still open.
 */
using Script.Data.Enum;
using Script.UI.Common;
using UnityEngine;
using Script.UI.MailBox;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Setting;
using Script.UI.Inventory;
using Script.UI.WorldMap;
using System;
using Script.Data.MainMission;
using Script.UI.SaleEvent;
using Script.UI.VIP;
using Script.UI.StoryBook;

namespace Script.UI.Town
{
    public class TownWindow : WindowObject
    {
        private UIButton btnSetting;
        private UIButton btnMail;
        private UIButton btnVIP;
        private UIButtonHelper btnWorldMap;
        private TownUIQuickButton btnInventory;
        private TownUIQuickButton btnSkill;
        private TownUIQuickButton btnAchievement;
        private TownUIQuickButton btnCommunity;
        private TownUIQuickButton btnCashShop;
        private UIButtonHelper btnRaidInvite;
        private UIButtonHelper btnEvent;
        private UIButtonHelper btnMission;
		private UIButtonHelper btnStoryBook;
		
        private GameObject iconMailNew;
		private GameObject goGlow;
        /// <summary>
        /// Holds the sender and quest of the invite that is currently shown. Each accepted
        /// SetRaidInvite overwrites it, and the accept, reject and destroy paths read it.
        /// </summary>
        private MultiDungeonManager.DungeonInviteData inviteData;

        /// <summary>
        /// True while new invites may be shown. It is cleared when the invite dialog opens and set
        /// again by either dialog answer. While it is false, SetRaidInvite rejects incoming invites
        /// at once and destroy rejects the held one.
        /// </summary>
        private bool isReciveInviteAble = true;

        public MultiDungeonManager.DungeonInviteData GetInviteData { get { return inviteData; } }

        /// <summary>
        /// Widget names must match the UI container's children exactly. All lookups happen before
        /// any handler is wired, because the handlers and the refresh calls further down use these
        /// fields.
        /// </summary>
        protected override void init()
        {
            btnSetting = GetUIContainer.Get<UIButton>("btnSetting");
            btnMail = GetUIContainer.Get<UIButton>("btnMail");
            btnVIP = GetUIContainer.Get<UIButton>("btnVIP");

            iconMailNew = GetUIContainer.Get<Transform>("MailNewIcon").gameObject;

            btnWorldMap = GetUIContainer.Get<UIButtonHelper>("btnWorldMap");

            btnInventory = GetUIContainer.Get<TownUIQuickButton>("btnInventory");
            btnSkill = GetUIContainer.Get<TownUIQuickButton>("btnSkill");
            btnAchievement = GetUIContainer.Get<TownUIQuickButton>("btnAchievement");
            btnCommunity = GetUIContainer.Get<TownUIQuickButton>("btnCommunity");
            btnCashShop = GetUIContainer.Get<TownUIQuickButton>("btnCashShop");
            btnRaidInvite = GetUIContainer.Get<UIButtonHelper>("BtnRaidInvite");
            btnEvent = GetUIContainer.Get<UIButtonHelper>("BtnEvent");
            btnMission = GetUIContainer.Get<UIButtonHelper>("BtnMission");
            btnStoryBook = GetUIContainer.Get<UIButtonHelper>("btnStoryBook");
            goGlow = GetUIContainer.Get<Transform>("Glow").gameObject;

            // Opening the story book clears the manager's new-story flag, but the badge is not
            // hidden here; it changes only when UpdateStoryBook next runs.
            EventDelegate.Add(btnStoryBook.onClick, () =>{
                UIManagerBase<StoryBookUIManager>.CreateUI(null);
                NonCreateSingleton<StoryBookManager>.Instance.IsNewStory = false;
            });

			EventDelegate.Add(btnMail.onClick, () =>
            {
                UIManagerBase<MailBoxUIManager>.CreateUI(null);
                // The mail badge is hidden on click. The next notice update can turn it back on if
                // the gift or letter flags are still set.
                iconMailNew.SetActive(false);
                SoundManager.Instance.PlayEffect(Data.Enum.E_SoundPath.BtnSelect01);
            });

            EventDelegate.Add(btnSetting.onClick, () =>
            {
                UIManagerBase<SettingUIManager>.CreateUI(null);
                SoundManager.Instance.PlayEffect(Data.Enum.E_SoundPath.BtnSelect01);
            });

            EventDelegate.Add(btnVIP.onClick, () =>
            {
                UIManagerBase<VIPUIManager>.CreateUI(null);
                SoundManager.Instance.PlayEffect(Data.Enum.E_SoundPath.BtnSelect01);
            });

            EventDelegate.Add(btnEvent.onClick, () =>
            {
                UIManagerBase<SaleEventUIManager>.CreateUI(null);
                SoundManager.Instance.PlayEffect(Data.Enum.E_SoundPath.BtnSelect01);
            });

            EventDelegate.Add(btnMission.onClick, onClickedBtnMission);

            EventDelegate.Add(btnWorldMap.onClick, () =>
            {
                // When QuestManager is absent the quest start is skipped, but the click sound
                // still plays.
                if (NonCreateSingleton<QuestManager>.Instance != null)
                {
                    NonCreateSingleton<QuestManager>.Instance.StartQuest(null);
                }
                SoundManager.Instance.PlayEffect(E_SoundPath.S3);
            });

            EventDelegate.Add(btnRaidInvite.onClick, onClickedBtnRaidInvite);
            // The invite button starts hidden, and only SetRaidInvite shows it.
            btnRaidInvite.SetActive(false);

            // DailyCheckManager is used without a null check, so it must exist before this window
            // initialises. Calling UpdateEvent with the current value sets the event button right
            // away instead of waiting for the next change event.
            NonCreateSingleton<DailyCheckManager>.Instance.onUpdateSaleEvent += UpdateEvent;
            UpdateEvent(NonCreateSingleton<DailyCheckManager>.Instance.OpenSaleEvent);
            // A missing QuestManager passes null, which hides the mission button.
            updateMainMissionInfo(NonCreateSingleton<QuestManager>.Instance != null ? NonCreateSingleton<QuestManager>.Instance.mMainMissionInfo : null);

            if (PushNotification.Instance != null)
            {
                PushNotification.Instance.OnUpdateNotice += UpdateIconNew;
            }

			if (NonCreateSingleton<QuestManager>.Instance != null)
			{
				NonCreateSingleton<QuestManager>.Instance.onUpdateMainMissionInfo += updateMainMissionInfo;
			}

			if(NonCreateSingleton<StoryBookManager>.Instance != null)
			{
				NonCreateSingleton<StoryBookManager>.Instance.onUpdateNewStory += UpdateStoryBook;
			}
        }

        protected override void destroy()
        {
            // If the window is destroyed while the invite dialog is open, the held invite is
            // rejected on the way out.
            if (isReciveInviteAble == false)
            {
                NonCreateSingleton<MultiDungeonManager>.Instance.SendDungeonDailyRejectInvite(inviteData);
            }

            // Each handler added in init is removed here, under the same null checks, so the
            // managers keep no reference to a destroyed window.
            NonCreateSingleton<DailyCheckManager>.Instance.onUpdateSaleEvent -= UpdateEvent;

            if (PushNotification.Instance != null)
            {
                PushNotification.Instance.OnUpdateNotice -= UpdateIconNew;
            }

			if (NonCreateSingleton<QuestManager>.Instance != null)
			{
				NonCreateSingleton<QuestManager>.Instance.onUpdateMainMissionInfo -= updateMainMissionInfo;
			}

			if(NonCreateSingleton<StoryBookManager>.Instance != null)
			{
				NonCreateSingleton<StoryBookManager>.Instance.onUpdateNewStory -= UpdateStoryBook;
			}
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                // Badges are refreshed from PushNotification's current flags each time the window
                // is shown. Unlike in init, PushNotification.Instance is not null-checked here, so
                // it must exist.
                UpdateIconNew(PushNotification.Instance.UserNotice, PushNotification.Instance.CharNotice);
            }
        }

        protected override void onLocalize()
        {
            // Only these three helpers get localization keys here; the other buttons are left as
            // they are when the language changes.
            btnWorldMap.LocalKey = E_LocalizeKey.A237;
            btnRaidInvite.LocalKey = E_LocalizeKey.A439;
            btnMission.LocalKey = E_LocalizeKey.A253;
        }

        public void UpdateIconNew(PushNotification.E_UserNoice userNotice, PushNotification.E_CharNotice charNotice)
        {
            // The notices are bit flags, so each test masks one bit. For example, charNotice =
            // Letter | SkillLearn turns on the mail icon and the skill badge and turns off the
            // community badge.
            iconMailNew.SetActive((userNotice & PushNotification.E_UserNoice.Gift) > 0 || (charNotice & PushNotification.E_CharNotice.Letter) > 0);
            UpdateCommunity((charNotice & PushNotification.E_CharNotice.FriendList) > 0 || (charNotice & PushNotification.E_CharNotice.FriendRequest) > 0);
            UpdateSkill(((charNotice & PushNotification.E_CharNotice.SkillLearn) > 0));
			if (NonCreateSingleton<StoryBookManager>.Instance != null)
			{
				UpdateStoryBook(NonCreateSingleton<StoryBookManager>.Instance.IsNewStory);
			}
        }

        public void UpdateInventory(bool isNew)
        {
            // A new-item badge is not raised while the inventory UI is open. Clearing the badge
            // (isNew false) always goes through.
            if (isNew && UIManagerSingleton<InventoryUIManager>.IsCreated)
            {
                return;
            }
            btnInventory.UpdateWindow(isNew);
        }

        public void UpdateSkill(bool isNew)
        {
            btnSkill.UpdateWindow(isNew);
        }

        public void UpdateAchievement(bool isNew)
        {
            btnAchievement.UpdateWindow(isNew);
        }

        public void UpdateCommunity(bool isNew)
        {
            btnCommunity.UpdateWindow(isNew);
        }

        public void UpdateCashShop(bool isNew)
        {
            btnCashShop.UpdateWindow(isNew);
        }

        public void UpdateEvent(bool isShow)
        {
            btnEvent.SetActive(isShow);
        }

		public void UpdateStoryBook(bool isNew)
		{
			// Only the button's icon is toggled; the story book button itself stays visible.
			btnStoryBook.SetActiveIcon(isNew);
		}

        public void SetRaidInvite(int roomIndex, int senderCID, string senderServer, string senderAccountKey, string charName, int questID)
        {
            // While the dialog for an earlier invite is open, a new invite is rejected at once
            // using its own sender fields, and inviteData is left as it was.
            if (isReciveInviteAble)
            {
                btnRaidInvite.SetActive(true);
                // A second invite that arrives before the button is clicked replaces the first one
                // in inviteData without rejecting it.
                inviteData.SetData(roomIndex, senderCID, senderServer, senderAccountKey, charName, questID);

                // When the world map UI exists, its title window keeps its own raid button in step
                // with this one.
                if (UIManagerSingleton<WorldMapUIManager>.Instance != null)
                {
                    UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<WorldMapTitleWindow>().RaidBtnActiveChange(true);
                }
            }
            else
            {
                if (NonCreateSingleton<MultiDungeonManager>.Instance != null)
                {
                    NonCreateSingleton<MultiDungeonManager>.Instance.SendDungeonDailyRejectInvite(roomIndex, senderCID, senderServer, senderAccountKey);
                }

            }
        }
        ///PartyRaidStart 팝업 Open 여부 
        public bool GetRaidBtnEnable()
        {
            // True from an accepted SetRaidInvite until the invite button is clicked.
            return btnRaidInvite.gameObject.activeSelf;
        }

        //PartyRaidStart 팝업 Open
        public void OnClickInviteBtn()
        {
            // Gives other code the same path as a click on the invite button.
            onClickedBtnRaidInvite();
        }

        private void onClickedBtnRaidInvite()
        {
            // The flag is cleared first, so any invite that arrives while the yes/no dialog is up
            // is rejected by SetRaidInvite instead of replacing inviteData.
            isReciveInviteAble = false;
            btnRaidInvite.SetActive(false);

            if (UIManagerSingleton<WorldMapUIManager>.Instance != null)
            {
                UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<WorldMapTitleWindow>().RaidBtnActiveChange(false);
            }

            // The message is formatted with the sender's name, and the title is set through the
            // init callback. Yes hands the quest ID to CheckStartRaidParty, with inviteAccept and
            // inviteReject as its callbacks.
            MessageBox.MessageBoxUIManager.ShowYesNo(Data.Enum.E_LocalizeKey.A566.ToText(inviteData.charName),
                () =>
                {
                    //수락
                    NonCreateSingleton<QuestManager>.Instance.CheckStartRaidParty(inviteData.questID, inviteAccept, inviteReject);                    
                    // The flag is reset as soon as CheckStartRaidParty returns, not when
                    // inviteAccept or inviteReject later runs.
                    isReciveInviteAble = true;
                },
                () =>
                {
                    //거절
                    NonCreateSingleton<MultiDungeonManager>.Instance.SendDungeonDailyRejectInvite(inviteData);
                    // No sends the reject for the held invite and lets the window accept new
                    // invites again.
                    isReciveInviteAble = true;
                },
                null,
                null,
                instance =>
                {
                    instance.InitTitle(Data.Enum.E_LocalizeKey.A567.ToText());
                });
            SoundManager.Instance.PlayEffect(E_SoundPath.S3);
        }
        private void onClickedBtnMission()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            UIManagerBase<MainMission.MainMissionUIManager>.CreateUI(null);
        }

        private void updateMainMissionInfo(MainMissionInfo mainMissionInfo)
        {
            // The mission button is hidden when there is no mission info and once the reward has
            // been received.
            if (mainMissionInfo == null)
            {
                btnMission.SetActive(false);
                return;
            }

            if (mainMissionInfo.CompleteType == E_CompleteType.ReceivedReward)
            {
                btnMission.SetActive(false);
                return;
            }

            btnMission.SetActive(true);
            // The glow is on only in the StandByReward state; every other visible state turns it
            // off.
            CustomUtils.SetActive(goGlow, mainMissionInfo.CompleteType == E_CompleteType.StandByReward);
        }

        private void inviteAccept()
        {
            // These callbacks do nothing if MultiDungeonManager is gone by the time QuestManager
            // calls them.
            if (NonCreateSingleton<MultiDungeonManager>.Instance == null)
            {
                return;
            }
            NonCreateSingleton<MultiDungeonManager>.Instance.SendDungeonDailyAcceptInvite(inviteData);
        }

        private void inviteReject()
        {
            if (NonCreateSingleton<MultiDungeonManager>.Instance == null)
            {
                return;
            }
            NonCreateSingleton<MultiDungeonManager>.Instance.SendDungeonDailyRejectInvite(inviteData);
        }

    }
}
