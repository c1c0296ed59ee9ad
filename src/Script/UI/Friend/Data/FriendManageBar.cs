/*
 * One row in the friend list, rebound by a wrap-content list to different DFriendInfo entries.
 * SetData binds a friend: the bar type picks which button group (friend, request or apply) is
 * visible and where the view button sits. The labels and the icon are filled, and the checkTime
 * coroutine counts down until friend points can be sent again. The view, delete, accept, refuse
 * and apply handlers gate on FriendUIManager.IsClickAble and clear it before acting; it is set
 * back on a "no" answer or when FriendManager raises onReceive. Sending friend points bypasses
 * FriendManager, goes to the server through Protocol.FRIEND_POINT_SEND, and restarts the countdown
 * on success.
 */
using Script.Data.Enum;
using Script.Login.Line;
using Script.UI.Common;
using Script.UI.MessageBox;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using UnityEngine;

namespace Script.UI.Friend.Data
{
    public class FriendManageBar : BaseLocalizeLabel, IWrapContent<DFriendInfo>
    {
        /// <summary>
        /// Last applied bar type; the mBarType setter compares against it, and the delete, accept,
        /// refuse and apply handlers refuse to act on a row of the wrong type.
        /// </summary>
        private E_FriendUIBarType barType;
        [SerializeField]
        private UIButtonHelper btnIcon;
        [SerializeField]
        private UIButtonHelper btnView;
        [SerializeField]
        private UIButtonHelper btnDelete;
        [SerializeField]
        private UIButtonHelper btnAccept;
        [SerializeField]
        private UIButtonHelper btnRefuse;
        [SerializeField]
        private UIButtonHelper btnApply;
        [SerializeField]
        private UIButtonHelper btnSend;
        [SerializeField]
        private UIButtonHelper btnSendDisable;

        [SerializeField]
        private UILabel labelLevel;
        [SerializeField]
        private UILabel labelCharName;
        [SerializeField]
        private UILabel labelGuildName;
        [SerializeField]
        private UILabel labelLog;

        [SerializeField]
        private UIGrid grid;
        [SerializeField]
        private UITexture texIconChar;
        [SerializeField]
        private UISprite spriteIconLog;

        [SerializeField]
        private GameObject goFriend;
        [SerializeField]
        private GameObject goRequest;
        [SerializeField]
        private GameObject goApply;
        [SerializeField]
        private GameObject goLabelGuildName;
        [SerializeField]
        private Transform tf_BtnView;

        private GameObject myGameObject;
        /// <summary>
        /// Friend currently shown by this row, or null when the row is empty; the point-send
        /// callback compares against it to detect rebinding.
        /// </summary>
        private DFriendInfo data;

        /// <summary>
        /// Each button group is active only for its own type, and the view button is moved to that
        /// type's x offset from getPosition.
        /// </summary>
        private E_FriendUIBarType mBarType
        {
            set
            {
                if (barType == value)
                    return;

                barType = value;
                goFriend.SetActive(barType == E_FriendUIBarType.Delete);
                goRequest.SetActive(barType == E_FriendUIBarType.Accept_Reject);
                goApply.SetActive(barType == E_FriendUIBarType.Request);

                tf_BtnView.localPosition = getPosition();
            }
        }

        /// <summary>
        /// An empty or null name hides the guild label, and the grid is repositioned so the
        /// remaining items close the gap.
        /// </summary>
        private String guildName
        {
            set
            {
                CustomUtils.SetActive(goLabelGuildName, !String.IsNullOrEmpty(value));

                labelGuildName.text = value;
                grid.Reposition();
            }
        }

        /// <summary>
        /// true selects the connected sprite with text A447, false the disconnected one with A448.
        /// </summary>
        private bool isIconLog
        {
            set
            {
                spriteIconLog.spriteName = !value ? "Icon ConnectOff" : "Icon ConnectOn";
                labelLog.text = !value ? LocalUtil.ToText(E_LocalizeKey.A448) : LocalUtil.ToText(E_LocalizeKey.A447);
            }
        }

