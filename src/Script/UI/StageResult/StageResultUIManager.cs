/*
 * Coordinates the stage result windows: clear, failed, reward, help and infinity result. A normal
 * clear enters through the first SetQuestInfo, which builds the QUEST_END request and either sends
 * it at once or leaves it to the reward window's result button. The second overload adopts a
 * request that was already built. The server reply arrives in onQuestEnd, which parses rewards and
 * experience, updates the quest record and fills the clear window. Star count, bonus amounts, the
 * mail flag and the clear count are stored there for ShowQuestEndNotice to read later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sfs2X.Entities.Data;

using Script.UI.Base;
using Script.GameSystem.Manager;
using Script.Data.Manager;
using Script.Data.Quest;
using Script.Data.Enum;
using Script.UI.Control;
using Script.UI.MessageBox;
using Script.UI.TouchNotice;

namespace Script.UI.StageResult
{
public class StageResultUIManager : UIManagerSingleton<StageResultUIManager>
{
    private StageClearWindow mStageClearWindow = null;
	private StageFailedWindow mStageFailedWindow = null;
	private StageRewardWindow mStageRewardWindow = null;
    private StageHelpWindow mStageHelpWindow = null;
    private InfinityResultWindow mInfinityResultWindow = null;

	/// <summary>
	/// Request payload for QUEST_END. The first SetQuestInfo reuses it and overwrites keys 1 to 6,
	/// while the second overload replaces it outright.
	/// </summary>
	private SFSObject sfsQuestEnd = null;
    private QuestData mQuestData = null;

    /// <summary>
    /// Time-star count saved when the request is built, or read back from key 6. It is later passed
    /// to UpdateQuestEnd and the clear window.
    /// </summary>
    private byte starCount = 0;

    /// <summary>
    /// Filled from reply keys 16, 18 and 17 in field order, each 0 when its key is absent. They
    /// only feed ShowQuestEndNotice and the clear window.
    /// </summary>
    private int goldMission;
    private int missionDia;
    private int timeAttackDia;

    private bool isMailSend = false;

    /// <summary>
    /// The flag is set only by a successful reply. The count is read from QuestManager before
    /// UpdateQuestEnd is called, and ShowQuestEndNotice raises it by one.
    /// </summary>
    private bool isMissionQuestClear = false;
    private int countOfClearQuest = 0;

	protected override void init()
	{
		mStageClearWindow = GetWindow<StageClearWindow>();
		mStageFailedWindow = GetWindow<StageFailedWindow>();
		mStageRewardWindow = GetWindow<StageRewardWindow>();
        mStageHelpWindow = GetWindow<StageHelpWindow>();
        mInfinityResultWindow = GetWindow<InfinityResultWindow>();

        // Resets the joystick and hides the controls while results are shown. destroy makes the
        // controls visible again.
        if( ControlUIManager.Instance != null )
        {
            ControlUIManager.Instance.GetJoystick.position = Vector2.zero;
            ControlUIManager.Instance.SetVisible( false );
        }

        // The clear window is built shown, so its item lists are ready for SetClearWindow; it stays
        // hidden until the quest end or the give-up shows it.
        mStageClearWindow.ShowWindow( false );
        mStageClearWindow.onClickedHelp = onClickedHelp;
        mStageFailedWindow.onMissionGiveUp = MissionGiveUp;
        mStageFailedWindow.onPlayerResurrection = onPlayerResurrection;
		// The reward window's result button sends QUEST_END, so a SetQuestInfo overload must have
		// filled sfsQuestEnd before it is pressed.
		mStageRewardWindow.onClickedResult = sendQuestEnd;

		// Replies to QUEST_END arrive in onQuestEnd. The listener is paired with RemoveEvent in
		// destroy.
		Protocol.QUEST_END.AddEvent( onQuestEnd );
	}

	protected override void destroy()
	{
        if( ControlUIManager.Instance != null )
        {
            ControlUIManager.Instance.SetVisible( true );
        }

        Protocol.QUEST_END.RemoveEvent( onQuestEnd );
	}

    protected override void __setVisible(bool visible)
    {
    }

    /// <summary>
    /// Revival path from the failed window. It records the revival purchase when the analytics
    /// manager exists, revives the player, then destroys this whole result UI.
    /// </summary>
    private void onPlayerResurrection()
    {
        if(ADBrixManager.Instance != null )
        {
            ADBrixManager.Instance.retention(ADBrixManager.ADBrixRetention.Buy_Revival);
        }

        playerResurrection();

        DestroyUI();
    }

    private void sendQuestEnd()
    {
        Protocol.QUEST_END.Send( sfsQuestEnd );
    }

    /// <summary>
    /// Reply keys are numeric strings: 1 the player update, 2 and 3 the reward and extra gift
    /// arrays, 4 the mail flag, 5 and 6 star and account experience, 7 to 15 the per-slot pet
    /// experience, 16 to 18 the bonuses, and 19 the hidden dungeon key. On failure, only the server
    /// message is shown.
    /// </summary>
    private void onQuestEnd( bool isSuccess, SFSObject sfsObject, ResultCode rCode )
    {
        if( isSuccess == true )
        {
            if( mQuestData == null )
            {
                Constants.LogError( "QuestData is Null" );
                return;
            }

            // Read before UpdateQuestEnd runs below. It is 0 when QuestManager is missing.
            countOfClearQuest = QuestManager.Instance == null ? 0 : QuestManager.Instance.GetCountOfClearQuest(mQuestData);

            if( mQuestData.DungeonType == QuestDungeonType.MAIN )
            {
                if( mQuestData.quest_mode == E_QuestMode.Mode1 )
                {
                    ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.CompletedFirstNormalSingleplay);
                }
                else if (mQuestData.quest_mode == E_QuestMode.Mode2)
                {
                    ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.CompletedFirstHardSingleplay);
                }
            }
            else if (mQuestData.DungeonType == QuestDungeonType.DAY_DUNGEON)
            {
                ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.CompletedFirstWeekDungeun);
            }
            

            DCharItem pet = InventoryManager.Instance.GetEquipItem(ItemPos.PET);

            // Both values are 0 when no pet is equipped.
            int ownedExp = pet == null ? 0 : pet.base_value1;
            int addedExp = pet == null ? 0 : pet.item_exppoint;

            CharUpdateData playerData = new CharUpdateData(sfsObject.GetSFSObject("1"));

            List<DGiftObject> rewardList = new List<DGiftObject>();

            if (sfsObject.ContainsKey("2"))
            {
                ISFSArray rewardISFSList = sfsObject.GetSFSArray("2");
                // Replaces the empty default list with one sized to the array. Without key 2, the
                // clear window still receives an empty list.
                rewardList = new List<DGiftObject>( rewardISFSList.Count );

                for( int i = 0, imax = rewardISFSList.Count; i < imax; ++i )
                {
                    rewardList.Add(new DGiftObject(rewardISFSList.GetSFSObject(i)));
                }
            }

            List<DGiftObject> extraList = new List<DGiftObject>();

            if (sfsObject.ContainsKey("3"))
            {
                ISFSArray extraISFSList = sfsObject.GetSFSArray("3");
                extraList = new List<DGiftObject>(extraISFSList.Count);

                for (int i = 0, imax = extraISFSList.Count; i < imax; ++i)
                {
                    extraList.Add(new DGiftObject(extraISFSList.GetSFSObject(i)));
                }
            }

            if (sfsObject.ContainsKey("4"))
            {
                // Changes only when key 4 exists; otherwise the value from an earlier reply stays.
                // A byte value of 1 means true.
                isMailSend = sfsObject.GetByte("4") == 1;
            }
            int starExp = sfsObject.GetInt("5");
            int accountExp = sfsObject.GetInt("6");
            // Each list has five slots. Owned values fill slots 2, 1, 3, 0 and 4 from keys 7, 9,
            // 11, 13 and 15, but only when the player gained experience. Added values fill slots
            // 2, 1, 3 and 0 from keys 8, 10, 12 and 14. For example, key 9 = 40 sets
            // ownedPetExp[1] to 40 when AddedExp is 5, and leaves it at 0 when AddedExp is 0.
            List<int> ownedPetExp = new List<int> { 0, 0, 0, 0, 0 }, addedPetExp = new List<int> { 0, 0, 0, 0, 0 };
            if (sfsObject.ContainsKey("7") && playerData.AddedExp > 0)
            {
                ownedPetExp[2] = sfsObject.GetInt("7");
            }
            if (sfsObject.ContainsKey("8"))
            {
                addedPetExp[2] = sfsObject.GetInt("8");
            }
            if (sfsObject.ContainsKey("9") && playerData.AddedExp > 0)
            {
                ownedPetExp[1] = sfsObject.GetInt("9");
            }
            if (sfsObject.ContainsKey("10"))
            {
                addedPetExp[1] = sfsObject.GetInt("10");
            }
            if (sfsObject.ContainsKey("11") && playerData.AddedExp > 0)
            {
                ownedPetExp[3] = sfsObject.GetInt("11");
            }
            if (sfsObject.ContainsKey("12"))
            {
                addedPetExp[3] = sfsObject.GetInt("12");
            }
            if (sfsObject.ContainsKey("13") && playerData.AddedExp > 0)
            {
                ownedPetExp[0] = sfsObject.GetInt("13");
            }
            if (sfsObject.ContainsKey("14"))
            {
                addedPetExp[0] = sfsObject.GetInt("14");
            }
            if (sfsObject.ContainsKey("15") && playerData.AddedExp > 0)
            {
                ownedPetExp[4] = sfsObject.GetInt("15");
            }

            goldMission = sfsObject.ContainsKey("16") ? sfsObject.GetInt("16") : 0;
            timeAttackDia = sfsObject.ContainsKey("17") ? sfsObject.GetInt("17") : 0;
            missionDia = sfsObject.ContainsKey("18") ? sfsObject.GetInt("18") : 0;

            if( QuestManager.Instance != null )
            {
                QuestManager.Instance.HiddenDungeonKey = SFSObjectUtil.GetInt(sfsObject, "19");
            }

            // Enables ShowQuestEndNotice. Nothing in this class resets it afterwards.
            isMissionQuestClear = true;

            if (StageManager.Instance != null)
            {
                CustomUtils.Execute(StageManager.Instance.OnMissionEnd);
            }

            if (QuestManager.Instance != null)
            {
                // Runs after the clear count was read and after the mission end. It records the
                // quest with the star count saved by SetQuestInfo.
                QuestManager.Instance.UpdateQuestEnd(mQuestData, starCount);
            }

            mStageRewardWindow.ShowWindow( false );
            // The diamond argument is the sum of the two diamond bonuses; for example, 10
            // time-attack plus 20 mission passes 30.
            mStageClearWindow.SetClearWindow(mQuestData, rewardList, extraList, starExp, accountExp, playerData.PreLevel, playerData.PreExp, ownedExp, addedExp, ownedPetExp, addedPetExp, timeAttackDia + missionDia, starCount);
            mStageClearWindow.ShowWindow( true );
        }
        else
        {
            MessageBoxUIManager.ShowOK(rCode.Message, null, null, null);
        }
    }

    /// <summary>
    /// Infinity-forest path, which does not use QUEST_END. It swaps the reward window for the
    /// infinity result, fills the wave, score and gold, and ends the mission.
    /// </summary>
    public void ResultInfinityForest(short wave, int gainScore, int gainGold)
    {
        mStageRewardWindow.ShowWindow(false);
        mInfinityResultWindow.ShowWindow(true);

        mInfinityResultWindow.SetData(wave, gainScore, gainGold);

        if (StageManager.Instance != null)
        {
            CustomUtils.Execute(StageManager.Instance.OnMissionEnd);
        }
    }

    /// <summary>
    /// 미션이 클리어 되어 result ui를 호출할 때, 미션클리어 ui를 미리 호출.
    /// </summary>
    public void SetQuestInfo(bool isSelectReward)
    {
        if( StageManager.Instance == null )
            return;

        mQuestData = StageManager.Instance.mQuestData;

        if( mQuestData == null )
            return;

        mStageFailedWindow.ShowWindow( false );

        int gainGold = StageManager.Instance.GainGold;
        byte missionFever;
        byte missionHp;
        byte missionHit;

        // Mission flags are reported only for Mode2 quests. Every other mode sends 0 for all three
        // flags.
        if( mQuestData.quest_mode == E_QuestMode.Mode2 )
        {
            missionFever = StageManager.Instance.IsClearMissionFever ? (byte)1 : (byte)0;
            missionHp = StageManager.Instance.IsClearMissionHP ? (byte)1 : (byte)0;
            missionHit = StageManager.Instance.IsClearMissionHit ? (byte)1 : (byte)0;
        }
        else
        {
            missionFever = 0;
            missionHp = 0;
            missionHit = 0;
        }
        // This local shadows the field. The field is assigned below, once the request has been
        // filled.
        byte starCount = StageManager.Instance.CountOfTimeStar;

        // An existing payload is reused, so keys set by the second overload remain unless keys 1
        // to 6 overwrite them.
        if( sfsQuestEnd == null )
        {
            sfsQuestEnd = SFSObject.NewInstance();
        }
        
        sfsQuestEnd.PutInt("1", mQuestData.quest_id);                //퀘스트아이디
        sfsQuestEnd.PutInt("2", gainGold);                  //획득골드
        sfsQuestEnd.PutByte("3", missionFever);             //피버미션
        sfsQuestEnd.PutByte("4", missionHp);                //HP미션
        sfsQuestEnd.PutByte("5", missionHit );              //HIT미션
        sfsQuestEnd.PutByte("6", starCount );

        this.starCount = starCount;

        // With reward selection, the reward window displays the data and its button sends the
        // request later. Otherwise QUEST_END is sent immediately.
        if( isSelectReward == true )
        {
            mStageRewardWindow.SetQuestInfo(mQuestData.quest_id, gainGold, missionFever, missionHp, missionHit, starCount );
        }
        else
        {
            sendQuestEnd();
        }
    }

    /// <summary>
    /// Used when the reward payload already exists. mQuestData is null without QuestDataManager.
    /// When the given object is null, the method returns after logging, leaving the reward window
    /// untouched but mQuestData already assigned.
    /// </summary>
    public void SetQuestInfo(int questID, short remainReward, List<DCharQuestReward> rewardList, SFSObject sfsObject)
    {
        mQuestData = QuestDataManager.Instance == null ? null : QuestDataManager.Instance.GetQuest(questID);

        sfsQuestEnd = sfsObject;

        if( sfsQuestEnd == null )
        {
            Constants.LogError( "sfsQuestEnd is Null" );
            return;
        }
        starCount = SFSObjectUtil.GetByte(sfsQuestEnd, "6");
        mStageRewardWindow.SetQuestInfo(questID, remainReward, rewardList);
    }

	/// <summary>
	/// Falls back to the stage's quest data when none is cached. It then opens help with the
	/// two-star and three-star time limits.
	/// </summary>
	private void onClickedHelp()
	{
        if (mQuestData == null)
        {
            if (StageManager.Instance == null)
                return;

            mQuestData = StageManager.Instance.mQuestData;
        }

		if( mQuestData == null )
		{
            Constants.LogError( "mQuestData is Null" );
			return;
		}

        mStageHelpWindow.ShowWindow( mQuestData.limitTimeStar2, mQuestData.limitTimeStar3 );
	}

    /// <summary>
    /// Give-up path. It swaps the failed window for the clear window in fail mode, passing null
    /// quest data when StageManager is gone, then ends the mission and turns fever off.
    /// </summary>
    public void MissionGiveUp()
    {
        mStageFailedWindow.ShowWindow(false);
        mStageClearWindow.SetFailWindow(StageManager.Instance == null ? null : StageManager.Instance.mQuestData );
        mStageClearWindow.ShowWindow(true);

        if (StageManager.Instance != null )
        {
            CustomUtils.Execute(StageManager.Instance.OnMissionEnd);
            StageManager.Instance.FeverOff(false);
        }
    }

    /// <summary>
    /// Acts only after a successful quest end. It shows the mail notice when reply key 4 was 1,
    /// then, for MAIN quests, picks a message by clear count. A time-attack diamond reward adds an
    /// image notice at the end.
    /// </summary>
    public void ShowQuestEndNotice()
    {
        if( isMissionQuestClear == false ) return;

        if (isMailSend == true)
        {
            LocalUtil.ShowNotice(E_LocalizeKey.A254);
        }

        // Incremented before comparing, so a stored count of 0 becomes 1 and takes the first-clear
        // branch. Each call adds one more.
        countOfClearQuest++;

        if (mQuestData != null && mQuestData.DungeonType == QuestDungeonType.MAIN )
        {
            bool hasMissionDia = mQuestData.quest_mode == E_QuestMode.Mode2;

            // First clear: Mode2 shows A1024 if the raid is open, otherwise the gold text A748;
            // other modes show A747.
            if (countOfClearQuest == 1)
            {
                if (hasMissionDia)
                {
                    if (mQuestData.IsMissionRaidOpen)
                    {
                        LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A1024, countOfClearQuest));
                    }
                    else
                    {
                        LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A748, countOfClearQuest, goldMission));
                    }
                }
                else
                {
                    LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A747, countOfClearQuest));
                }
            }
            else
            {
                
                // The STEP2 check comes before STEP3, so if both basis counts were equal only the
                // STEP2 text would show. Counts matching neither show no clear-count notice.
                if (countOfClearQuest == BasisType.MISSION_CLEAR_STEP2_COUNT.GetInt())
                {
                    if (hasMissionDia)
                    {
                        LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A1025, countOfClearQuest, missionDia));
                    }
                    else
                    {
                        LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A748, countOfClearQuest, goldMission));
                    }
                }
                else if (countOfClearQuest == BasisType.MISSION_CLEAR_STEP3_COUNT.GetInt())
                {
                    LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A749, countOfClearQuest));
                }
            }
        }

        if (timeAttackDia > 0)
        {
            TouchNoticeUIManager.ShowImageNotice(new DGiftObject(false, (byte)E_GiftType.DIA, timeAttackDia), LocalUtil.ToText(E_LocalizeKey.A1077));
        }
    }

    /// <summary>
    /// Returns quietly when the character manager or player animation is missing;
    /// onPlayerResurrection still destroys the UI afterwards.
    /// </summary>
    private void playerResurrection()
    {
        if( CharacterManager.Instance == null )
        {
            return;
        }

        if( CharacterManager.Instance.m_PlayerAnimation == null )
        {
            return;
        }

        CharacterManager.Instance.m_PlayerAnimation.Resurrection();
    }
}
}
