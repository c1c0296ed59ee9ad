/*
 * Keeps one character's profile, equipment, beauty codes and skills on its GameObject and pushes
 * them into the sibling CharacterStatus. Init (or the older SettingBattleInfo) copies data from a
 * user-info object, collects item ids in itemIntList, hands them to ItemDataManager.ReadItemList
 * in parse and empties the list. TotalEquipItem and RealActiveSkillList are built on demand and
 * cached, so the setters that replace equipment or skills null the cache. For the local Player
 * type, Init subscribes to level and skill-change events and OnDestroy removes the same handlers;
 * each change ends in ReadStatus so the status is recomputed.
 */
using UnityEngine;
using System.Collections.Generic;

using Script.Data.Manager;
using Script.GameSystem.Job;
using static Constants;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Skill;
using Script.GameSystem.Manager;

public class FriendData : MonoBehaviour
{
    #region [변수]
    /// <summary>
    /// Set by Init or SettingBattleInfo; CharacterBaseJob compares against it to know when to
    /// rebuild its cached job.
    /// </summary>
    [System.NonSerialized]
    public BaseJob.E_Job CharacterJob;


    private BaseJob characterJob;
    /// <summary>
    /// Cached sum behind TotalEquipItem; null means it must be rebuilt.
    /// </summary>
    private ItemInfoData totalEquipItem;
    /// <summary>
    /// Built on first access; setEquipActiveSkill and SettingBattleInfo clear it so the next read
    /// rebuilds it from EquipActiveSkillList.
    /// </summary>
    private List<int> realActiveSkillList;
    /// <summary>
    /// Read by setActiveSkill only, so it must be set before SettingBattleInfo runs to affect which
    /// skills are kept.
    /// </summary>
    private bool isSupport = false;

    //================================================================
    private Transform myTransform;
    private UILabel labelCharacterName;

    //-=================================================================================================================
    //장착 아이템
    public Dictionary<ItemPos, DCharItem> EquipItemDic = new Dictionary<ItemPos, DCharItem>();

    //장착 스킬
    public List<ActiveSkillInfoData> EquipActiveSkillList = new List<ActiveSkillInfoData>(4);

    /// <summary>
    /// Item ids waiting to be sent to ItemDataManager by parse, which empties it after each send.
    /// </summary>
    private List<int> itemIntList = new List<int>();
    #endregion

    #region [프로퍼티]
    public PlayerType mPlayerType { get; private set; }

    //마을, 던전 대전에서 사용할 스테이터스    
    public CharacterStatus mStatus { get; private set; }
    public int UserID { get; private set; }
    public int CharacterID { get; private set; }
    public int CharacterLevel { get; set; }
    public string CharacterName { get; private set; }
    public int CharacterAtkLevel { get; private set; }
    public int CharacterDefLevel { get; private set; }
	public string ProfileURL { get; private set; }

    public BaseJob.E_Gender CharacterGender { get; private set; }

    public IUserinfo UserInfo { get; private set; }

    //=========================================================
    /// <summary>
    /// 캐릭터 직업 정보
    /// </summary>
    public BaseJob CharacterBaseJob
    {
        get
        {
            // Rebuilds through JobUtil whenever CharacterJob no longer matches the cached job,
            // e.g. after SettingBattleInfo switches job.
            if (characterJob == null || characterJob.e_Job != CharacterJob) characterJob = JobUtil.GetJob(CharacterJob);
            return characterJob;
        }
    }

    /// <summary>
    /// 총 장착 아이템
    /// </summary>
    public ItemInfoData TotalEquipItem
    {
        get
        {
            // Built once by adding each equipped item's ToEquipItem result to an empty instance;
            // later direct edits of EquipItemDic aren't seen until setEquipItem, ResetEquipItem or
            // SettingBattleInfo nulls the cache.
            if (totalEquipItem == null)
            {
                totalEquipItem = ItemInfoData.NewInstance();
                if (EquipItemDic == null) return totalEquipItem;

                foreach (var item in EquipItemDic)
                {
                    totalEquipItem += item.Value.ToEquipItem();
                }
            }
            return totalEquipItem;
        }
    }

