/*
 * Shows one ally's portrait, level, name and HP bar during battle, and lets the player pay to
 * revive that ally after death. SetData binds the widget to the ally's PlayerHealth events and
 * moves the subscription off any previously bound ally. HP events tween the bar, and a death event
 * swaps the info panel for the revive button. SetAccompanyMode and SetPartyMode choose the revive
 * price and currency. A revive click checks funds and sends a request; the reply updates items and
 * currency and resurrects the ally through PlayerAI, while isClickAble blocks repeat clicks until
 * that reply arrives.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.Data.Item;
using Script.UI.Common;
using Script.UI.Notice;
using Sfs2X.Entities.Data;
using System.Collections;
using UnityEngine;

namespace Script.UI.Battle
{
    public class BattleAccompanyFriendInfo : BaseLocalizeLabel
    {
        [SerializeField] UITexture icon;
        [SerializeField] UILabel labelLevel;
        [SerializeField] UILabel labelName;
        [SerializeField] UISlider bar;
        [SerializeField] UICostButtonHelper btnRevive;

        [SerializeField] GameObject goInfo;

        /// <summary>
        /// Cached in Awake so SetActive and SetData can toggle the slot through one stored
        /// reference.
        /// </summary>
        GameObject myGameObject;
        PlayerHealth playerHealth;
        PlayerAI playerAI;
        FriendData friendData;

        /// <summary>
        /// Goes false once a revive request is sent and true again when any reply arrives, success
        /// or failure.
        /// </summary>
        bool isClickAble = true;

        protected override void Awake()
        {
            myGameObject = gameObject;

            EventDelegate.Add(btnRevive.onClick, onClickedRevive);
            base.Awake();
        }

        protected override void OnDestroy()
        {
            // Unsubscribes from the bound ally's health so a PlayerHealth that outlives this
            // widget stops calling into it.
            removeEvent();

            base.OnDestroy();
        }

        private void removeEvent()
        {
            // playerHealth stays null until SetData first receives an ally, so there may be
            // nothing to unsubscribe.
            if (playerHealth != null)
            {
                playerHealth.onChangedHP -= onChangeHP;
                playerHealth.onPlayerDie -= onPlayerDie;
            }
        }

        public void SetActive(bool isActive)
        {
            CustomUtils.SetActive(myGameObject, isActive);
        }

        public void SetData(FriendData fd)
        {
            // A null ally hides the slot and drops its event handlers, but the old playerHealth
            // and friendData references stay assigned.
            if (fd == null)
            {
                removeEvent();
                SetActive(false);
                return;
            }

            friendData = fd;

            SetActive(true);
            // The revive button is hidden on every bind and only reappears when onPlayerDie
            // reports a death.
            btnRevive.SetActive(false);

            // The placeholder texture shows first so the slot is not blank while the profile image
            // downloads into the same UITexture.
            UICustomUtils.SetTexture(icon, "Public/Texture/Basic/JobIcon/No Image");
            ImageDownloadManager.Instance.ImageFromURL(fd.ProfileURL, icon, false, false);
            labelLevel.text = fd.CharacterLevel.ToString();
            labelName.text = fd.CharacterName;

            // Unsubscribing before the new lookup means rebinding, even to the same ally, never
            // stacks duplicate handlers.
            removeEvent();
            playerHealth = fd.GetComponent<PlayerHealth>();
            playerAI = fd.GetComponent<PlayerAI>();
            playerHealth.onChangedHP += onChangeHP;
            playerHealth.onPlayerDie += onPlayerDie;
            // Pushes the current HP once so the bar is right without waiting for an event; 150 of
            // 300 tweens the bar to 0.5.
            onChangeHP((int)playerHealth.CurHealth, (int)playerHealth.MaxHealth);
        }

        public void SetAccompanyMode()
        {
            // Companion revives cost gold; SetPartyMode uses the raid revive cost in dia instead.
            btnRevive.Cost = BasisType.RESURRECTION_FRIEND_GOLD.GetInt();
            btnRevive.CoinType = E_CoinType.Gold;
        }

        public void SetPartyMode()
        {
            btnRevive.Cost = BasisType.RAID_FRIEND_REVIVE_DIA.GetInt();
            btnRevive.CoinType = E_CoinType.Dia;
        }

        protected override void onLocalize()
        {
            btnRevive.ButtonText = LocalUtil.ToText(E_LocalizeKey.A647);
        }

        private void onChangeHP(int cur, int max)
        {
            // Tweens over 0.3 seconds to cur/max as a float fraction; 75 of 300 moves the bar to
            // 0.25.
            TweenSlider.Begin(bar, 0.3f, (float)cur / (float)max);
        }

        private void onPlayerDie(bool isDie)
        {
            // isDie true shows revive and hides the info panel; false does the reverse.
            btnRevive.SetActive(isDie);
            goInfo.SetActive(!isDie);
        }

        private void onClickedRevive()
        {
            if (!isClickAble)
                return;

            // The funds check runs before isClickAble is cleared, so a lack-of-coin notice leaves
            // the button usable.
            if (!CustomUtils.CoinCheck(btnRevive.Cost, btnRevive.CoinType))
            {
                btnRevive.ShowCoinLackNotice();
                return;
            }

            isClickAble = false;

            SFSObject sfsObject = SFSObject.NewInstance();
            // Key "1" carries 4 in raid levels and 3 otherwise; key "2" names the ally to revive
            // by character ID.
            sfsObject.PutByte("1", (LoadingManager.LevelIsRaid) ? (byte)4 : (byte)3);
            sfsObject.PutInt("2", friendData.CharacterID);

            Protocol.ITEM_USE_FEATHERS.Send(sfsObject, onReceiveUseFeathers);
        }

        private void onReceiveUseFeathers(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            // Re-enabled before the success check so a failed request does not lock the button.
            isClickAble = true;

            if (isSuccess)
            {
                ADBrixManager.Instance.retention(ADBrixManager.ADBrixRetention.Buy_Revival);

                // Each optional key, when present, overwrites the local value. Keys "2" and "4"
                // both write SaveData.Dia, so when both arrive the value under "4" is the one
                // kept.
                if (sfsObject.ContainsKey("1"))
                {
                    ISFSArray sfsItemArray = sfsObject.GetSFSArray("1");
                    for (int i = 0; i < ((ICollection)sfsItemArray).Count; i++)
                        DCharItemUpdate.UpdateHelper(sfsItemArray.GetSFSObject(i));
                }

                if (sfsObject.ContainsKey("2"))
                {
                    int cashNum = sfsObject.GetInt("2");
                    Constants.DNLog.AddDebug("cashNum", cashNum);
                    SaveDataManager.Instance.SaveData.Dia = cashNum;
                }
                if (sfsObject.ContainsKey("3"))
                {
                    int moneyNum = sfsObject.GetInt("3");
                    Constants.DNLog.AddDebug("moneyNum", moneyNum);
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = moneyNum;
                }
                if (sfsObject.ContainsKey("4"))
                {
                    int diaNum = sfsObject.GetInt("4");
                    Constants.DNLog.AddDebug("diaNum", diaNum);
                    SaveDataManager.Instance.SaveData.Dia = diaNum;
                }

                // Resurrection is skipped when the ally has no PlayerAI component, but the revive
                // button is still hidden.
                if (playerAI != null)
                    playerAI.Resurrection();
                btnRevive.SetActive(false);
            }
            else
            {
                // On failure only a notice with the result code's message is shown; currency and
                // ally state are left untouched.
                NoticeUIManager.ShowNotice(rCode.Message);
            }
        }

        public void CheckState(PlayerHealth health)
        {
            // Hides the slot when it shows the given health or has never been bound; it does not
            // unsubscribe events.
            if (playerHealth == health || playerHealth == null)
            {
                SetActive(false);
            }
        }

        public override void Find()
        {
            // Fills the serialized label, slider and cost-button fields by type through
            // FindComponentUtil.
            FindComponentUtil.FindField<UILabel>(this);
            FindComponentUtil.FindField<UISlider>(this);
            FindComponentUtil.FindField<UICostButtonHelper>(this);
        }
    }
}
