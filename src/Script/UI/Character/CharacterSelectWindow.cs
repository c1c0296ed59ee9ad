/*
 * Runs the character select screen. It asks the server for the account's character list and shows
 * each character as a model in a slot, with the last played one in slot 0, the featured slot. From
 * here the player can swap the featured character, create one, buy a slot with Dia, delete one or
 * enter the game. Server replies arrive in the onResponse callbacks, which rebuild
 * charSimpleInfoList and call SettingCharacter to redraw the slots. A slot click runs the
 * ChangeCharacter coroutine, which swaps the models of slot 0 and the clicked slot. Start and
 * delete act on whatever model sits in slot 0, not on a list index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Script.UI.Common;
using Script.GameSystem.Manager;
using Script.Data.Enum;
using Script.UI.Control;
using Script.UI.Inventory;
using System;
using Script.Data.Item;
using Script.GameSystem;
using Script.Data.Manager;
using Script.UI.Character.Data;
using Script.UI.Base;
using Script.UI.MessageBox;
using Script.UI.Notice;
using UniRx;

namespace Script.UI.Character
{
    /// <summary>
    /// init must run before any other member, because it fills charData and the three button
    /// helpers that every other method dereferences.
    /// </summary>
    public class CharacterSelectWindow : WindowObject
    {
        public enum E_DeleteType
        {
            None,
            /// <summary>
            /// 삭제 대기 중인 캐릭터
            /// </summary>
            DeleteWaiting,
            /// <summary>
            /// 삭제가 완료된 상태
            /// 캐릭터 추가 생성이 가능함.
            /// </summary>
            DeleteComplete
        }

        /// <summary>
        /// Slot layout from the UI container. slotDataList[0] is the featured slot, and start,
        /// delete and ChangeCharacter all read its model.
        /// </summary>
        private CharacterData charData;
        /// <summary>
        /// Set by a slot's click handler just before ChangeCharacter starts, and read there to know
        /// which slot to swap with slot 0.
        /// </summary>
        private SlotData clickedSlot;

        private ButtonAdvancedHelper btnCreate;
        private ButtonAdvancedHelper btnStart;
        private ButtonAdvancedHelper btnDelete;
        
        /// <summary>
        /// Characters from the last list or delete reply. SettingCharacter moves the LatelyCID
        /// entry to index 0 so that index i fills slot i. ChangeCharacter later swaps models
        /// without reordering this list, so start and delete find entries by the name shown in slot
        /// 0.
        /// </summary>
        private List<DCharSimpleInfo> charSimpleInfoList = new List<DCharSimpleInfo>();

        protected override void init()
        {
            // Every later lookup of slot transforms, effects and tweens goes through this object.
            charData = GetUIContainer.Get<CharacterData>("CharData");

            btnCreate = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("BtnCreate"));
            btnStart = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("BtnStart"));
            btnDelete = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("BtnDelete"));

            EventDelegate.Add(btnCreate.GetUIButton.onClick, onClickCreate);
            EventDelegate.Add(btnStart.GetUIButton.onClick, onClickStart);
            EventDelegate.Add(btnDelete.GetUIButton.onClick, onClickDelete);
            
            for (int i = 0; i < charData.slotDataList.Count; i++)
            {
                // Copied into a local declared inside the loop, so each lambda captures its own
                // slot instead of the shared loop index.
                SlotData tempSlot = charData.slotDataList[i];
                if (tempSlot.button != null)
                {
                    EventDelegate.Add(tempSlot.button.onClick, () =>
                        {
                            clickedSlot = tempSlot;

                            // A locked or blank slot goes to the create or buy flow instead of
                            // swapping. A filled slot shows the loading overlay and starts the
                            // swap by name, so the coroutine method must stay named
                            // ChangeCharacter.
                            if (tempSlot.IsLock || tempSlot.IsBlank)
                            {
                                onClickCreate();
                            }
                            else
                            {
                                GlobalLoadingPig.Show(true);
                                StartCoroutine("ChangeCharacter");
                            }
                        });
                }
            }

            // Puts a view model under each slot's CharTF. SettingCharacter later activates it and
            // fills it as child 0.
            for (int i = 0; i < charData.slotDataList.Count; i++)
            {
                createPlayerPrefab(charData.slotDataList[i]);
            }

            // 펫
            NonCreateSingleton<PetManager>.Instance.CreatePetUI("P_Eagle_Lv3_01", GetUIContainer.Get<Transform>("TF_Eagle3"), true, true, false);

            // 내비
            NonCreateSingleton<PetManager>.Instance.CreatePetUI("P_Woody_Lv3_01", GetUIContainer.Get<Transform>("TF_Woody3"), true, true, false);
            NonCreateSingleton<PetManager>.Instance.CreatePetUI("P_Woody_Lv1_01", GetUIContainer.Get<Transform>("TF_Woody1"), true, false, true);

            // Slot 0 is unlocked before the list request goes out. For other empty slots,
            // SettingCharacter sets the lock from CharacterSlot.
            charData.slotDataList[0].IsLock = false;
            // The reply is handled in onResponseCharacterList, which creates the character models.
            sendProtocol_CharacterList();
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                // Each time the window is shown, slot 0's model is turned back to a Y angle of 180
                // degrees, keeping its X and Z angles.
                charData.slotDataList[0].CharTF.eulerAngles = new Vector3(charData.slotDataList[0].CharTF.eulerAngles.x, 180f, charData.slotDataList[0].CharTF.eulerAngles.z);
            }
        }

        protected override void onLocalize()
        {
            GetUIContainer.Get<UILabel>("UIName").text = LocalUtil.ToText(E_LocalizeKey.A93);
            btnCreate.ButtonText = LocalUtil.ToText(E_LocalizeKey.A87);
        }

        #region 네트워크 통신
        public void sendProtocol_CharacterList()
        {
            // Each reply replaces charSimpleInfoList as a whole, so calling this again refreshes
            // rather than appends.
            Protocol.CHARACTER_LIST.Send(onResponseCharacterList);
        }
        #endregion

        #region 버튼 해더 등록
        /// <summary>
        /// Has three outcomes. If more slots are open than characters exist, the create UI opens
        /// and hides this window once built. If every open slot is used and CharacterSlot is 4, a
        /// notice is shown. Otherwise a Yes/No box offers a slot for CHAR_SLOT_BUY_DIA Dia.
        /// Example: CharacterSlot 3 with 3 characters fails the first test and, not being 4, leads
        /// to the purchase offer.
        /// </summary>
        private void onClickCreate()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            if (SaveDataManager.Instance.SaveData.CharacterSlot > charSimpleInfoList.Count)
            {
                UIManagerBase<CharacterCreateUIManager>.CreateUI((instance) =>
                {
                    CharacterSelectUIManager.Instance.SetVisible(false);
                    CharacterSelectUIManager.Instance.GetWindow<CharacterSelectWindow>().ShowWindow(false);
                });
            }
            else
            {
                if (SaveDataManager.Instance.SaveData.CharacterSlot == 4)
                {
                    LocalUtil.ShowNotice(E_LocalizeKey.A133);
                }
                else
                {
                    int useCoin = BasisType.CHAR_SLOT_BUY_DIA.GetInt();

                    MessageBoxUIManager.MessageBoxInitDelegate initDelegate = (instance) =>
                        {
                            string title = LocalUtil.ToText(E_LocalizeKey.A657);
                            instance.InitTitle(title);
                            string coinIconStr = LocalUtil.ToText(E_LocalizeKey.A518);
                            instance.InitCost(coinIconStr, useCoin, E_CoinType.Dia);
                        };

                    MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A85),
                        () =>
                        {
                            // The Dia balance is checked here before any request is sent. A short
                            // balance only shows a notice, and a successful purchase reply sets
                            // the new Dia and slot count.
                            if (SaveDataManager.Instance.SaveData.Dia < useCoin)
                            {
                                LocalUtil.ShowNotice(E_LocalizeKey.A17);
                            }
                            else
                            {
                                Protocol.BUY_CHARACTER_SLOT.Send(onResponseBuyCharacterSlot);
                            }
                        },
                        initMessageBox: initDelegate);
                }
            }
        }

        private void onClickStart()
        {
            NonCreateSingleton<ADBrixManager>.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.EnterFirstCharacter);

            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            // With no characters there is no model in slot 0 to start from, so the click only logs
            // the first-time event and plays the sound.
            if (charSimpleInfoList.Count == 0)
            {
                return;
            }

            // Disabled so it can't be pressed again while the join request is pending.
            // onResponseJoinGameMap enables it again only on failure.
            btnStart.SetButtonEnable(false);

            // The character ID comes from the FriendData on slot 0's model. After a swap this may
            // not be charSimpleInfoList[0].
            Transform charTF = charData.slotDataList[0].CharTF.GetChild(0);
            FriendData fd = charTF.GetComponent<FriendData>();

            var obj = SFSObject.NewInstance();
            obj.PutInt("1", fd.CharacterID);
            
            GameObject posGO = new GameObject("PlayerPosition");
            posGO.tag = "PlayerPosition";
            Protocol.JOIN_GAME_MAP.Send(obj, onResponseJoinGameMap);

            // LatelyCID is matched by the name shown in slot 0, so the next SettingCharacter call
            // puts this character first.
            SaveDataManager.Instance.SaveData.LatelyCID = charSimpleInfoList.Find((info) =>
            {
                return (info.name == charData.slotDataList[0].CharName);

            }).CharacterID;
        }

        private void onClickDelete()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            // With no characters there is nothing to delete, so the click only plays the sound.
            if (charSimpleInfoList.Count == 0)
            {
                return;
            }

            Transform charTF = charData.slotDataList[0].CharTF.GetChild(0);
            FriendData fd = charTF.GetComponent<FriendData>();
            string deleteCharName = fd.CharacterName;
            int deleteCID = fd.CharacterID;

            // The insert_dt of the slot 0 character, found by its displayed name, decides when
            // deletion becomes allowed.
            var insert_dt = Constants.TimeStampToDateTimeUtc( charSimpleInfoList.Find((info) =>
            {
                return (info.name == charData.slotDataList[0].CharName);
            }).insert_dt );

            // Deletion opens one day after insert_dt. That timestamp plus DelayTime ticks is
            // converted to local time and one day is added, then compared with now plus the same
            // DelayTime. Example: if this gives 09:00, a press before 09:00 the next day only
            // shows a notice with that time, formatted through the A135 text.
            DateTime deletedDT = new DateTime(insert_dt.Ticks + NonCreateSingleton<NetworkManager>.Instance.DelayTime, DateTimeKind.Utc).ToLocalTime().AddDays(1);
            DateTime currentDT = new DateTime(DateTime.Now.Ticks + NonCreateSingleton<NetworkManager>.Instance.DelayTime);
            if (currentDT < deletedDT)
            {
                NoticeUIManager.ShowNotice(Constants.DateTimeToString(deletedDT, LocalUtil.ToText(E_LocalizeKey.A135)), true);
                return;
            }

            // The confirm box's OK button is enabled only while the typed text exactly equals the
            // character's name. The request sends both the ID and the name.
            MessageBoxUIManager.ShowInput(LocalUtil.ToText(E_LocalizeKey.A89),
                () =>
                {
                    var obj = SFSObject.NewInstance();
                    obj.PutInt("1", deleteCID);
                    obj.PutUtfString("2", deleteCharName);

                    Protocol.DELETE_CHARACTER.Send(obj, onResponseDeleteCharacter);
                }, initInput: (input, btnOK) =>
                {
                    input.defaultText = LocalUtil.ToText(E_LocalizeKey.A134);
                    EventDelegate.Add(input.onChange, () =>
                    {
                        btnOK.isEnabled = (UIInput.current.value == deleteCharName);
                    });
                });
        }
        #endregion

        public void AddCharSimpleInfo(DCharSimpleInfo info)
        {
            // Null entries are dropped, so the list holds only parsed characters.
            if (info == null)
            {
                return;
            }

            charSimpleInfoList.Add(info);
        }

        /// <summary>
        /// Redraws the slots from charSimpleInfoList and CharacterSlot. Start, delete and the main
        /// slot effect are on only when at least one character exists. With buySlot true, filled
        /// slots are only unlocked and their models left alone, and the last slot's open effect is
        /// lit if that slot holds a character.
        /// </summary>
        public void SettingCharacter(bool buySlot = false, bool isAppear = true)
        {
            int charCount = charSimpleInfoList.Count;
            int openedSlotCount = SaveDataManager.Instance.SaveData.CharacterSlot;

            btnStart.SetButtonEnable(charCount > 0);
            btnDelete.SetButtonEnable(charCount > 0);
            charData.MainSlotEffect.SetActive(charCount > 0);

            DCharSimpleInfo latelyCharInfo;
            latelyCharInfo = charSimpleInfoList.Find((info) =>
            {
                return (info.CharacterID == SaveDataManager.Instance.SaveData.LatelyCID);
            });

            // Moving the last played character to the front makes it the model in featured slot 0.
            if (latelyCharInfo != null)
            {
                charSimpleInfoList.Remove(latelyCharInfo);
                charSimpleInfoList.Insert(0, latelyCharInfo);
            }

            for (int i = 0; i < charData.slotDataList.Count; i++)
            {
                if (i < charCount)
                {
                    charData.slotDataList[i].IsLock = false;
                    if (!buySlot)
                    {
                        GameObject charGO = charData.slotDataList[i].CharTF.GetChild(0).gameObject;
                        charGO.SetActive(true);

                        DCharSimpleInfo data = charSimpleInfoList[i];

                        CharacterManager.Instance.CreatePlayer(PlayerType.PlayerView, data, charGO);

                        charData.slotDataList[i].SetData(data.name, data.level);

                        // Slot 0 gets the battle idle with the combo loop, and the other slots get
                        // the weapon idle.
                        StartCoroutine("playIdleAni", UniRx.Tuple.Create(charData.slotDataList[i].CharTF, i == 0));
                    }
                    else
                    {
                        if (i == charData.slotDataList.Count - 1)
                        { // 캐릭터 슬롯 마지막 이펙트 . (캐릭터 슬롯 구매 시 안쪽 파이프 이펙트)
                            charData.slotDataList[i].goSlotOpenEffect.SetActive(true);
                        }
                    }
                }
                else
                {
                    // Empty slots are marked blank, and locked when their index is at or past the
                    // opened slot count. Example: 5 slots, 2 characters and CharacterSlot 3 give
                    // slots 0 and 1 filled, slot 2 blank and open, and slots 3 and 4 blank and
                    // locked.
                    charData.slotDataList[i].IsLock = (i >= openedSlotCount);
                    charData.slotDataList[i].IsBlank = true;
                }
            }
        }

        void createPlayerPrefab(SlotData data)
        {
            // Places a new view model under the slot's CharTF. SettingCharacter and
            // ChangeCharacter reach it later as child 0.
            GameObject prefabGO = PlayerType.PlayerView.GetNewPlayer(data.CharTF);
        }

        /// <summary>
        /// Started by name through StartCoroutine, which passes a single argument, so both values
        /// travel in one tuple: Item1 is the slot transform and Item2 chooses the battle idle.
        /// </summary>
        IEnumerator playIdleAni(UniRx.Tuple<Transform, bool> tuple)
        {
            Transform CharTF = tuple.Item1;
            bool isBtl = tuple.Item2;

            if (CharTF.GetChild(0) == null)
            {
                yield break;
            }

            // Waits until the end of the frame before looking up the Animation on the model's
            // armor child.
            yield return new WaitForEndOfFrame();

            GameObject charGO = CharTF.GetChild(0).gameObject;
            Animation ani = charGO.transform.FindChild("armor").GetComponent<Animation>();

            // The battle branch also restarts the model's AI combo chain from the index pair its
            // job provides, after setting IsSupport on its FriendData.
            if (isBtl)
            {
                ani.clip = ani.GetClip("Idle_btl");
                ani.CrossFade("Idle_btl");

                ChainComboAnimation comboAni = charGO.GetComponent<ChainComboAnimation>();
                FriendData fd = charGO.GetComponent<FriendData>();

                comboAni.SetComboAnim(true);
                comboAni.StopAIAttack();
                fd.IsSupport = true;
                UniRx.Tuple<int, int> combo = fd.CharacterBaseJob.GetCreateComboIndex;
                comboAni.AIAttackCombo(combo.Item1, combo.Item2, true);
            }
            else
            {
                ani.clip = ani.GetClip("Idle_Weapon");
                ani.CrossFade("Idle_Weapon");
            }
        }

        /// <summary>
        /// Swaps the clicked slot's model and labels with slot 0's while every slot is faded out,
        /// then fades them back in.
        /// </summary>
        IEnumerator ChangeCharacter()
        {
            // Clicking the featured slot does nothing beyond hiding the loading overlay shown by
            // the click handler.
            if (charData.slotDataList[0] == clickedSlot)
            {
                GlobalLoadingPig.Show(false);
                yield break;
            }

            Transform main = charData.slotDataList[0].CharTF.GetChild(0);
            Transform clicked = clickedSlot.CharTF.GetChild(0);

            // This Collider stays enabled from the start of the fade-out until the fade-in
            // finishes.
            GetUIContainer.Get<BoxCollider2D>("Collider").enabled = true;

            charData.ChangeEffect.SetActive(false);

            foreach (SlotData slot in charData.slotDataList)
            {
                slot.tweenAlpha.PlayForward();
            }

            charData.Forground.PlayForward();

            SoundManager.Instance.PlayEffect(E_SoundPath.S18);

            // NGUI tweeners disable themselves when they finish, so this loop waits for slot 0's
            // fade-out to complete before any model moves.
            while (charData.slotDataList[0].tweenAlpha.enabled)
            {
                yield return null;
            }

            // Reparenting swaps the two models. Their local transforms are then reset so each sits
            // at its new slot's origin.
            main.parent = clickedSlot.CharTF;
            clicked.parent = charData.slotDataList[0].CharTF;

            main.transform.localPosition = Vector3.zero;
            main.transform.localRotation = Quaternion.identity;
            main.transform.localScale = Vector3.one;

            charData.MainSlotRatatInit();

            clicked.transform.localPosition = Vector3.zero;
            clicked.transform.localRotation = Quaternion.identity;
            clicked.transform.localScale = Vector3.one;

            SlotData mainSlotData = charData.slotDataList[0];

            // Slot 0's name and level are saved before it is overwritten, so they can be written
            // into the clicked slot.
            string mainCharName = mainSlotData.CharName;
            int mainCharLevel = mainSlotData.Level;

            mainSlotData.SetData(clickedSlot.CharName, clickedSlot.Level);
            clickedSlot.SetData(mainCharName, mainCharLevel);

            // The new featured model gets the battle idle, and the model moved out gets the weapon
            // idle.
            StartCoroutine("playIdleAni", UniRx.Tuple.Create(charData.slotDataList[0].CharTF, true));
            StartCoroutine("playIdleAni", UniRx.Tuple.Create(clickedSlot.CharTF, false));

            charData.Forground.PlayReverse();

            foreach (SlotData slot in charData.slotDataList)
            {
                slot.tweenAlpha.PlayReverse();
            }

            charData.ChangeEffect.SetActive(true);


            // The second wait covers the fade-in. Only after it are the Collider and the loading
            // overlay turned off.
            while (charData.slotDataList[0].tweenAlpha.enabled)
            {
                yield return null;
            }

            GetUIContainer.Get<BoxCollider2D>("Collider").enabled = false;

            GlobalLoadingPig.Show(false);
        }
        #region 네트워크 통신 콜백
        /// <summary>
        /// Rebuilds the list from key "1". The item codes of all characters are read in one
        /// ReadItemList call, and only then does each character build its equip dictionary. If "1"
        /// is missing, the list stays empty.
        /// </summary>
        private void onResponseCharacterList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                charSimpleInfoList.Clear();

                if (sfsObject.ContainsKey("1"))
                {
                    ISFSArray sfsArray = sfsObject.GetSFSArray("1");
                    List<int> itemCodeList = new List<int>();
                    
                    DCharSimpleInfo data;
                    for (int i = 0; i < sfsArray.Count; i++)
                    {
                        data = new DCharSimpleInfo(sfsArray.GetSFSObject(i));

                        if (data != null)
                        {
                            // 캐릭터 아이템 코드(데이터)
                            itemCodeList.AddRange(data.GetItemCodeList());

                            AddCharSimpleInfo(data);
                        }

                    }
                    
                    // 캐릭터 아이템 코드(데이터)
                    NonCreateSingleton<ItemDataManager>.Instance.ReadItemList(itemCodeList);

                    for (int i = 0; i < charSimpleInfoList.Count; i++)
                    {
                        charSimpleInfoList[i].SetEquipItemDic();
                    }
                }

                // Models are created here. With no characters, the player goes straight into the
                // create or buy flow.
                SettingCharacter(false, false);

                if (charSimpleInfoList.Count == 0)
                {
                    onClickCreate();
                }
                else
                {
                    // If the loading screen is still up, slot 0's idle is replayed once its
                    // fade-out ends, provided slot 0 holds a model.
                    if (LoadingManager.IsVisible)
                    {
                        LoadingManager.OnFadeOutEnd += () =>
                        {
                            if (charData.slotDataList[0].CharTF.childCount > 0)
                            {
                                StartCoroutine("playIdleAni", UniRx.Tuple.Create(charData.slotDataList[0].CharTF, true));
                            }
                        };
                    }
                }
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        /// <summary>
        /// Applies the entering character's data from the reply keys: "1" character info, "2" items
        /// (added to the inventory after their codes are read), "3" skill levels, "4" a
        /// new-achievement byte, "5" extra info, "7" an event buff (stopped when absent), and "9"
        /// and "10" sale flags where byte 1 means true. Then the player is created and the next
        /// level is loaded.
        /// </summary>
        private void onResponseJoinGameMap(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                NonCreateSingleton<NetworkManager>.Instance.mLoginState = NetworkManager.E_ServerState.TownEnter;
                SaveDataManager.Instance.SaveData.SaveDataList.Add(new SaveDataNamespace.PlayerData());

                DCharInfo playerData = new DCharInfo(sfsObject.GetSFSObject("1"));
                playerData.UpdateHelper();

                // 캐릭터 아이템
                ISFSArray sfsArray2 = sfsObject.GetSFSArray("2");
                List<int> itemCodeList = new List<int>(sfsArray2.Count);
                List<DCharItem> itemDataList = new List<DCharItem>(sfsArray2.Count);
                for (int i = 0; i < sfsArray2.Count; i++)
                {
                    // Each item is built with the gender stored in SaveDataManager's player data.
                    DCharItem item = new DCharItem(sfsArray2.GetSFSObject(i), SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender);
                    itemDataList.Add(item);
                    itemCodeList.Add(item.item_id);
                }
                // 캐릭터 아이템 코드(데이터)
                NonCreateSingleton<ItemDataManager>.Instance.ReadItemList(itemCodeList);

                // 인벤토리 갱신 
                for (int i = 0; i < itemDataList.Count; i++)
                {
                    NonCreateSingleton<InventoryManager>.Instance.AddItemInfo(itemDataList[i]);
                }
                NonCreateSingleton<InventoryManager>.Instance.UpdateItem();


                // 캐릭터 스킬레벨 정보
                if (sfsObject.ContainsKey("3"))
                {
                    ISFSArray sfsArray3 = sfsObject.GetSFSArray("3");
                    for (int i = 0; i < sfsArray3.Count; i++)
                    {
                        DCharSkillLevel skill = new DCharSkillLevel(sfsArray3.GetSFSObject(i));
                        NonCreateSingleton<SkillManager>.Instance.AddSkillInfoData(skill.ToSkillInfoData());
                    }
                }

                // 새로운 업적이 있는지 체크
                if (sfsObject.ContainsKey("4"))
                {
                    bool isNewAchieve = sfsObject.GetByte("4") == 1;
                    if (NonCreateSingleton<AchievementManager>.Instance != null)
                    {
                        NonCreateSingleton<AchievementManager>.Instance.IsNewAchieve = isNewAchieve;
                    }
                }

                // The character's extra info (tutorials finished, league and friend point counts).
                if (sfsObject.ContainsKey("5"))
                    DCharExtInfo.Update(sfsObject.GetSFSObject("5"));

                // 이벤트 버프가 있는지?
                if (BuffManager.Instance != null)
                {
                    if (sfsObject.ContainsKey("7"))
                    {
                        DEventBuff info = new DEventBuff(sfsObject.GetSFSObject("7"));
                        BuffManager.Instance.StartEventBuff(info);
                    }
                    else
                    {
                        BuffManager.Instance.StopEventBuff();
                    }
                }

                // 듀얼 이벤트 던전이 가능한지?
                if (sfsObject.ContainsKey("8"))
                {
                    bool isDualMultiEventDungeonActive = sfsObject.ContainsKey("8");
                    Constants.Log("Multi Event Dungeon Active : ", isDualMultiEventDungeonActive);
                }
                
                if (sfsObject.ContainsKey("9"))
                {
                    NonCreateSingleton<DailyCheckManager>.Instance.OpenSaleBooth = sfsObject.GetByte("9") == 1 ? true : false;
                }

                if (sfsObject.ContainsKey("10"))
                {
                    NonCreateSingleton<DailyCheckManager>.Instance.OpenSaleEvent = sfsObject.GetByte("10") == 1 ? true : false;
                }

                // The main camera's AudioListener is destroyed before the player is created.
                UnityEngine.Object.Destroy(Camera.main.GetComponent<AudioListener>());

                CharacterManager.Instance.CreatePlayer(PlayerType.Player, playerData);

                // If the intro tutorial starts, level Ch01_S00 loads; otherwise the town loads.
                if (NonCreateSingleton<TutorialManager>.Instance != null && NonCreateSingleton<TutorialManager>.Instance.StartFirstTutorial(E_TutorialType.Intro) == true)
                {
                    // 첫 튜토리얼 진행중
                    LoadingManager.Instance.LoadLevel("Ch01_S00", E_FADE_EFFECT.FadeInOut, false, false);
                }
                else
                {
                    // 기존 유저
                    LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, true);
                }

                ControlUIManager.Instance.UpdateWindow(playerData.CharacterLevel, playerData.CharacterJob);
            }
            else
            {
                // On failure the start button, disabled by onClickStart, is enabled again.
                btnStart.SetButtonEnable(true);
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        /// <summary>
        /// Rebuilds the list the same way as the list reply, then shows a notice and redraws the
        /// slots with buySlot false.
        /// </summary>
        private void onResponseDeleteCharacter(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                charSimpleInfoList.Clear();

                if (sfsObject.ContainsKey("1"))
                {
                    ISFSArray sfsArray = sfsObject.GetSFSArray("1");
                    List<int> itemCodeList = new List<int>();

                    DCharSimpleInfo data;
                    for (int i = 0; i < sfsArray.Count; i++)
                    {
                        data = new DCharSimpleInfo(sfsArray.GetSFSObject(i));
                        if (data != null)
                        {
                            // 캐릭터 아이템 코드(데이터)
                            itemCodeList.AddRange(data.GetItemCodeList());
                            
                            AddCharSimpleInfo(data);
                        }
                    }

                    // 캐릭터 아이템 코드(데이터)
                    NonCreateSingleton<ItemDataManager>.Instance.ReadItemList(itemCodeList);

                    for (int i = 0; i < charSimpleInfoList.Count; i++)
                    {
                        charSimpleInfoList[i].SetEquipItemDic();
                    }
                }

                NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A136), true);
                SettingCharacter(false, true);
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        /// <summary>
        /// The server sends the new Dia balance as an int and the new slot count as a byte. Both
        /// replace the saved values before SettingCharacter(true) unlocks the slots, and the create
        /// UI then opens over this window.
        /// </summary>
        private void onResponseBuyCharacterSlot(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                int dia = sfsObject.GetInt("1");
                SaveDataManager.Instance.SaveData.Dia = dia;

                byte CharSlot = sfsObject.GetByte("2");
                SaveDataManager.Instance.SaveData.CharacterSlot = CharSlot;

                NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A86), true);
                SettingCharacter(true, true);

                UIManagerBase<CharacterCreateUIManager>.CreateUI((instance) =>
                {
                    CharacterSelectUIManager.Instance.SetVisible(false);
                    CharacterSelectUIManager.Instance.GetWindow<CharacterSelectWindow>().ShowWindow(false);
                });
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }
        #endregion
    }
}