    /// <summary>
    /// 총 패시브 스킬 정보
    /// </summary>
    public SkillInfoData TotalPassiveSkillData { get; private set; }

    /// <summary>
    /// 실제 장착 액티브 스킬 리스트
    /// </summary>
    public List<int> RealActiveSkillList
    {
        get
        {
            if (realActiveSkillList == null)
            {
                realActiveSkillList = new List<int>();
                // Keeps slot order but drops empty slots: null entries and entries whose SkillID
                // equals E_Data.NONE.
                for (int i = 0; i < EquipActiveSkillList.Count; i++)
                {
                    if (EquipActiveSkillList[i] == null) continue;
                    if (EquipActiveSkillList[i].SkillID == (int)E_Data.NONE) continue;

                    realActiveSkillList.Add(EquipActiveSkillList[i].SkillID);
                }
            }
            return realActiveSkillList;
        }
    }

    public Passive PartyPassiveSkill { get; private set; }

    /// <summary>
    /// 얼굴 코드
    /// </summary>
    public int Face { get; private set; }

    /// <summary>
    /// 머리 코드
    /// </summary>
    public int Hair { get; private set; }

    public int HairColor { get; private set; }

    public short SeasonNo { get; private set; }
    public int SeasonSetID { get; private set; }
    public long SeasonExpireDT { get; private set; }

    public bool IsSupport
    {
        get { return isSupport; }
        set { isSupport = value; }
    }

    public DCharItem mWeaponItemInfo
    {
        // Null when no item sits in the WEAPON slot.
        get { return EquipItemDic.ContainsKey(ItemPos.WEAPON) ? EquipItemDic[ItemPos.WEAPON] : null; }
    }  
    #endregion

    #region [내부 함수]
    void Awake()
    {
        // Cached here for Init and ReadStatus; if CharacterStatus is absent, ReadStatus does
        // nothing.
        myTransform = transform;
        mStatus = GetComponent<CharacterStatus>();
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }
    #endregion

    #region [외부 함수]
    public void Init(PlayerType playerType, IUserinfo userInfo)
    {
        UserInfo = userInfo;
        // On null the method stops after storing it; every other field keeps its earlier value.
        if (userInfo == null)
        {
            //LOG : 유저 정보가 잘못 넘어옴.
            Constants.LogError("User Info Is Null");
            return;
        }

        mPlayerType = playerType;

        UserID = userInfo.UserID;
        CharacterID = userInfo.CharacterID;
        CharacterName = userInfo.CharacterName;
        // Job and gender must be set before AddBeautyItem, which uses them to pick default face
        // and hair codes.
        CharacterJob = userInfo.CharacterJob;
        CharacterGender = userInfo.CharacterGender;
        CharacterLevel = userInfo.CharacterLevel;
		ProfileURL = userInfo.ProfileURL;

        setEquipItem(userInfo.EquipItemDic);
        AddBeautyItem(userInfo.Face, userInfo.Hair, userInfo.Hair_color);

        // Only skill-capable user info carries skills and season data; otherwise those keep their
        // earlier values.
        if (userInfo is IUserInfo_Skill)
        {
            var tempInfo = userInfo as IUserInfo_Skill;

            //액티브 스킬
            setEquipActiveSkill(tempInfo.EquipActiveSkillList);

            //패시브 스킬
            TotalPassiveSkillData = tempInfo.TotalPassiveSkillData;
            SeasonNo = tempInfo.SeasonNo;
            SeasonSetID = tempInfo.SeasonSetID;
            SeasonExpireDT = tempInfo.SeasonExpireDT;
        }

        // Sends the ids gathered by AddBeautyItem to ItemDataManager and empties the list.
        parse();

        // These handlers are removed again in OnDestroy under the same type check.
        if (mPlayerType == PlayerType.Player)
        {
            if (SaveDataManager.IsManager) SaveDataManager.Instance.OnUpdateLevel += UpdateLevel;

            if (SkillManager.IsInatance)
            {
                SkillManager.Instance.onChangedSkillEquipInfo += onChangedSkillInfo;
                SkillManager.Instance.onChangedSkillLevel += onChangedSkillInfo;
            }
        }
        else if (mPlayerType == PlayerType.SupportPlayer)
        {
            // Requires a PlayerAI component on the same object for support players.
            GetComponent<PlayerAI>().e_AIMode = PlayerAI.E_AIMode.PlayerSupport;
        }

        //캐릭터 스테이터스 세팅
        ReadStatus();

        // For these five types the prefab must have a Status/Name/Name child with a UILabel, since
        // the lookup result is used directly.
        if (mPlayerType == PlayerType.Player || mPlayerType == PlayerType.MultiPlayer || mPlayerType == PlayerType.TownMultiPlayer || mPlayerType == PlayerType.LeaguePlayer || mPlayerType == PlayerType.SupportPlayer)
        {
            labelCharacterName = myTransform.FindChild("Status/Name/Name").GetComponent<UILabel>();
            if (mPlayerType == PlayerType.Player)
            {
                // The local player's name is wrapped in an NGUI color tag, closed by [-], to show
                // it in yellow.
                labelCharacterName.text = "[ffff00]" + CharacterName + "[-]";
            }
            else
            {
                labelCharacterName.text = CharacterName;
            }
            labelCharacterName.fontSize = 25;
            labelCharacterName.effectStyle = UILabel.Effect.Outline8;
            labelCharacterName.effectDistance = new Vector2(1.5f, 1.5f);
        }
    }

