/*
 * Runs a character-creation screen. Class and gender toggles update a preview character, and the
 * create button checks the name and asks the server to create the character. init wires every
 * toggle and button and instantiates one preview prefab under CharTF. Each later selection passes
 * that same object back to CharacterManager.CreatePlayer through CreateCharacter. The chosen class
 * and gender live in two fields that the toggles, the preview and the request all share. On
 * success the window returns to the select screen, and if that screen still exists it receives the
 * character info the server sent back.
 */
using Script.Data.Enum;
using Script.GameSystem.Job;
using Script.UI.Base;
using Script.UI.Character.Data;
using Script.UI.MessageBox;
using System;
using UnityEngine;

namespace Script.UI.Character
{
    public class CharacterCreateWindow : WindowObject
    {
        ButtonAdvancedHelper btnBack;
        ButtonAdvancedHelper btnCreate;
        UIInput inputName;
        ClassInfo classInfo;
        ClassList classList;
        Transform charTF;

        GameObject charGO;
        /// <summary>
        /// Starts as NONE. While it stays NONE, CreateCharacter builds no preview and onClickCreate
        /// returns before any check or request.
        /// </summary>
        BaseJob.E_Job charClass;
        BaseJob.E_Gender charGender;

        protected override void init()
        {
            charClass = BaseJob.E_Job.NONE;
            charGender = BaseJob.E_Gender.Man;

            btnBack = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("BtnBack"));
            btnCreate = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("BtnCreate"));
            classInfo = GetUIContainer.Get<ClassInfo>("ClassInfo");
            inputName = GetUIContainer.Get<UIInput>("InputName");
            classList = GetUIContainer.Get<ClassList>("ClassList");
            charTF = GetUIContainer.Get<Transform>("CharTF");
            inputName.characterLimit = 10; // 최대 10자.

            EventDelegate.Add(btnBack.GetUIButton.onClick, onClickBack);
            EventDelegate.Add(btnCreate.GetUIButton.onClick, onClickCreate);

            // 성별
            EventDelegate.Add(GetUIContainer.Get<UIToggle>("Man").onChange, () =>
            {
                // onChange fires for the toggle being unchecked as well as the one being checked,
                // so only the newly checked toggle plays the sound and rebuilds the preview.
                if (UIToggle.current.value == true)
                {
                    SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
                    charGender = BaseJob.E_Gender.Man;
                    // Before any class is picked, this still records the gender, but
                    // CreateCharacter returns early because charClass is NONE.
                    CreateCharacter();
                }
            });

            EventDelegate.Add(GetUIContainer.Get<UIToggle>("Women").onChange, () =>
            {
                if (UIToggle.current.value == true)
                {
                    SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
                    charGender = BaseJob.E_Gender.Woman;
                    CreateCharacter();
                }                
            });

            // Job
            foreach (var toggle in classList.toogleList)
            {
                // The handler reads UIToggle.current rather than the loop variable, so the
                // ClassData comes from whichever toggle raised the event.
                EventDelegate.Add(toggle.onChange,() =>
                {
                    if (UIToggle.current.value == true)
                    {
                        SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
                        ClassData classData = UIToggle.current.GetComponent<ClassData>();
                        charClass = classData.characterJob;
                        classInfo.SetData(classData);
                        CreateCharacter();
                    }
                });                
            }

            // The preview object is created only once, here; every later selection reuses it.
            charGO = createPlayerPrefab(charTF);
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            btnCreate.ButtonText = LocalUtil.ToText(E_LocalizeKey.A98);
            GetUIContainer.Get<UILabel>("UIName").text = LocalUtil.ToText(E_LocalizeKey.A87);
            inputName.defaultText = LocalUtil.ToText(E_LocalizeKey.A111);

            // Slots are filled by fixed index, so classList.dataList needs at least six entries.
            // Each class gets a Status built from four numbers.
            classList.dataList[0].SetData(BaseJob.E_Job.Knight, LocalUtil.ToText(E_LocalizeKey.A1),new ClassData.Status(3,2,1,5));
            classList.dataList[1].SetData(BaseJob.E_Job.Warrior, LocalUtil.ToText(E_LocalizeKey.A2), new ClassData.Status(5, 1, 1, 3));
            classList.dataList[2].SetData(BaseJob.E_Job.Mage, LocalUtil.ToText(E_LocalizeKey.A3), new ClassData.Status(1, 2, 5, 2));
            classList.dataList[3].SetData(BaseJob.E_Job.BattleMage, LocalUtil.ToText(E_LocalizeKey.A4), new ClassData.Status(2, 2, 4, 3));
            classList.dataList[4].SetData(BaseJob.E_Job.Rogue, LocalUtil.ToText(E_LocalizeKey.A5), new ClassData.Status(2, 4, 2, 3));
            classList.dataList[5].SetData(BaseJob.E_Job.Assassin, LocalUtil.ToText(E_LocalizeKey.A6), new ClassData.Status(2, 5, 1, 2));

