/*
 * Shows a popup card when the player taps a character in town. LateUpdate checks for touches on
 * the Player layer every frame, and onTouched reads the hit object's FriendData into targetFD. It
 * then shows either the player's own panel or the other-player panel, which holds a profile image,
 * a name, a job/level line and buttons to add a friend, whisper or view info. Every action button,
 * every emoticon and any press on the widget end with onPress(true), which clears targetFD and
 * hides the card. The friend list is requested in init so that IsMyFriend can answer later taps.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.UI.Base;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.Town
{
    public class CharacterMenuWindow : WindowObject
    {
        Script.UI.Common.UIButtonHelper btnInfo;
        Script.UI.Common.UIButtonHelper btnAdd;
        Script.UI.Common.UIButtonHelper btnWhisper;

        FriendData targetFD;

        GameObject widgetGO;
        Transform widgetTF;

        Transform emotionTF;
        UITexture profileImage;
        UILabel labelCharName;
        UILabel labelCharInfo;
        UIGrid grid;

        GameObject otherPlayerUIGO;
        GameObject playerUIGO;

        /// <summary>
        /// Filled in init by child order: child i maps to (E_Emoticon)(i + 1), so the first child
        /// gets value 1 and value 0 is never used. Every child of the emoticon transform must carry
        /// a UIButton.
        /// </summary>
        Dictionary<UIButton, MultiTownManager.E_Emoticon> emoticonBtnDic = new Dictionary<UIButton, MultiTownManager.E_Emoticon>();

        protected override void init()
        {
            btnInfo = GetUIContainer.Get<Script.UI.Common.UIButtonHelper>("BtnCharacterInfo");
            btnAdd = GetUIContainer.Get<Script.UI.Common.UIButtonHelper>("BtnFriendAdd");
            btnWhisper = GetUIContainer.Get<Script.UI.Common.UIButtonHelper>("BtnWhisper");

            profileImage = GetUIContainer.Get<UITexture>("UserIcon");
            labelCharName = GetUIContainer.Get<UILabel>("LabelCharName");
            labelCharInfo = GetUIContainer.Get<UILabel>("LabelCharInfo");

            otherPlayerUIGO = GetUIContainer.Get<Transform>("OtherPlayer").gameObject;
            grid = GetUIContainer.Get<UIGrid>("Buttons");

            // Looked up as a direct child of the window rather than through the UI container. A
            // press anywhere on it closes the card through the two-argument onPress.
            widgetTF = myTransform.FindChild("Widget");
            widgetGO = widgetTF.gameObject;
            UIEventListener.Get(widgetGO).onPress += onPress;

            EventDelegate.Add(btnInfo.onClick, onClickedBtnInfo);
            EventDelegate.Add(btnAdd.onClick, onClickedBtnAdd);
            EventDelegate.Add(btnWhisper.onClick, onClickedBtnWhisper);

            playerUIGO = GetUIContainer.Get<Transform>("Player").gameObject;

            emotionTF = GetUIContainer.Get<Transform>("emoticon");
            for (int i = 0; i < emotionTF.childCount; i++)
            {
                UIButton btn = emotionTF.GetChild(i).GetComponent<UIButton>();
                emoticonBtnDic.Add(btn, (MultiTownManager.E_Emoticon)(i + 1));
                EventDelegate.Add(btn.onClick, onClickedEmoticon);
            }

            // Requested once at init so that onTouched can later ask IsMyFriend whether to show
            // the add button.
            NonCreateSingleton<FriendManager>.Instance.SendFriendList(E_FriendListType.MyFriend);

            // The card stays hidden until a character is touched.
            widgetGO.SetActive(false);
        }

        protected override void destroy()
        {

        }

        protected override void overrideShowWindow(bool show)
        {

        }

        protected override void onLocalize()
        {
            btnInfo.LocalKey = E_LocalizeKey.A864;
            btnAdd.LocalKey = E_LocalizeKey.A381;
            btnWhisper.LocalKey = E_LocalizeKey.A379;
        }

        void LateUpdate()
        {
            // 1 << layer index turns the Player layer into a bit mask; for example, layer 8 gives
            // 256. The NonPicking layer index is passed as a separate argument. Hits arrive in
            // onTouched.
            TouchEventManager.TouchObjectEvent("Main Camera", null, onTouched, (1 << LayerMask.NameToLayer("Player")), LayerMask.NameToLayer("NonPicking"));
        }

        void onTouched(Vector3 position, GameObject go)
        {
            // targetFD is only replaced on hits on objects with FriendData.
            // Other hits leave the target and the card state as they were.
            FriendData hitFD = go.GetComponent<FriendData>();
            if (hitFD != null)
            {
                targetFD = hitFD;
                // The local player's own character is recognised by comparing its ID with the
                // saved character data.
                if (targetFD.CharacterID == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
                {
                    //유저 UI
                    SoundManager.Instance.PlayEffect(E_SoundPath.BtnMenu01);
                    // The own-character branch only swaps panels, so the name, info and picture
                    // labels keep whatever the last other player set.
                    otherPlayerUIGO.SetActive(false);
                    playerUIGO.SetActive(true);
                    widgetGO.SetActive(true);
                }
                else
                {
                    otherPlayerUIGO.SetActive(true);
                    playerUIGO.SetActive(false);
                    SoundManager.Instance.PlayEffect(E_SoundPath.PopUpOpen01);

                    // The default texture goes in first so the previous target's picture is
                    // replaced before the image from ProfileURL is requested.
                    UICustomUtils.SetTexture(profileImage, "Public/Texture/Basic/JobIcon/No Image");
                    Singleton<ImageDownloadManager>.Instance.ImageFromURL(targetFD.ProfileURL, profileImage);

                    labelCharName.text = targetFD.CharacterName;
                    // For example, job name X and level 35 give "X / Lv.35".
                    labelCharInfo.text = string.Format("{0} / Lv.{1}", targetFD.CharacterBaseJob.GetJobName(), targetFD.CharacterLevel);

                    widgetGO.SetActive(true);

                    // Reposition runs in both branches so the grid lays out its buttons again
                    // after the add button is shown or hidden.
                    if (NonCreateSingleton<FriendManager>.Instance.IsMyFriend(targetFD.CharacterName))
                    {
                        btnAdd.SetActive(false);
                        grid.Reposition();
                    }
                    else
                    {
                        btnAdd.SetActive(true);
                        grid.Reposition();
                    }
                }
            }
        }

        void onClickedBtnAdd()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            // The request is keyed by character name, not by ID.
            NonCreateSingleton<FriendManager>.Instance.SendFriendRequest(targetFD.CharacterName);
            onPress(true);
        }

        void onClickedBtnWhisper()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            // Opens the chat UI and fills in the target's name so the next message goes to that
            // character.
            UIManagerSingleton<Script.UI.Chat.ChatUIManager>.Instance.SetVisible(true);
            UIManagerSingleton<Script.UI.Chat.ChatUIManager>.Instance.GetWindow<Script.UI.Chat.ChatInputWindow>().SetCharName(targetFD.CharacterName);

            onPress(true);
        }

        void onClickedBtnInfo()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            // Hands the target's UserInfo to a separate character-information UI.
            CharacterInformation.CharacterInformationUIManager.CreateUI(targetFD.UserInfo);

            onPress(true);
        }

        void onPress(bool isPressed)
        {
            // Only the press-down event closes the card; the release (false) does nothing.
            if (isPressed)
            {
                targetFD = null;
                widgetGO.SetActive(false);
            }
        }
        /// <summary>
        /// This overload matches the UIEventListener onPress signature and is the one hooked to the
        /// widget in init.
        /// </summary>
        void onPress(GameObject go, bool isPressed)
        {
            onPress(isPressed);
        }


        void onClickedEmoticon()
        {
            // UIButton.current identifies which emoticon button raised the click. The emotion is
            // sent through MultiTownManager and played at once on the local player's character.
            MultiTownManager.E_Emoticon emoticonType = emoticonBtnDic[UIButton.current];

            NonCreateSingleton<MultiTownManager>.Instance.SendCharacterEmotion(emoticonType);
            CharacterManager.Instance.m_PlayerMulti.PlayerEmoticon(emoticonType);
            onPress(true);
        }
    }
}