    /// <summary>
	/// 펫정령 Data 를 리턴 한다.
	/// </summary>
	/// <value>The get equip pet.</value>
	public DCharItem GetEquipPet()
	{
		// Null when nothing is equipped in the PET slot.
		return EquipItemDic.ContainsKey(ItemPos.PET) ? EquipItemDic[ItemPos.PET] : null; 
	}

	/// <summary>
	/// 펫정령이 가지고 있는 옵션을 체크한다.(chachApp.MyUserData.GetEquipPet().ToEquipItem().GetOptionValue(optionType))
	/// </summary>
	/// <returns><c>true</c>, if option was petted, <c>false</c> otherwise.</returns>
	/// <param name="optionType">Option type.</param>
	[System.Obsolete("사용하지 않을 수 있음")]
	public bool IsPetOption(ItemOptionType optionType)
	{
		//펫설정
		var petData = GetEquipPet();
		// Returns false when no pet is equipped or its item data can't be built; otherwise it
		// checks only whether the option key is present, not its value.
		if (petData == null)
		{
			return false;
		}
		
		var itemData = petData.ToEquipItem() ;
		if (itemData == null)  
		{
			return false;
		}

		//기본 아이템을 넘어온 param 값으로 비교
		return itemData.OptionDic.ContainsKey(optionType);
	}

    void OnDestroy()
    {
        // Mirrors the subscriptions made in Init for the Player type.
        if (mPlayerType == PlayerType.Player)
        {
            if (SaveDataManager.IsManager) SaveDataManager.Instance.OnUpdateLevel -= UpdateLevel;

            if (SkillManager.IsInatance)
            {
                SkillManager.Instance.onChangedSkillEquipInfo -= onChangedSkillInfo;
                SkillManager.Instance.onChangedSkillLevel -= onChangedSkillInfo;
            }
        }
    }

    /// <summary>
    /// 스킬 정보가 변경되었을 때 호출해줌.
    /// </summary>
    void onChangedSkillInfo()
    {
        //액티브 스킬
        setEquipActiveSkill(SkillManager.Instance.EquipActiveSkillLIst);

        //패시브 스킬
        TotalPassiveSkillData = SkillManager.Instance.TotalPassiveSkillData;

        // Runs after both skill sets are replaced so the status is computed from the new skills;
        // setEquipActiveSkill has already invalidated RealActiveSkillList.
        ReadStatus();
    }

    /// <summary>
    /// 레벨 업데이트
    /// </summary>
    /// <param name="level"></param>
    public void UpdateLevel(int level)
    {
        // Called through SaveDataManager.OnUpdateLevel for the local player; stores the level and
        // recomputes status.
        CharacterLevel = level;
        ReadStatus();
    }

    public void AddEquipItem(int item_id)
    {
        // Queues the id for the next parse; it isn't added to EquipItemDic.
        addEquipItem(item_id);
    }