            // Runs after all six slots are filled, so Init sees the localized class data.
            classInfo.Init();
        }

        GameObject createPlayerPrefab(Transform charTF)
        {
            GameObject player = BundlePatchManager.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/Characters/Multi Player");
            // The spawned instance is tagged AIPlayer before it is parented.
            player.tag = "AIPlayer";
            Transform t = player.transform;
            // After parenting, the local position, rotation and scale are reset, so the preview
            // sits exactly on CharTF with its own scale.
            t.parent = charTF;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            return player;
        }

        void CreateCharacter()
        {
            // None
            if (charClass == BaseJob.E_Job.NONE)
                return;

            // Temp DCharSimpleInfo
            DCharSimpleInfo temp = new DCharSimpleInfo(charClass, charGender);

            // The item codes of the temporary info are read into ItemDataManager before
            // SetEquipItemDic runs.
            NonCreateSingleton<Script.Data.Manager.ItemDataManager>.Instance.ReadItemList(temp.GetItemCodeList());
            temp.SetEquipItemDic();

            // Create
            CharacterManager.Instance.CreatePlayer(Script.GameSystem.Manager.PlayerType.PlayerView, temp, charGO);
            // Both components are fetched from charGO after CreatePlayer has run on it.
            ChainComboAnimation chainComboAnimation = charGO.GetComponent<ChainComboAnimation>();
            FriendData friendData = charGO.GetComponent<FriendData>();

            // set
            chainComboAnimation.SetComboAnim(true);
            // Any running AI attack is stopped before the class-specific combo is played, so the
            // preview plays only the showcase combo.
            chainComboAnimation.StopAIAttack();
            friendData.IsSupport = true;

            // Item1 and Item2 of the job's create combo index become the first two arguments of
            // AIAttackCombo.
            UniRx.Tuple<int, int> comboIndex = friendData.CharacterBaseJob.GetCreateComboIndex;
            chainComboAnimation.AIAttackCombo(comboIndex.Item1, comboIndex.Item2, true);
        }


        private void onClickBack()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
            CharacterSelectUIManager.Instance.SetVisible(true);
            CharacterSelectUIManager.Instance.GetWindow<CharacterSelectWindow>().ShowWindow();
            // The select screen is shown before this UI is destroyed.
            CharacterCreateUIManager.DestroyUI();
        }

        private void onClickCreate()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            // Character Class 선택여부 판단하기.
            if (charClass == BaseJob.E_Job.NONE)
                return;

            // An empty name shows a notice and stops. A name caught by the chat filter shows a
            // message box whose OK resets the input to its default text.
            if (String.IsNullOrEmpty(inputName.value))
            {
                LocalUtil.ShowNotice(E_LocalizeKey.A1027);
                return;
            }
            if(NonCreateSingleton<ChattingManager>.Instance.IsContainFilterCharacterName(inputName.value))
            {
                MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A113), () =>
                {
                    inputName.value = inputName.defaultText;
                });
                return;
            }

            // The request is sent only when the player answers yes. The no callback is null, so
            // answering no does nothing.
            MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A112, new object[] { JobUtil.GetJobName(charClass), inputName.value }), () =>
            {
                Sfs2X.Entities.Data.SFSObject requestObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
                // Keys "1", "2" and "3" carry the name, then the class and gender as bytes.
                requestObject.PutUtfString("1", inputName.value);
                requestObject.PutByte("2", (byte)charClass);
                requestObject.PutByte("3", (byte)charGender);
                
                Protocol.CREATE_CHARACTER.Send(requestObject, (isSuccess, sfsObject, rCode) =>
                {
                    if (isSuccess)
                    {
                        ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.FirstCharactercreatoin);
                        // 캐릭터 생성 AppsFlyer
                        AppsFlyerManager.Instance.create_character();
                        
                        // 캐릭터 Create UI 지우기
                        onClickBack();

                        // Select UI가 살아있는 경우에 캐릭터 생성 새로고침.
                        if (CharacterSelectUIManager.IsCreated)
                        {
                            // The server returns the new character under key "1", which is parsed
                            // into a DCharSimpleInfo and given its equipment dictionary.
                            Sfs2X.Entities.Data.ISFSObject simpleInfoSFS = sfsObject.GetSFSObject("1");

                            DCharSimpleInfo simpleInfo = new DCharSimpleInfo(simpleInfoSFS);
                            simpleInfo.SetEquipItemDic();

                            CharacterSelectUIManager.Instance.UpdateAfterCreateCharacter(simpleInfo);
                        }
                    }
                    else
                    {
                        // A duplicate name gets a localized message. Any other failure shows the
                        // result code's own message.
                        if (rCode == ResultCode.ALREADY_EXISTS)
                        {
                            MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A114));
                        }
                        else
                        {
                            MessageBoxUIManager.ShowOK(rCode.Message);
                        }
                    }
                });
            }, null);
        }
    }
}