        /// <summary>
        /// Does nothing when labelLog is not assigned.
        /// </summary>
        public bool UseConnectCheck { set { if (labelLog == null) return; labelLog.gameObject.SetActive(value); } }

        protected override void Awake()
        {
            base.Awake();

            myGameObject = gameObject;

            EventDelegate.Add(btnIcon.onClick, onClickedBtnInfoView);
            EventDelegate.Add(btnView.onClick, onClickedBtnInfoView);
            EventDelegate.Add(btnDelete.onClick, onClickedBtnDelete);
            EventDelegate.Add(btnSend.onClick, onClckedBtnSend);
            EventDelegate.Add(btnAccept.onClick, onClickedBtnAccept);
            EventDelegate.Add(btnRefuse.onClick, onClickedBtnRefuse);
            EventDelegate.Add(btnApply.onClick, onClickedBtnApply);


            // Subscribes only if FriendManager exists when the row wakes; OnDestroy makes the same
            // check before unsubscribing.
            if (NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.IsInatance)
            {
                NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.Instance.onReceive += onReceive;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.IsInatance)
            {
                NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.Instance.onReceive -= onReceive;
            }
        }

        /// <summary>
        /// Any reply from FriendManager re-enables clicks for every row, not just the one that sent
        /// the request.
        /// </summary>
        private void onReceive()
        {
            FriendUIManager.Instance.IsClickAble = true;
        }

        private void onClickedBtnInfoView()
        {
            if (NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.Instance == null)
                return;

            if (data == null)
                return;

            // Clearing IsClickAble before the request blocks double sends from any row until a
            // reply arrives.
            if (!FriendUIManager.Instance.IsClickAble)
                return;

            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            FriendUIManager.Instance.IsClickAble = false;

            NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.Instance.SendFriendInfo(data.fuid, data.fcid);
        }