    public void Clear()
    {
        //찾지않기 떄문에 굳이 돌필요 없음
        EquipActiveSkillList.Clear();
    }

    private void addEquipItem(params int[] arrEquipItemID)
    {
        // Ignores ids of zero or below and ids already queued, e.g. queuing 5 twice leaves one
        // entry.
        if (arrEquipItemID == null || arrEquipItemID.Length == 0) return;

        for (int i = 0; i < arrEquipItemID.Length; i++)
        {
            if (arrEquipItemID[i] <= 0) continue;
            if (itemIntList.Contains(arrEquipItemID[i])) continue;
            itemIntList.Add(arrEquipItemID[i]);
        }
    }

    private void setEquipItem(Dictionary<ItemPos, DCharItem> dic)
    {
        EquipItemDic.Clear();
        EquipItemDic.AddRange(dic);
        // Nulls the cached sum so TotalEquipItem rebuilds from the new entries.
        totalEquipItem = null;
    }

    public void AddBeautyItem(int face, int hair, int hairColor, bool isParse = false)
    {
        // A code of 0 means none was given, so the job and gender default is used; HairColor is
        // kept as passed, even 0.
        Face = face != 0 ? face : BaseJob.GetDefaultFaceCode(CharacterJob, CharacterGender);
        Hair = hair != 0 ? hair : BaseJob.GetDefaultHairCode(CharacterJob, CharacterGender);
        HairColor = hairColor;

        // Unlike addEquipItem these ids go in without the positive or duplicate check.
        itemIntList.Add(Face);
        itemIntList.Add(Hair);

        // isParse sends the queue at once; Init passes false and calls parse itself afterwards.
        if (isParse == true) parse();
    }

    private void setEquipActiveSkill(List<ActiveSkillInfoData> list)
    {
        EquipActiveSkillList.Clear();
        EquipActiveSkillList.AddRange(list);
        // Nulls the cache so RealActiveSkillList rebuilds from the new entries.
        realActiveSkillList = null;
    }

    private void parse()
    {
        #region [데이타 매니저 호출]
        // Without an ItemDataManager instance the ids aren't read, yet the queue is still emptied
        // below, so they are dropped.
        if (ItemDataManager.IsInatance) ItemDataManager.Instance.ReadItemList(itemIntList);
        #endregion

        itemIntList.Clear();
    }

    public void ResetEquipItem()
    {
        //장착 아이템
        EquipItemDic.Clear();
        totalEquipItem = null;
    }

    /// <summary>
    /// 으 하드코딩 ᜁ૮(꒪ᴗ꒪)ა
    /// </summary>
    /// <param name="data"></param>
    [System.Obsolete("없어질 예정")]
    public void SettingBattleInfo(DCharBattleInfo data)
    {
        // Stored before the null check, so a null argument still clears UserInfo along with the
        // queued ids and skills.
        UserInfo = data;

        itemIntList.Clear();
        EquipActiveSkillList.Clear();
        realActiveSkillList = null;

        // After this check the type comes from the GameObject tag; any tag other than the three
        // checked leaves mPlayerType as it was.
        if (data == null) return;

        //타입 설정
        if (tag.Equals("AIPlayer")) mPlayerType = PlayerType.SupportPlayer;
        else if (tag.Equals("UIPlayer")) mPlayerType = PlayerType.UIPlayer;
        else if (tag.Equals("MultiPlayer")) mPlayerType = PlayerType.MultiPlayer;

        //계산에 사용할 캐릭터 정보 저장
        UserID = data.uid;
        CharacterID = data.cid;
        CharacterJob = data.job.ToEnum<BaseJob.E_Job>();
        CharacterLevel = data.level;
        CharacterName = data.name;
        CharacterGender = data.gender.ToEnum<BaseJob.E_Gender>();

        CharacterAtkLevel = data.attack_level;
        CharacterDefLevel = data.defense_level;

        //아이템 설정
        foreach (var item in data.char_items)
        {
            if (item.Value.item_id > 0) itemIntList.Add(item.Value.item_id);
        }

        //헤어  , 얼굴 아이템 설정
        itemIntList.Add(data.face);
        itemIntList.Add(data.hair);

        //장착 아이템
        EquipItemDic.Clear();
        // The raw dictionary replaces the equipment and the cached total is dropped, as in
        // setEquipItem.
        EquipItemDic.AddRange(data.char_items);
        totalEquipItem = null;

        // Runs after job and gender are set so zero codes get their defaults; it queues the
        // resolved face and hair codes too.
        AddBeautyItem(data.face, data.hair, data.hair_color);

        //장착 액티브 스킬
        setActiveSkill(data.skill_id1, data.char_skill_levels);
        // Slots are filled in order 1 to 4; a slot is skipped when setActiveSkill rejects its id,
        // so later skills move up.
        setActiveSkill(data.skill_id2, data.char_skill_levels);
        setActiveSkill(data.skill_id3, data.char_skill_levels);
        setActiveSkill(data.skill_id4, data.char_skill_levels);

        //모든 패시브 스킬 합인데 , 이것은 다른 캐릭터에도 적용대고 있을 수 있으니 체크
        TotalPassiveSkillData = SkillInfoData.NewInstance((int)E_Data.NONE);
        SkillInfoData tempSkillInfoData;
        if (data.char_skill_levels != null)
        {
            for (int i = 0; i < data.char_skill_levels.Count; i++)
            {
                tempSkillInfoData = data.char_skill_levels[i].ToSkillInfoData();
                if (tempSkillInfoData == null) continue;
                if (tempSkillInfoData is PassiveSkillInfoData) TotalPassiveSkillData += tempSkillInfoData;
            }
        }
        parse();

        //이름
        Transform TF_Name = myTransform.FindChild("Status/Name/Name");
        // The name label is optional here; without it the method ends after parse.
        if (TF_Name != null)
        {
            labelCharacterName = TF_Name.GetComponent<UILabel>();
            labelCharacterName.text = CharacterName;
            labelCharacterName.fontSize = 25;
            labelCharacterName.effectStyle = UILabel.Effect.Outline8;
            labelCharacterName.effectDistance = new Vector2(1.5f, 1.5f);
        }
    }

    private void setActiveSkill(int skillID, List<DCharSkillLevel> skillLevelList)
    {
        // Empty slot ids equal to E_Data.NONE add nothing.
        if (skillID == (int)E_Data.NONE) return;

        DCharSkillLevel charSkillLevelData = null;
        if (skillLevelList != null) charSkillLevelData = skillLevelList.Find(data => data.skill_id == skillID);
        // With no level entry for the id, one is built from the id alone.
        if (charSkillLevelData == null) charSkillLevelData = new DCharSkillLevel(skillID);

        SkillInfoData skillInfoData = charSkillLevelData.ToSkillInfoData();
        if (skillInfoData == null)
        {
            //LOG : skill_ID가 없는 거임.
            Constants.LogError("skillInfoData is Null: ", skillID);
            return;
        }
        if (skillInfoData is PassiveSkillInfoData)
        {
            //LOG : 패시브 스킬은 처리할 수 없는 거임.
            Constants.LogError("Type is Not Active: ", skillID);
            return;
        }

        ActiveSkillInfoData activeSkillInfoData = skillInfoData as ActiveSkillInfoData;
        if (activeSkillInfoData == null)
        {
            //LOG : 액티브 스킬 변환 실패
            Constants.LogError("activeSkillInfoData is Null: ", skillID);
            return;
        }

        // Support players leave out buff skills that need an MP percentage above zero.
        if (isSupport && activeSkillInfoData.Skill.NeedMPPer > 0 && activeSkillInfoData.Skill.IsBuffActive)
        {
            return;
        }
        EquipActiveSkillList.Add(activeSkillInfoData);
    }

    public void ReadStatus()
    {
        if (mStatus != null)
        {
          // Does nothing when the object has no CharacterStatus.
          mStatus.ReadStatus(true);
        }
    }

    public void UpdateSeason(short seasonNo, int seasonSetID, long seasonExpireDT)
    {
        SeasonNo        = seasonNo;
        SeasonSetID     = seasonSetID;
        SeasonExpireDT  = seasonExpireDT;
    }
    #endregion
}