        private void onClickedBtnDelete()
        {
            if (barType != E_FriendUIBarType.Delete)
            {
                Constants.LogError("Type Error :", barType);
                return;
            }

            if (NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.Instance == null)
                return;

            if (data == null)
                return;

            if (!FriendUIManager.Instance.IsClickAble)
                return;

            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            FriendUIManager.Instance.IsClickAble = false;

            // On "yes", IsClickAble stays false until onReceive; only "no" restores it here.
            MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A589), () =>
            {
                NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.Instance.SendFriendDelete(data.fuid, data.fcid);
            }, () =>
            {
                FriendUIManager.Instance.IsClickAble = true;
            });
        }

        /// <summary>
        /// Not gated by IsClickAble; it only needs data and a confirmation before sendFriendPoint
        /// runs.
        /// </summary>
        private void onClckedBtnSend()
        {
            if (data == null)
            {
                Constants.LogError("data is Null");
                return;
            }
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            string content = LocalUtil.ToText(E_LocalizeKey.A910, data.name);
            string tts = LocalUtil.ToText(E_LocalizeKey.A869);

            MessageBoxUIManager.ShowYesNo(content, sendFriendPoint, null, tts);
        }

        private void sendFriendPoint()
        {
            if (data == null)
            {
                Constants.LogError("data is Null");
                return;
            }

            // Disabled while the request is in flight; onFriendPointSend re-enables it only if
            // this row still shows the same friend.
            btnSendDisable.isEnabled = false;
            SFSObject obj = SFSObject.NewInstance();
            // Key "1" carries the friend's fuid and key "2" the sender's name, which is empty when
            // no player data is loaded.
            obj.PutInt("1", data.fuid);
            obj.PutUtfString("2", !SaveDataManager.IsPlayerData ? string.Empty : SaveDataManager.Instance.m_PlayerName);

            // Captured now because data may point to another friend by the time the reply arrives.
            DFriendInfo target = data;
            Protocol.FRIEND_POINT_SEND.Send(obj, (isSuccess, sfsObject, rCode) => onFriendPointSend(target, isSuccess, sfsObject, rCode));
        }

        /// <summary>
        /// After success the cooldown coroutine restarts with the new expiry, and the friend's data
        /// and the LINE friend record are updated with it. target is the friend the points went to;
        /// the list reuses rows, so when this row shows another friend by now its button and
        /// countdown are left alone.
        /// </summary>
        private void onFriendPointSend(DFriendInfo target, bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (target == data)
                btnSendDisable.isEnabled = true;
            if (isSuccess)
            {
                // Guards the notice text against a null target.
                string name = target != null ? target.name : string.Empty;
                LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A911, name));

                // The reply's key "1" holds the new unlock time as a long.
                long expiredDT = sfsObject.GetLong("1");

                if (target == data)
                {
                    StopCoroutine("checkTime");
                    StartCoroutine("checkTime", expiredDT);
                }

                updateLineFriendDT(target, expiredDT);
            }
            else
            {
                Script.UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        /// <summary>
        /// Same gating as delete; accept and refuse both call SendFriendRequestProc with the
        /// request's seq, differing only in the true or false flag.
        /// </summary>
        private void onClickedBtnAccept()
        {
            if (barType != E_FriendUIBarType.Accept_Reject)
            {
                Constants.LogError("Type Error :", barType);
                return;
            }

            if (NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.Instance == null)
                return;

            if (data == null)
                return;

            if (!FriendUIManager.Instance.IsClickAble)
                return;

            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            FriendUIManager.Instance.IsClickAble = false;

            MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A590), () =>
            {
                NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.Instance.SendFriendRequestProc(data.seq, true);
            }, () =>
            {
                FriendUIManager.Instance.IsClickAble = true;
            });
        }

        private void onClickedBtnRefuse()
        {
            if (barType != E_FriendUIBarType.Accept_Reject)
            {
                Constants.LogError("Type Error :", barType);
                return;
            }

            if (NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.Instance == null)
                return;

            if (data == null)
                return;

            if (!FriendUIManager.Instance.IsClickAble)
                return;

            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            FriendUIManager.Instance.IsClickAble = false;

            MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A591), () =>
            {
                NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.Instance.SendFriendRequestProc(data.seq, false);
            }, () =>
            {
                FriendUIManager.Instance.IsClickAble = true;
            });
        }

        /// <summary>
        /// Sends a new friend request for this row's fuid and fcid after confirmation.
        /// </summary>
        private void onClickedBtnApply()
        {
            if (barType != E_FriendUIBarType.Request)
            {
                Constants.LogError("Type Error :", barType);
                return;
            }

            if (NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.Instance == null)
                return;

            if (data == null)
                return;

            if (!FriendUIManager.Instance.IsClickAble)
                return;

            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            FriendUIManager.Instance.IsClickAble = false;

            MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A592), () =>
            {
                NonCreateSingleton<Script.GameSystem.Manager.FriendManager>.Instance.SendFriendRequest(data.fuid, data.fcid);
            }, () =>
            {
                FriendUIManager.Instance.IsClickAble = true;
            });
        }


        public void SetActive(bool isActive)
        {
            CustomUtils.SetActive(myGameObject, isActive);
        }

        /// <summary>
        /// The countdown is stopped before anything else so a previous friend's timer cannot keep
        /// writing to the send button; a null friend stops it and leaves the old labels in place.
        /// </summary>
        public void SetData(DFriendInfo data)
        {
            this.data = data;

            StopCoroutine("checkTime");

            if (data == null)
                return;

            mBarType = data.mBarType;
            labelLevel.text = "Lv." + data.level;
            labelCharName.text = data.name;
            guildName = data.guild_name;
            // connect equal to 1 counts as online; any other value shows offline.
            isIconLog = data.connect == 1;

            Singleton<ImageDownloadManager>.Instance.ImageFromURL(data.img_url, texIconChar, false, false);

            // Always started with the friend's stored unlock time; an already-passed time ends the
            // loop at once and hides the disabled button.
            StartCoroutine("checkTime", data.fp_unlock_datetime);
        }

        /// <summary>
        /// Returns the view button's local x per bar type; an unknown type puts it at the origin.
        /// </summary>
        private Vector3 getPosition()
        {
            switch (barType)
            {
                case E_FriendUIBarType.Delete:
                    return new Vector3(111, 0, 0);
                case E_FriendUIBarType.Accept_Reject:
                    return new Vector3(75, 0, 0);
                case E_FriendUIBarType.Request:
                    return new Vector3(236, 0, 0);
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Writes the new unlock time into the friend object too, so a later SetData for that
        /// friend starts the correct countdown; does nothing without a LineGameManager or a friend.
        /// </summary>
        private void updateLineFriendDT(DFriendInfo friend, long unlockDateTime)
        {
            if (LineGameManager.Instance == null)
                return;

            if (friend == null)
                return;

            friend.fp_unlock_datetime = unlockDateTime;

            LineGameManager.Instance.UpdateFriendDT(friend.fuid, unlockDateTime);
        }

        /// <summary>
        /// Shows the disabled send button and writes the remaining-time text once a second while
        /// Constants.TimeStampLeftUtcToString returns true, using the network DelayTime (0 without
        /// a NetworkManager), then hides it. Because it is started by name, only
        /// StopCoroutine("checkTime") can stop it.
        /// </summary>
        private IEnumerator checkTime(long dt)
        {
            long expiredDT = dt;
            long delayTime = NonCreateSingleton<NetworkManager>.Instance != null ? NonCreateSingleton<NetworkManager>.Instance.DelayTime : 0;
            // One WaitForSeconds instance is reused for every tick.
            WaitForSeconds ws = new WaitForSeconds(1);

            btnSendDisable.SetActive(true);

            string outText;
            while (Constants.TimeStampLeftUtcToString(expiredDT, delayTime, out outText, false))
            {
                btnSendDisable.ButtonText = outText;
                yield return ws;
            }

            btnSendDisable.SetActive(false);
        }

        protected override void onLocalize()
        {
            btnApply.ButtonText = LocalUtil.ToText(E_LocalizeKey.A1097);
            btnAccept.ButtonText = LocalUtil.ToText(E_LocalizeKey.A1098);
            btnRefuse.ButtonText = LocalUtil.ToText(E_LocalizeKey.A1099);
            btnSend.ButtonText = LocalUtil.ToText(E_LocalizeKey.A869);
        }

        /// <summary>
        /// The named paths are relative to this row, so renaming children in the prefab breaks the
        /// lookup; the guild-name object and view transform are derived from already-found
        /// components.
        /// </summary>
        public override void Find()
        {
            FindComponentUtil.FindField<UIButtonAdvanced>(this);
            FindComponentUtil.FindField<UILabel>(this);
            FindComponentUtil.FindField<UIGrid>(this);

            btnIcon = this.FindByName<UIButtonHelper>("Icon");
            btnView = this.FindByName<UIButtonHelper>("BtnView");
            btnDelete = this.FindByName<UIButtonHelper>("Friend/BtnDelete");
            btnSend = this.FindByName<UIButtonHelper>("Friend/BtnSend");
            btnSendDisable = this.FindByName<UIButtonHelper>("Friend/BtnSendDisable");
            btnAccept = this.FindByName<UIButtonHelper>("Request/BtnAccept");
            btnRefuse = this.FindByName<UIButtonHelper>("Request/BtnRefuse");
            btnApply = this.FindByName<UIButtonHelper>("Apply/BtnApply");

            texIconChar = this.FindByName<UITexture>("Icon");
            spriteIconLog = this.FindByName<UISprite>("Grid/LabelLog/IconLog");

            goFriend = FindByName("Friend");
            goRequest = FindByName("Request");
            goApply = FindByName("Apply");
            goLabelGuildName = labelGuildName.gameObject;

            tf_BtnView = btnView.transform;
        }
    }
}
