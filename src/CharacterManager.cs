/*
 * Builds and rebuilds the visible body of player-like characters from equipment data. An armor
 * prefab acts as the root skeleton, and the face, hair, helmet, weapons, shield, back item and pet
 * are instantiated from bundle paths and parented to named link bones inside it. One family of
 * routines is driven by FriendData (create, the fd overloads of createArmor and the others, and
 * the change methods) and ends in the public AnimationAndEffectSetting; an older family
 * (characterCreateAndSetting, createCharacter) falls back to InventoryManager and SaveDataManager
 * data when no FriendData is given. The singleton also caches components of the tagged player
 * object, reacts to equipment changes and beauty purchases, and pauses the player, enemies and AI
 * partner. Call order matters: AniSetting fills the shared clip list that the tag-based
 * AnimationAndEffectSetting consumes and then clears.
 */
using UnityEngine;
using System.Text;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using SaveDataNamespace;

/// <summary>
/// Singleton MonoBehaviour. Awake stores the first instance in a static field and destroys the
/// whole root hierarchy of any later copy, so only one set of event subscriptions from Start stays
/// live.
/// </summary>
public class CharacterManager : MonoBehaviour
{
	#region 로컬라이즈 하지 않는 항목입니다 
    // 링크 이름
    private const string FaceLinkName = "p_pt_face";
    /// <summary>
    /// Every link name must match a child transform name inside the armor prefabs. objLinkSetting
    /// and the mantle helpers look these up with CustomizeManager.FindChildWithName, and if the
    /// lookup fails the part is left unparented wherever it was instantiated.
    /// </summary>
    private const string HelmetLinkName = "p_pt_hem";
    private const string HairLinkName = "p_pt_hair";
    private const string WeaponRLinkName = "p_wp_r_hand";
    private const string WeaponLLinkName = "p_wp_l_hand";
    /// <summary>
    /// Forearm bones are used instead of the hand links when weapons are placed in katar mode
    /// (weaponTypeSetting, changeWeapon, and createWeapon's WeaponRight_Katar path), so both blades
    /// sit along the arms.
    /// </summary>
    private const string Weapon2RLinkName = "Bip01 R Forearm";
    private const string Weapon2LLinkName = "Bip01 L Forearm";
    private const string ShieldLinkName = "p_wp_shield";
    /// <summary>
    /// These three names do two jobs. They are link subtrees searched for inside a back-item
    /// prefab, and because that subtree is moved onto the armor, they are also the names used later
    /// to find or detach the attached back item.
    /// </summary>
    private const string MantleLinkName = "p_pt_mantle";
    private const string WingLinkName = "p_pt_wing";
    private const string BackLinkName = "p_pt_back";

    /// <summary>
    /// Every armor instance is renamed to this value, so FindChild(ArmorObjName) on a character
    /// root locates its current body; replacing or rebuilding a character starts from this lookup.
    /// </summary>
    public const string ArmorObjName = "armor";
    /// <summary>
    /// Instances of attached parts are renamed to these values so that objDestroy, objExitSetting
    /// and objFind can locate them again under the armor when a single part is swapped.
    /// </summary>
    private const string FaceObjName = "face";
    private const string HairObjName = "hair";
    private const string HelmetObjName = "helmet";
    private const string WeaponLObjName = "weaponL";
    private const string WeaponRObjName = "weaponR";
    private const string ShieldObjName = "shield";
    #endregion

    #region // 머리 타입

    /// <summary>
    /// A helmet prefab signals its hair rule through the name of its first child. NoneHair hides
    /// hair completely, NormalHair keeps the base hair prefab, and any other child name is appended
    /// to the hair prefab name as "_" plus that name.
    /// </summary>
    private const string NoneHair = "None";
    private const string NormalHair = "Normal";

    #endregion

    public enum E_AnimationType
    {
        Common,
        FigCommon,
        FigHand,
        OneHand,
        TwoHand,
        MaleFigHand,
        MaleOneHand,
        MaleTwoHand,
        FemaleFigHand,
        FemaleOneHand,
        FemaleTwoHand,
        MagCommon,
        MagHand,
        SttafAndSpear,
        MaleMagHand,
        MaleSttafAndSpear,
        FemaleMagHand,
        FemaleSttafAndSpear,
        ThiCommon,
        ThiHand,
        ClawAndKatar,
        MaleThiHand,
        MaleClawAndKatar,
        FemaleThiHand,
        FemaleClawAndKatar,
    }

    /// <summary>
    /// A private constructor keeps other classes from calling new; the instance comes from the
    /// scene object Unity creates, and Awake registers it.
    /// </summary>
    private CharacterManager()
    {
    }

    private static CharacterManager instance;
    /// <summary>
    /// Returns whatever Awake stored. It is null before the first Awake and after
    /// OnApplicationQuit, so code that may run during shutdown has to test it.
    /// </summary>
    public static CharacterManager Instance
    {
        get
        {
            return instance;
        }

    }

    /// <summary>
    /// Clearing the static field lets code that runs during application teardown see null rather
    /// than a component that is being destroyed.
    /// </summary>
    private void OnApplicationQuit()
    {
        instance = null;
    }

	#region 캐릭터 GameObject 
    private GameObject player; 
    /// <summary>
    /// The getter finds the player lazily by its tag. Because Unity compares a destroyed object
    /// equal to null, it searches again after the old player is gone. The setter ignores
    /// re-assigning the same object (which would otherwise destroy it), destroys any previous
    /// player, and marks the new one DontDestroyOnLoad so it survives scene loads.
    /// </summary>
    public GameObject Player
    {
        get
        {
            if(player == null)
            {
                player = GameObject.FindWithTag( PlayerType.Player.Tag );           
            }
            return player;
        }
        set
        {
            if(player == value)
            {
                return;
            }
            if(player)
            {
                Destroy(player);
            }
            player = value;
            DontDestroyOnLoad(player);
        }
    }

    private Transform playerTransform; 
    /// <summary>
    /// The cached transform refreshes itself once Unity reports the cached one as destroyed; until
    /// then it keeps pointing at the object it first saw.
    /// </summary>
    public Transform PlayerTransform
    {
        get
        {
            if(playerTransform == null && Player != null)
            {
                playerTransform = Player.transform;
            }
            return playerTransform;
        }
    }


    private PlayerHealth m_playerHealth;
    /// <summary>
    /// The cached component getters below all follow one pattern: fetch once from Player with
    /// GetComponent and re-fetch when the cache reads as null. If Player has no such component,
    /// each access repeats the GetComponent call and returns null.
    /// </summary>
    public PlayerHealth m_PlayerHealth
    {
        get
        {
            if(m_playerHealth == null &&Player != null)
            {
                m_playerHealth = Player.GetComponent<PlayerHealth>();
            }
            return m_playerHealth;
        }
    }
    private PlayerAnimation m_playerAnimation;
    public PlayerAnimation m_PlayerAnimation
    {
        get
        {
            if(m_playerAnimation == null && Player != null)
            {
                m_playerAnimation = Player.GetComponent<PlayerAnimation>();
            }
            return m_playerAnimation;
        }
    }
    private SkillAnimation m_skillAnimation;
    public SkillAnimation m_SkillAnimation
    {
        get
        {
            if(m_skillAnimation == null && Player != null)
            {
                m_skillAnimation = Player.GetComponent<SkillAnimation>();
            }
            return m_skillAnimation;
        }
    }
    private CharacterStatus m_characterStatus;
    public CharacterStatus m_CharacterStatus
    {
        get
        {
            if(m_characterStatus == null && Player != null)
            {
                m_characterStatus = Player.GetComponent<CharacterStatus>();
            }
            return m_characterStatus;
        }
    }
    private PlayerEffect m_playerEffect;
    public PlayerEffect m_PlayerEffect
    {
        get
        {
            if(m_playerEffect == null && Player != null)
            {
                m_playerEffect = Player.GetComponent<PlayerEffect>();
            }
            return m_playerEffect;
        }
    }
    private PlayerInput m_PlayerInput;
    /// <summary>
    /// Unlike the other cached components, this one can also be assigned directly. The assigned
    /// value wins until it reads as null, at which point the getter falls back to Player's own
    /// component.
    /// </summary>
    public PlayerInput playerInput
    {
        get
        {
            if(m_PlayerInput == null && Player != null)
            {
                m_PlayerInput = Player.GetComponent<PlayerInput>();
            }
            return m_PlayerInput;
        }
        set
        {
            m_PlayerInput = value;
        }
    }
    //FriendData - 캐릭터 정보가 담겨져 있음
    private FriendData m_friendData;
    public FriendData m_FriendData
    {
        get
        {
            if(m_friendData == null && Player != null)
            {
                m_friendData = Player.GetComponent<FriendData>();
            }
            return m_friendData;
        }
    }
    private PlayerMulti m_playerMulti;
    public PlayerMulti m_PlayerMulti
    {
        get
        {
            if(m_playerMulti == null && Player != null)
            {
                m_playerMulti = Player.GetComponent<PlayerMulti>();
            }
            return m_playerMulti;
        }
    }
	#endregion 

    private BaseJob characterJob;
    /// <summary>
    /// The cache holds only while its e_Job matches the job in the save data. For example, if the
    /// saved job changes after a class change, the next access builds a fresh job object through
    /// JobUtil.GetJob.
    /// </summary>
    public BaseJob CharacterJob
    {
        get
        {
            if(characterJob == null || characterJob.e_Job != SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Job)
            {
                characterJob = JobUtil.GetJob(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Job);
            }

            return characterJob;
        }
    }

    /// <summary>
    /// If other code sets IsTownManagerChangedPosition before a scene loads, OnLevelWasLoaded skips
    /// its own placement for that one load and clears the flag. IsCharManagerChangedPosition is set
    /// here after this class has placed the player.
    /// </summary>
    public bool IsIntro { get; set; }   
    public bool IsTownManagerChangedPosition { get; set; }
    public bool IsCharManagerChangedPosition { get; set; }

    /// <summary>
    /// This list is filled by AniSetting and consumed by the tag-based AnimationAndEffectSetting,
    /// which sets it to null afterwards. AniSetting therefore has to run immediately before every
    /// call of that overload.
    /// </summary>
    List<AnimationClip> characterAnimationList = new List<AnimationClip>();

    // 싱글톤으로 적용시킨다
    void Awake()
    {
        if( instance == null )
        {
            instance = this;
        }
        else if( instance != this )
        {
            // The whole root object holding the duplicate is destroyed, not just this component.
            // The early return keeps a duplicate from going any further.
            Destroy( transform.root.gameObject );
            return;
        }
    }

    void Start()
    {
        // The equipment-change subscription is made only if InventoryManager exists by Start. If
        // it appears later, equipment changes are not mirrored onto the player body.
        if(InventoryManager.IsInatance)
        {
            InventoryManager.Instance.onChangeEquipItem += onChangeEquipItem;
        }

        // These subscriptions are removed in OnDestroy with the same guard, so a destroyed manager
        // is not left receiving beauty-purchase or fade events.
        Protocol.BUY_ALL_BEAUTY.AddEvent(onResponseBeautyBuy);
        LoadingManager.OnFadeInEndEvent += onSceneChangeStart;
    }

    void OnDestroy()
    {
        if(InventoryManager.IsInatance)
        {
            InventoryManager.Instance.onChangeEquipItem -= onChangeEquipItem;
        }

        Protocol.BUY_ALL_BEAUTY.RemoveEvent(onResponseBeautyBuy);
        LoadingManager.OnFadeInEndEvent -= onSceneChangeStart;
    }

    void OnLevelWasLoaded( int level )
    {
        // The character-creation and manager-loading scenes are skipped, so no marker lookup or
        // component re-initialisation happens there.
        if( LoadingManager.loadedLevelName != "Char_Create" && LoadingManager.loadedLevelName != "ManagerLoading" )
        {
            // 플레이어를 해당 위치로 옮긴다.
            GameObject goPlayerPos = GameObject.FindWithTag("PlayerPosition");
            if(goPlayerPos != null)
            {                
                // The player is parented to the marker, its local pose is zeroed, and then it is
                // moved up to the marker's parent. This copies the marker's world position and
                // rotation onto the player and leaves it as a sibling of the marker rather than a
                // child.
                if(!IsTownManagerChangedPosition)
                {
                    Transform parentPos = goPlayerPos.transform;
                
                    PlayerTransform.parent = parentPos;
                    PlayerTransform.localPosition = Vector3.zero;
                    PlayerTransform.localRotation = Quaternion.identity;
                    PlayerTransform.parent = parentPos.parent;
                    IsCharManagerChangedPosition = true;
                }
                // TownManager에서 플레이어 위치를 잡아준 경우(ex 마을에서 퀘스트로 조각상 찾기 or 파티던전 입장)
                else
                {
                    IsTownManagerChangedPosition = false;
                }
                
                // Any AudioListener on the marker object is removed each time the player is placed
                // there.
                AudioListener removeObj = goPlayerPos.GetComponent<AudioListener>() as AudioListener;
                if(removeObj != null)
                {
                    Destroy(removeObj);
                }

				#region 스크립트 변경시 강제 초기화 
                // Player and all four components must exist at this point, or these calls throw.
                // They run after placement, so the components initialise at the new position.
                Player.GetComponent<PlayerAnimation>().Init();
                Player.GetComponent<PlayerEffect>().Init();
                Player.GetComponent<PlayerAttack>().Init();
                Player.GetComponent<PlayerHealth>().Init();
				#endregion 
            }

            // When a StartPosition marker exists, C_RunUp moves the player onto it. This overrides
            // the PlayerPosition placement above, but only for position.
            GameObject specialPlayerPos = GameObject.FindWithTag("StartPosition");
            if(specialPlayerPos != null)
            {
                C_RunUp();
            }
        }
    }
  
    /// <summary>
    /// Subscribed to the fade-in end event, this moves the player far out of view. It stays there
    /// until OnLevelWasLoaded places it on a marker, so a scene with neither marker leaves it at
    /// (-1000, -1000, -1000).
    /// </summary>
    private void onSceneChangeStart()
    {
        if(PlayerTransform != null)
        {   
            //화면이 씬을 다 가릴때까지 나타나지 않도록(스크린 샷 찍힐것을 대비해서)
            PlayerTransform.position = new Vector3(-1000,-1000,-1000);
        }
    }

    void C_RunUp()
    {
        // Both StartPosition and PlayerPosition tagged objects must exist, or the transform access
        // throws.
        Transform endTrans = GameObject.FindWithTag("StartPosition").transform;
        Transform startTrans = GameObject.FindWithTag("PlayerPosition").transform;

        // This reads the cached field directly, not the property. The field is filled by earlier
        // PlayerTransform accesses, such as the placement in OnLevelWasLoaded. Only the position
        // is copied; rotation is kept.
        Transform tfPlayer = CharacterManager.Instance.playerTransform;
        tfPlayer.position = endTrans.position;
    }

    /// <summary>
    /// Equipment change handler. It copies the inventory's equipped items into the player's
    /// FriendData, destroys the current armor subtree (and with it every part linked under it),
    /// re-reads status, and rebuilds the full body through create.
    /// </summary>
    void onChangeEquipItem()
    {
        if(Player)
        {
            FriendData fd = Player.GetComponent<FriendData>();
            if(fd == null)
            {
                return;
            }

            fd.ResetEquipItem();
            fd.EquipItemDic.AddRange<ItemPos, DCharItem>(InventoryManager.Instance.EquipItemDic);
            
            Transform oldArmor = PlayerTransform.FindChild(ArmorObjName);

            if(oldArmor)
            {                
                Destroy(oldArmor.gameObject);
            }

            fd.ReadStatus();
            create(fd);
        }
    }

    /// <summary>
    /// Destroys the player root. A later Player access then falls back to searching by tag.
    /// </summary>
    void onGoToTitle()
    {
        if(Player)
        {
            Destroy(Player);
        }
    }

    /// <summary>
    /// On success, the reply keys map to the new values: "1" is diamonds, "2" is the face id, "3"
    /// is the hair id and "4" is the hair colour byte. The values go into save data first, then
    /// into the player's FriendData, and finally the body is rebuilt.
    /// </summary>
    private void onResponseBeautyBuy(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if(!isSuccess)
        {
            return;
        }

        UserCharacterData userCharacterData = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData;
        SaveDataManager.Instance.SaveData.Dia = sfsObject.GetInt("1");

        userCharacterData.Face = sfsObject.GetInt("2");
        userCharacterData.Hair = sfsObject.GetInt("3");
        userCharacterData.HairColor = sfsObject.GetByte("4");

        if(Player)
        {
            FriendData fd = Player.GetComponent<FriendData>();

            if(fd == null)
            {
                return;
            }

            // The beauty values are pushed into FriendData before the rebuild because create reads
            // fd.Face, fd.Hair and fd.HairColor, not the save data.
            fd.AddBeautyItem(userCharacterData.Face, userCharacterData.Hair, userCharacterData.HairColor, false);

            Transform oldArmor = PlayerTransform.FindChild(ArmorObjName);

            if(oldArmor)
            {
                Destroy(oldArmor.gameObject);
            }

            fd.ReadStatus();
            create(fd);
            
        }
    }

    //FriendData 데이터만 가지고 캐릭터를 만드는 경우
    public FriendData CreatePlayer( PlayerType mPlayerType, IUserinfo userInfo, GameObject goPlayer = null )
    {   
        // A null player type returns null before any object is searched for, created or destroyed.
        if( mPlayerType == null )
        {
            return null;
        }

        // With no object passed in, the object carrying the player type's tag is used. Which
        // branch below runs depends on whether that lookup found anything.
        if(goPlayer == null)
        {
            goPlayer = GameObject.FindWithTag( mPlayerType.Tag );
        }

        FriendData fd = null;

        // For the local player, an existing object keeps its root and components and only the
        // armor subtree is rebuilt. Otherwise a new body is instantiated at the PlayerPosition
        // marker; without that marker the method returns null and creates nothing.
        if(mPlayerType == PlayerType.Player)
        {
            if(goPlayer)
            {                
			#region 아머만 지운다 
                // The lookup goes through PlayerTransform, which is found by the Player tag,
                // rather than through goPlayer. The two match when goPlayer came from the same tag
                // search.
                Transform oldArmor = PlayerTransform.FindChild(ArmorObjName);
                if(oldArmor)
                {
                    Destroy(oldArmor.gameObject);
                }                
			#endregion 
            }
            else
            {
                GameObject startObj = GameObject.FindWithTag("PlayerPosition");
                if(startObj == null)
                {                    
                    return null;
                }
                Transform tfStartPos = startObj.transform;
                
                Vector3 pos = tfStartPos.position;
                Quaternion rot = tfStartPos.rotation;

                // Assigning through the Player setter marks the new object DontDestroyOnLoad and
                // destroys any other object previously held as the player.
                goPlayer = Instantiate(GetCharacters(mPlayerType.PrefabName), pos, rot) as GameObject;
                Player = goPlayer;
                // This uses the same parent-to-marker, zero, re-parent-to-marker's-parent sequence
                // as OnLevelWasLoaded: the new player takes the marker's world pose and ends up as
                // the marker's sibling.
                PlayerTransform.parent = tfStartPos;
                PlayerTransform.localPosition = Vector3.zero;
                PlayerTransform.localRotation = Quaternion.identity;
                PlayerTransform.parent = tfStartPos.parent;
                
                AudioListener removeObj = startObj.GetComponent<AudioListener>() as AudioListener;
                if(removeObj != null)
                {
                    Destroy(removeObj);
                }
            }
        }
        else if(mPlayerType.IsUI || mPlayerType == PlayerType.PlayerView)
        {
            // UI and view characters keep their root object but lose every child. If no object was
            // passed in or found by tag, nothing is created here, and the later GetComponent call
            // needs a non-null object.
            if(goPlayer)
            {   
                foreach( Transform tfChild in goPlayer.transform )
                {
                    Destroy( tfChild.gameObject );
                }
            }
        }
        else if(mPlayerType == PlayerType.SupportPlayer)
        {
            if(goPlayer == null)
            {
                // A new support character is placed one unit along world x from the local player,
                // with the same rotation. This requires PlayerTransform to exist.
                goPlayer = Instantiate(GetCharacters("AI Player"), new Vector3(PlayerTransform.position.x + 1.0f, PlayerTransform.position.y, PlayerTransform.position.z), PlayerTransform.rotation ) as GameObject;
            }
            else
            {   
                List<GameObject> delList = new List<GameObject>();
                foreach( Transform tfChild in goPlayer.transform )
                {
                    // The Status, Emoticon, Dust, Heal Hp and Heal Mp children belong to the root
                    // and survive. Every other child is treated as old body parts and removed
                    // before the rebuild. DestroyFriendCharacter keeps the same set of names.
                    if( tfChild.name != "Status" 
                        && (tfChild.name != "Emoticon" && tfChild.name != "Dust" && tfChild.name != "Heal Hp" && tfChild.name != "Heal Mp"))                     
                    {
                        delList.Add( tfChild.gameObject );
                    }
                }


                foreach (GameObject obj in delList)
                {   
                    Destroy(obj);
                }
            }
        }

        // A FriendData is added if the object has none, so every path that reaches here ends with
        // a FriendData to initialise and return.
        fd = goPlayer.GetComponent<FriendData>();
        if(fd == null)
        {    
            fd = goPlayer.AddComponent<FriendData>();
        }

        // create reads fd.mPlayerType, fd.EquipItemDic and the appearance values, so fd is
        // initialised with the type and user info before the body is built.
        fd.Init(mPlayerType, userInfo);     

        // 실제 캐릭터 입히기
        create(fd);

        return fd;
    }
    
    private void create(FriendData fd)
    {
        Transform tf_Armor;
        Transform tf_Helmet;
        bool isbtl = false;
        
        // isbtl is true only for UIPlayerBtl. It is passed through as isBtl to
        // PlayerType.AniSetting, which picks the starting animation.
        if( fd.mPlayerType == PlayerType.UIPlayerBtl )
        {
            isbtl = true;
        }

        // The armor is built first because every other part links to bones inside it. Without an
        // armor, nothing else is created.
        createArmor(fd, out tf_Armor);
        if(tf_Armor == null)
        {
            Constants.LogError("Armor is Null");
            return;
        }

        createWeapon(fd, tf_Armor);
        // The helmet is created before the hair, and its transform is passed on, because the
        // helmet's first child decides whether hair is shown and which hair prefab variant is
        // used.
        createHelmet(fd, tf_Armor, out tf_Helmet);
        createBag(fd, tf_Armor);
        createShield(fd, tf_Armor);
        createFace(fd, tf_Armor);
        createHair(fd, tf_Armor, tf_Helmet);
        createPet(fd);

        // This runs last so that the layer assignment, job effects and component re-initialisation
        // cover every part already linked under the armor.
        AnimationAndEffectSetting(fd, tf_Armor, isbtl);
    }

    void createArmor(FriendData fd, out Transform tf_Armor)
    {
        // Asset names carry a gender prefix. For example, a male character wearing a costume armor
        // with icon "X" loads "Male_X". Only the costume armor slot is read here; without it,
        // BaseJob.GetClassRule builds the class default name.
        string genderName = (fd.CharacterGender == BaseJob.E_Gender.Man) ? "Male_" : "Female_";
        tf_Armor = null;

        CreateType createType = CreateType.Armor;
        string assetName = (!fd.EquipItemDic.ContainsKey(ItemPos.C_ARMOR)) ? string.Empty : genderName + fd.EquipItemDic[ItemPos.C_ARMOR].mItem.icon;
        if (string.IsNullOrEmpty(assetName))
        {
            assetName = BaseJob.GetClassRule(fd.CharacterJob, genderName, "_Armor");
        }

        GameObject armorObj = create(createType, assetName);

        if (armorObj == null)
        {
            return;
        }

        tf_Armor = armorObj.transform;
    }

    void createWeapon(FriendData fd, Transform tf_Armor)
    {
        // Without a real weapon item there is no weapon model at all, even if a costume weapon is
        // equipped.
        CreateType createType = CreateType.WeaponRight;

        if( fd.mWeaponItemInfo == null )
        {   
            return;
        }

        string assetName;
        ItemType itemType = fd.mWeaponItemInfo.mItem.item_type;

        // A costume weapon takes a category prefix from the real weapon's type; for example, a
        // STAFF with costume icon "Y" gives "Stf_Y". In this case the create type stays
        // WeaponRight even for a katar, so a costume katar is placed on hand links rather than
        // forearm links.
        if (fd.EquipItemDic.ContainsKey(ItemPos.C_WEAPON))
        {
            assetName = getCostumeWeaponFrontCat(itemType) + fd.EquipItemDic[ItemPos.C_WEAPON].mItem.icon;
        }
        else
        {
            assetName = fd.mWeaponItemInfo.mItem.icon;
            if (itemType==ItemType.KATAR)
            {
                createType = CreateType.WeaponRight_Katar;
            } 
        }

        GameObject weaponObj = create(createType, assetName);
       
        if( weaponObj )
        {
            Transform tfWeapon = weaponObj.transform;

            objLinkSetting(tf_Armor, tfWeapon, createType.LinkName);
            
            // The enchant effect is added before the second copy is made. Instantiate copies the
            // whole hierarchy, so a claw or katar copy also carries the effect.
            makeWeaponEffect(tfWeapon, fd.mWeaponItemInfo);
            if(itemType == ItemType.CLAW || itemType == ItemType.KATAR)
            {
                GameObject weapon2Obj = Instantiate( weaponObj ) as GameObject;
                tfWeapon = weapon2Obj.transform;
                // The copy uses the left-side create type that matches the right one, so a katar
                // copy goes to the left forearm link and a claw copy to the left hand link.
                createType = (createType != CreateType.WeaponRight_Katar) ? CreateType.WeaponLeft : CreateType.WeaponLeft_Katar;
                weapon2Obj.name = createType.ChildName;
                objLinkSetting(tf_Armor, tfWeapon, createType.LinkName);
                                
                Vector3 scale = tfWeapon.localScale;
                // The copy is mirrored by negating one scale axis. A katar flips z and other
                // weapons flip x, so a scale of (1,1,1) becomes (1,1,-1) or (-1,1,1).
                if (createType == CreateType.WeaponLeft_Katar)
                {
                    scale.z = scale.z * -1;                    
                }
                else
                {
                    scale.x = scale.x * -1;                    
                }
                
                tfWeapon.localScale = scale;
            }
        }
    }

    void createHelmet(FriendData fd, Transform tf_Armor, out Transform tf_Helmet)
    {
        string genderName = (fd.CharacterGender == BaseJob.E_Gender.Man) ? "Male_" : "Female_";

        tf_Helmet = null;
        CreateType createType = CreateType.Helmet;
        // With no costume helmet the name is empty, so create returns null without logging and
        // tf_Helmet stays null. Hair then uses its base style.
        string assetName = (!fd.EquipItemDic.ContainsKey(ItemPos.C_HELMET)) ? string.Empty : genderName + fd.EquipItemDic[ItemPos.C_HELMET].mItem.icon;

        GameObject helmetObj = create(createType, assetName);
        
        if( helmetObj )
        {
            objLinkSetting(tf_Armor, helmetObj.transform, createType.LinkName);
            tf_Helmet = helmetObj.transform;
        }
    }

    void createBag(FriendData fd, Transform tf_Armor)
    {
        CreateType bagCreateType = CreateType.Bag;
        string itemName = (!fd.EquipItemDic.ContainsKey(ItemPos.C_BAG)) ? string.Empty : fd.EquipItemDic[ItemPos.C_BAG].mItem.icon;
        GameObject objBag = create(CreateType.Bag, itemName);

        Transform tf_BagLink;

        // Only a link subtree (mantle, then wing, then back, as found by getBagLinkTransform) is
        // moved onto the armor's bag link. The rest of the bag instance is destroyed afterwards.
        if (objBag && CustomizeManager.FindChildWithName(tf_Armor, bagCreateType.LinkName, out tf_BagLink))
        {
            Transform tf_BagLinkObj = getBagLinkTransform(objBag.transform);

            if (tf_BagLinkObj != null)
            {
                tf_BagLinkObj.parent = tf_BagLink;
                tf_BagLinkObj.localPosition = Vector3.zero;
                tf_BagLinkObj.localRotation = Quaternion.identity;

                Destroy(objBag);
                objBag = tf_BagLinkObj.gameObject;
            }
        
        }
    }

    void createShield(FriendData fd, Transform tf_Armor)
    {
        CreateType createType = CreateType.Shield;
        string assetName = (!fd.EquipItemDic.ContainsKey(ItemPos.SHIELD)) ? string.Empty : fd.EquipItemDic[ItemPos.SHIELD].mItem.icon;
        GameObject shieldObj = create(createType, assetName);
        
        if( shieldObj )
        {
            objLinkSetting(tf_Armor, shieldObj.transform, createType.LinkName);
        }
    }

    // 얼굴 만들기
    void createFace(FriendData fd, Transform tf_Armor)
    {
        CreateType createType = CreateType.Face;

        string faceName;
        string faceTextureName;
        // The face item's icon names the texture, and the prefab name is that icon with its last
        // character replaced by "0". For example, icon "F_12" loads prefab "F_10" with texture
        // "F_12". A missing item falls back to the job's default face name and logs the id.
        Item item = ItemDataManager.Instance.GetItem(fd.Face);
        if (item == null)
        {
            faceTextureName = BaseJob.GetDefaultFaceName(fd.CharacterJob, fd.CharacterGender);
            Constants.LogError("Face 아이템 데이터를 찾을 수 없습니다: ", fd.Face);
        }
        else
        {
            faceTextureName = item.icon;
        }
        // The name must be at least one character long, or Remove throws.
        faceName = faceTextureName.Remove(faceTextureName.Length - 1) + "0";

        GameObject faceObj = create(createType, faceName, faceTextureName);
        
        if( faceObj )
        {
            objLinkSetting(tf_Armor, faceObj.transform, createType.LinkName);
        }
    }

    void createHair(FriendData fd, Transform tf_Armor, Transform tf_Helmet)
    {
        CreateType createType = CreateType.Hair;

        string hairName;
        string hairTextureName;
        Item item = ItemDataManager.Instance.GetItem(fd.Hair);
        // A HairColor of -1 stands for "use the job default". The colour replaces the last
        // character of the hair name to form the texture name; for example, hair "H_21" with
        // colour 4 gives texture "H_24", and colour 12 gives "H_212".
        int hairColor = (fd.HairColor != -1) ? fd.HairColor : BaseJob.GetDefaultHairColor(fd.CharacterJob, fd.CharacterGender);
        if (item == null)
        {
            hairName = BaseJob.GetDefaultHairName(fd.CharacterJob, fd.CharacterGender);
            Constants.LogError("Hair 아이템 데이터를 찾을 수 없습니다: ", fd.Hair);
        }
        else
        {
            hairName = item.icon;
        }
        
        hairTextureName = hairName.Remove(hairName.Length - 1) + hairColor;

        // The helmet's first child decides the hair rule. "None" returns with no hair created,
        // "Normal" keeps the name, and any other child name such as "Short" turns "H_21" into the
        // prefab "H_21_Short". The texture name is unaffected by this suffix.
        if (tf_Helmet != null && tf_Helmet.childCount > 0)
        {
            string helmetChildName = tf_Helmet.GetChild(0).name;

            if (helmetChildName == NoneHair)
            {
                return;
            }
            else if (helmetChildName != NormalHair)
            {
                hairName = hairName + "_" + helmetChildName;
            }
        }

        GameObject hairObj = create(createType, hairName, hairTextureName);
        
        if( hairObj )
        {            
            objLinkSetting(tf_Armor, hairObj.transform, createType.LinkName);
        }
    }

    void createPet(FriendData fd)
    {
        // Pets are skipped when there is no PetManager, no FriendData, or a UI or view character.
        if( PetManager.Instance == null )
        {
            return;
        }
        if( fd == null
            || fd.mPlayerType.IsUI
            || fd.mPlayerType == PlayerType.PlayerView )
        {
            return;
        }

        // Pets are shown when town graphics are at MID or above, outside towns, or for the local
        // player. In any other case pet state is left untouched. The second DestroyPet argument is
        // true for everyone except the local player.
        if( OptionManager.Instance.TownGraphicMode >= EnumGraphicMode.MID
            || LoadingManager.LevelIsTown == false
            || fd.mPlayerType == PlayerType.Player )
        {
            if( fd.GetEquipPet() != null )
            {
                PetManager.Instance.CreatePet( fd );
            }
            else
            {
                PetManager.Instance.DestroyPet( fd.CharacterID, !(fd.mPlayerType == PlayerType.Player));
            }
        }
    }

    /// <summary>
    /// This is the shared loader for the FriendData-based builders. The prefab path is
    /// createType.Path plus the name, and an empty name returns null without logging, which is how
    /// an empty equipment slot flows through the callers.
    /// </summary>
    private GameObject create(CreateType createType, string prefabName, string textureName = null)
    {
        if(createType == null)
        {
            Constants.LogError("CreateType is Null");
            return null;
        }
        if (string.IsNullOrEmpty(prefabName))
        {
            return null;
        }

        GameObject prefab = Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>(createType.Path + prefabName);

        if (prefab == null)
        {
            Constants.LogError( "프리팹을 찾을 수 없습니다: ", prefabName );
            return null;
        }
        
        GameObject instanceObj = Instantiate( prefab ) as GameObject;

        // Renaming to ChildName lets later lookups, such as FindChild or objDestroy, find the part
        // by a fixed name whatever prefab it came from.
        if (!string.IsNullOrEmpty(createType.ChildName))
        {
            instanceObj.name = createType.ChildName;
        }

        if (!string.IsNullOrEmpty(textureName))
        {
            // The texture path is the create type's path plus "Textures/" plus the texture name.
            // It is applied to the first Renderer found in the children through .material, which
            // in Unity gives that renderer its own material instance.
            Texture texture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(createType.Path + "Textures/" + textureName);
            if (texture != null)
            {
                Renderer renderer = instanceObj.GetComponentInChildren<Renderer>();
                if (renderer == null)
                {
                    Constants.LogError("Not Find Renderer");
                }
                else
                {
                    renderer.material.mainTexture = texture;
                }
            }
            else
            {
                Constants.LogError("Face 텍스처를 찾을 수 없습니다: ", prefabName, " ", textureName);
            }
        }

        return instanceObj;
    }

    // 클래스 별로 코스튬 무기 fileName 앞에 있는 카테고리를 구분 시켜준다.
    string getCostumeWeaponFrontCat(ItemType itemType)
    {
        // KATAR and CLAW share the "Clw_" prefix. An unknown type logs and returns an empty
        // prefix, so the asset name becomes the bare costume icon.
        if (itemType == ItemType.ONEHAND_SWORD)
        {
            return "Ohs_";
        }
        else if (itemType == ItemType.TWOHAND_SWORD)
        {
            return "Ths_";
        }
        else if (itemType == ItemType.STAFF)
        {
            return "Stf_";
        }
        else if (itemType == ItemType.SPEAR)
        {
            return "Spr_";
        }
        else if (itemType == ItemType.KATAR)
        {
            return "Clw_";
        }
        else if (itemType == ItemType.CLAW)
        {
            return "Clw_";
        }
        else
        {
            Constants.LogError("정의되지 않은 아이템입니다.");
            return string.Empty;
        }
    }

    private void makeWeaponEffect(Transform tf_Weapon, DCharItem weaponItemInfo)
    {
        if(tf_Weapon == null)
        {
            return;
        }

        if(weaponItemInfo == null)
        {
            return;
        }

        // Weapons below upgrade 5 get no effect. The effect name is built as "EF_Enchant_", a
        // two-digit grade group and an upgrade tier; for example, a B-group weapon at upgrade 8
        // gives "EF_Enchant_03_02".
        if(weaponItemInfo.upgrade < 5)
        {
            return;
        }

        StringBuilder effectName = new StringBuilder();
        Transform tfEffectBasicLink;
        
        // The weapon prefab must contain an EF_Enchant child to serve as the mount point. Weapons
        // without one get no effect at any upgrade.
        if (CustomizeManager.FindChildWithName(tf_Weapon, "EF_Enchant", out tfEffectBasicLink))
        {
            effectName.Append("EF_Enchant_");
        }
        else
        {
            return;
        }

        int grade = 0;
        // Grade groups map D→1, C→2, B→3 and A→4, with N, S and H all at 5. An unknown group logs
        // and keeps 0, so the name gets "00_".
        switch( ItemGradeUtil.GetGradeGroup( weaponItemInfo.mItem.item_grade ) )
        {
        case E_ItemGradeGroup.D_GROUP:
            grade = 1; break;
        case E_ItemGradeGroup.C_GROUP:
            grade = 2; break;
        case E_ItemGradeGroup.B_GROUP:
            grade = 3; break;
        case E_ItemGradeGroup.A_GROUP:
            grade = 4; break;
        case E_ItemGradeGroup.N_GROUP:
        case E_ItemGradeGroup.S_GROUP:
        case E_ItemGradeGroup.H_GROUP:
            grade = 5; break;
        default:
            Constants.LogError( "정의되지 않은 등급입니다: ", weaponItemInfo.mItem.item_grade );
            break;
        }
        
        // "{0:00}" pads the grade to two digits, for example 3 becomes "03_". The resulting string
        // contains no braces, so passing it to AppendFormat appends it unchanged.
        effectName.AppendFormat( string.Format( "{0:00}_", grade ) );

        // Upgrade tiers are: 5–6 gives "01", 7–9 gives "02", and 10 or higher gives "03". The
        // inner return is reached only if the earlier guard at 5 were removed.
        if(weaponItemInfo.upgrade >= 7)
        {
            if(weaponItemInfo.upgrade >= 10)
            {
                effectName.Append("03");
            }
            else
            {
                effectName.Append("02");               
            }
        }
        else
        {
            if( weaponItemInfo.upgrade >= 5)
            {                
                effectName.Append("01");
            }
            else
            {
                return;
            }
        }

        // The effect is instantiated under the EF_Enchant child with a zeroed local pose and unit
        // scale. An effect name with no matching asset adds nothing and logs nothing.
        GameObject obj = Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>("Public/Effect/" + effectName.ToString());

        if(obj != null)
        {
            obj = Instantiate(obj) as GameObject;
            Transform EffectTr = obj.transform;
            EffectTr.parent = tfEffectBasicLink;
            EffectTr.localPosition = Vector3.zero;
            EffectTr.localRotation = Quaternion.identity;
            EffectTr.localScale = Vector3.one;
        }
    }


    Transform getBagLinkTransform(Transform tfObj)
    {
        Transform tfResult;

        // Back-item prefabs are searched for a mantle link first, then a wing link, then a back
        // link, and the first match is returned. null means the prefab has no attachable subtree.
        if (CustomizeManager.FindChildWithName(tfObj, CreateType.Mantle.LinkName, out tfResult))
        {
            return tfResult;
        }
        
        if (CustomizeManager.FindChildWithName(tfObj, CreateType.Wing.LinkName, out tfResult))
        {
            return tfResult;
        }

        if (CustomizeManager.FindChildWithName(tfObj, CreateType.BackPack.LinkName, out tfResult))
        {
            return tfResult;
        }

                               
        return null;
    }

    public List< AnimationClip > LoadCharacterAnimation(BaseJob.E_AnimationMode aniMode, BaseJob.E_Gender gender)
    {
        // The clip list is built from three bundles for the class family: its common bundle, its
        // weapon-specific bundle and its gender-specific bundle. The shared common bundle is
        // always added at the end. For example, a female in ThiClawAndKatar mode gets ThiefCommon,
        // ThiefClaw, ThiefFemaleClaw and then Common. A mode with no case gets only the shared
        // common clips.
        List< AnimationClip > baseAniList = new List< AnimationClip >();

        switch(aniMode)
        {
            case BaseJob.E_AnimationMode.FigHand:
            {
                baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterCommon));
                baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterHand));

                if (gender == BaseJob.E_Gender.Man )
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterMaleHand));
                }
                else
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterFemaleHand));
                }
            }
            break;

            case BaseJob.E_AnimationMode.FigOneHand:
            {
                baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterCommon));
                baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterOneHand));

                if (gender == BaseJob.E_Gender.Man)
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterMaleOneHand));
                }
                else
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterFemaleOneHand));
                }
            }
        	break;

            case BaseJob.E_AnimationMode.FigTwoHand:
            {
                baseAniList.AddRange( loadAllAnimation( Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterCommon));
                baseAniList.AddRange( loadAllAnimation( Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterTwoHand));

                if (gender == BaseJob.E_Gender.Man)
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterMaleTwoHand));
                }
                else
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterFemaleTwoHand));
                }
            }
        	break;

            case BaseJob.E_AnimationMode.MagHand:
            {
                baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation2_MagicianCommon));
                baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation2_MagicianHand));

                if (gender == BaseJob.E_Gender.Man)
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation2_MagicianMaleHand));
                }
                else
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation2_MagicianFemaleHand));
                }
            }
        	break;

            case BaseJob.E_AnimationMode.MagSttafAndSpear:
            {
                baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation2_MagicianCommon));
                baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation2_MagicianStaff));

                if (gender == BaseJob.E_Gender.Man)
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation2_MagicianMaleStaff));
                }
                else
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation2_MagicianFemaleStaff));
                }
            }
	        break;

            case BaseJob.E_AnimationMode.ThiHand:
            {
                baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation3_ThiefCommon));
                baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation3_ThiefHand));

                if (gender == BaseJob.E_Gender.Man)
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation3_ThiefMaleHand));
                }
                else
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation3_ThiefFemaleHand));
                }
            }
        	break;

            case BaseJob.E_AnimationMode.ThiClawAndKatar:
            {                
                baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation3_ThiefCommon));
                baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation3_ThiefClaw));

                if (gender == BaseJob.E_Gender.Man)
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation3_ThiefMaleClaw));
                }
                else
                {
                    baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation3_ThiefFemaleClaw));
                }
            }
            break;
        }

        baseAniList.AddRange(loadAllAnimation(Constants.AssetBundle.AssetBundleNames.PublicAnimation0_Common));

        return baseAniList;
    }

    AnimationClip[] loadAllAnimation(Constants.AssetBundle.AssetBundleNames bundleName)
    {
        // All AnimationClip assets in the named bundle are returned as one array.
        AnimationClip[] clipList = Singleton<BundlePatchManager>.Instance.ResourcesLoadAll< AnimationClip >( bundleName );
        return clipList;
    }

    public bool ChangeItem(FriendData fd, string itemName, ItemType type, bool isCostumeWeapon = false)
    {
        bool isChange = true;
        // AniSetting refreshes the shared clip list here, but the change methods below finish with
        // the FriendData overload of AnimationAndEffectSetting, which builds its own clip list.
        AniSetting(fd);

        // The character must already have an armor child. Every branch uses it, and armor.parent
        // at the end needs it to be non-null.
        Transform armor = fd.transform.FindChild(ArmorObjName);

        if (type.mItemPos == ItemPos.WEAPON)
        {
            isChange = changeWeapon(armor, fd, itemName, type);
        }
        else if (type.mItemPos == ItemPos.SHIELD)
        {
            isChange = changeShield(armor, fd, itemName);
        }
        else if (type.mItemPos == ItemPos.ARMOR || type.mItemPos == ItemPos.C_ARMOR)
        {
            // Replacing the armor re-links the existing weapons, so their type is needed to choose
            // hand or forearm links. It is read from the inventory's real weapon. When a costume
            // weapon is equipped, KATAR is treated as CLAW so the models go on the hand links.
            ItemType checkWeaponType = null;
            if (InventoryManager.Instance.EquipItemDic.ContainsKey(ItemPos.WEAPON))
            {
                checkWeaponType = InventoryManager.Instance.EquipItemDic[ItemPos.WEAPON].mItem.item_type;
            }

            if (isCostumeWeapon && checkWeaponType == ItemType.KATAR)
            {
                checkWeaponType = ItemType.CLAW;
            }

            isChange = changeArmor(armor, fd, itemName, checkWeaponType);
        }	
        else if (type.mItemPos == ItemPos.C_WEAPON)
        {
            // A costume weapon with a name gets the category prefix of the real weapon. The real
            // weapon's type is then used so that changeWeapon's WEAPON-position check passes. With
            // no real weapon, the job's default weapon type is used.
            if(InventoryManager.Instance.EquipItemDic.ContainsKey(ItemPos.WEAPON))
            {
                Item weaponItem = InventoryManager.Instance.EquipItemDic[ItemPos.WEAPON].mItem;
                if( string.IsNullOrEmpty( itemName ) == false )
                {
                    itemName = getCostumeWeaponIcon( weaponItem.item_type, itemName );
                }
                type = weaponItem.item_type;
            }
            else
            {
                type = CharacterJob.DefaultWeaponType;
            }

            // Costume weapons always use the claw layout, so KATAR becomes CLAW here. The costume
            // model is placed on hand links, not forearm links.
            if(type == ItemType.KATAR)
            {
                type = ItemType.CLAW;
            }

            isChange = changeWeapon(armor, fd, itemName, type);
        }
        else if (type.mItemPos == ItemPos.C_HELMET)
        {            
            isChange = changeHelmet(armor, fd, itemName);
        }
        else if (type.mItemPos == ItemPos.C_BAG)
        {
            isChange = changeMantle(armor, fd, itemName);
        }
        else if( type.mItemPos == ItemPos.PET )
        {
        }
        else if(type.IsBeauty)
        {
            // A hair change through this path uses the job's default colour rather than the
            // character's stored colour; ChangeBeauty is the route that passes an explicit colour.
            if(type == ItemType.HAIR)
            {
                int tempColor = BaseJob.GetDefaultHairColor(CharacterJob.e_Job, fd.CharacterGender);
                isChange = changeHair(armor, fd, itemName, tempColor);
            }
            else if(type == ItemType.FACE)
            {
                isChange = changeFace(armor, fd, itemName);
            }
            else
            {
                isChange = false;
            }
        }

        // The layer is set on the armor's parent. The old armor Transform is still readable in
        // this frame, and any new armor has been parented to the same FriendData object, so the
        // new parts receive the player type's layer.
        SetLayerRecursively(armor.parent, fd.mPlayerType.Layer, null);

        if (!isChange)
        {
            Constants.LogError("아이템 변경에 실패하였습니다: ", itemName);
        }
        return isChange;
    }

    public bool ChangeBeauty(FriendData fd, string itemName, string hairName, int color, ItemType type)
    {
        Transform armor = fd.transform.FindChild(ArmorObjName);
        // HAIR and DYE both rebuild the hair with the given hair name and colour. A DYE therefore
        // needs the current hair name as hairName. Every other type goes through ChangeItem.
        if (type == ItemType.HAIR || type == ItemType.DYE)
        {
            if (!changeHair(armor, fd, hairName, color))
            {
                Constants.LogError("아이템 변경에 실패하였습니다: ", itemName);
                return false;
            }

            SetLayerRecursively(armor.parent, fd.mPlayerType.Layer, null);
            return true;
        }

        return ChangeItem(fd, itemName, type, false);
    }

    void CreateCharacter(string tag, int layer, bool isUI = false, bool isIdle = true, FriendData fd = null)
    {
        // This is a thin wrapper that passes no target object, so createCharacter locates the
        // target by tag.
        createCharacter(tag, layer, isUI, isIdle, fd, null);        
    }

    public void CreateCharacterWithFriendData(GameObject goPlayer, bool isIdle, bool isUI, int? layer = null)
    {   
        if(goPlayer == null)
        {
            Constants.LogError("오브젝트가 없거나 FriendData가 존재하지 않습니다.");
            return;
        }
        // With no explicit layer, the "PlayerUI" layer is used for UI characters and "Player"
        // otherwise. NameToLayer returns -1 for an unknown name, which createCharacter maps to 0.
        int tempLayer = (layer != null) ? layer.Value : LayerMask.NameToLayer( ((isUI) ? "PlayerUI" : "Player" ) ) ;
        FriendData fd = goPlayer.GetComponent<FriendData>();

        CreateCharacterWithFriendData(goPlayer, fd, isIdle, isUI, tempLayer);
    }

    void CreateCharacterWithFriendData(GameObject goPlayer, FriendData fd, bool isIdle, bool isUI, int layer, string tag = null, bool isAppear = true)
    {   
        if(goPlayer == null)
        {
            Constants.LogError("오브젝트가 없거나 FriendData가 존재하지 않습니다.");
            return;
        }

        // Every child of the target is destroyed before the rebuild, including any non-body
        // children.
        foreach( Transform tfChild in goPlayer.transform )
        {
            Destroy( tfChild.gameObject );
        }

        // With FriendData, the body is built from its data. Without it, createCharacter rebuilds
        // from the inventory and save data of the local user.
        if(fd != null)
        {            
            // AniSetting must precede the tag-based AnimationAndEffectSetting below, which
            // consumes and clears the shared clip list.
            AniSetting(fd);
            
            GameObject armor;

            characterCreateAndSetting(out armor, fd.CharacterGender, fd.CharacterJob, fd);

            Transform tfArmor = armor.transform;

            AnimationAndEffectSetting(tfArmor, fd.CharacterJob, tag, layer, isUI, isIdle, fd, goPlayer, isAppear);
        }
        else
        {
            createCharacter(tag, layer, isUI, isIdle, fd, goPlayer);
        }
    }

    public void CreateAIPlayer(out FriendData fd, out GameObject aiPlayer, bool isSupport = true)
    {
        // This is the first half of a two-step setup. It clears the old partner's body parts, then
        // reuses or spawns the partner root. CreateAIPlayerNext builds the body afterwards from
        // fd, so fd must hold the partner's gender, job and equipment by then.
        DestroyFriendCharacter();
        aiPlayer = GameObject.FindWithTag("AIPlayer");
        // 기존에 동료가 없을때 인스턴스 생성
        if(aiPlayer == null)
        {
            GameObject goPrefab = (isSupport) ? GetCharacters("AI Player") : GetCharacters("AI Player PvP");
            // Support partners spawn one unit along world x from the player, and PvP opponents
            // spawn three units away.
            float offsetX = (isSupport) ? 1.0f : 3.0f;
            aiPlayer = Instantiate(goPrefab, new Vector3(PlayerTransform.position.x + offsetX, PlayerTransform.position.y, PlayerTransform.position.z), PlayerTransform.rotation ) as GameObject;
        }

        fd = aiPlayer.GetComponent<FriendData>();
        if(fd == null)
        {
            fd = aiPlayer.AddComponent<FriendData>();
        }
        
        fd.IsSupport = isSupport;
    }

    public void CreateAIPlayerNext(FriendData fd, GameObject aiPlayer)
    {        
        // The partner prefab must carry CharacterStatus and PlayerAI. The AI mode follows the
        // IsSupport flag set in CreateAIPlayer.
        aiPlayer.GetComponent<CharacterStatus>().ReadStatus(true);
        PlayerAI aiPlayerAI = aiPlayer.GetComponent<PlayerAI>();
        aiPlayerAI.e_AIMode = (fd.IsSupport) ? PlayerAI.E_AIMode.PlayerSupport : PlayerAI.E_AIMode.PlayerFight;

        GameObject armor = null;

        AniSetting(fd);
        characterCreateAndSetting(out armor, fd.CharacterGender, fd.CharacterJob, fd);
        Transform tfArmor = armor.transform;
        // The armor is parented here, and then again by AnimationAndEffectSetting, whose
        // FriendData branch finds the root by the "AIPlayer" tag. The root must carry that tag or
        // this manual parenting is the only one applied.
        tfArmor.parent = aiPlayer.transform;
        tfArmor.localPosition = Vector3.zero;
        tfArmor.localRotation = Quaternion.identity;
        tfArmor.localScale = Vector3.one;
        
        // The UI flag false and idle flag false send this call into the FriendData branch, which
        // initialises movement, attack, health and job effects for the partner.
        AnimationAndEffectSetting(tfArmor, fd.CharacterJob, "AIPlayer", LayerMask.NameToLayer("Player"), false, false, fd);
        
        // Unlike the multiplayer paths, the partner's pet is created or destroyed regardless of
        // the graphics setting.
        if( fd.GetEquipPet() != null )
        {
            PetManager.Instance.CreatePet( fd );
        }
        else
        {
            PetManager.Instance.DestroyPet( fd.CharacterID, true );
        }
    }

    // 멀티 플레이나 관전 모드에서 사용
    public void CreateMultiPlayer(out FriendData fd, out GameObject multiPlayer, Vector3 local, Quaternion quat, string tag = "Multi Player", bool isSupport = false)
    {
        // The prefab is looked up by the tag string, for example "Multi Player". It must already
        // carry a FriendData, because none is added here.
        multiPlayer = Instantiate(GetCharacters(tag), local, quat) as GameObject;
        fd = multiPlayer.GetComponent<FriendData>();
        fd.IsSupport = isSupport;
    }

    public void CreateMultiPlayerNext(FriendData fd, GameObject multiPlayer, string tag = "Multi Player")
    {
        AniSetting(fd);

        GameObject armor;

        characterCreateAndSetting(out armor, fd.CharacterGender, fd.CharacterJob, fd);
        Transform tfArmor = armor.transform;
        // The armor is parented by hand because the "Multi Player" branch of
        // AnimationAndEffectSetting only initialises animation and layers and does not re-parent.
        tfArmor.parent = multiPlayer.transform;
        tfArmor.localPosition = Vector3.zero;
        tfArmor.localRotation = Quaternion.identity;
        tfArmor.localScale = Vector3.one;
        
        AnimationAndEffectSetting(tfArmor, fd.CharacterJob, tag, LayerMask.NameToLayer("Player"), false, true, fd, multiPlayer);


        // Other players' pets are handled only when town graphics are at MID or above; below that,
        // pet state is left as it is.
        if(OptionManager.Instance.TownGraphicMode >= EnumGraphicMode.MID)
        {
            if( fd.GetEquipPet() != null )
            {
                PetManager.Instance.CreatePet( fd );
            }
            else
            {
                PetManager.Instance.DestroyPet( fd.CharacterID, false );
            }
        }
    }

    public void CreateMultiPlayerNexting(FriendData fd, PlayerMulti multi, string tag = "Multi Player")
    {
       
        // Status is re-read only for tags other than "Multi Player".
        if(tag != "Multi Player")
        multi.GetComponent<CharacterStatus>().ReadStatus(true);

        GameObject armor = null;

        // The body is built under the FriendData's own object, and the name, emoticon status and
        // emoticon objects are switched on before animation setup.
        GameObject multiPlayer = fd.gameObject;

        AniSetting(fd);
        characterCreateAndSetting(out armor, fd.CharacterGender, fd.CharacterJob, fd);
        Transform tfArmor = armor.transform;
        tfArmor.parent = multiPlayer.transform;
        tfArmor.localPosition = Vector3.zero;
        tfArmor.localRotation = Quaternion.identity;
        tfArmor.localScale = Vector3.one;

        multi.SetActiveCharNameGO(true);
        multi.SetActiveEmoticonStatusGO(true);
        multi.SetActiveEmoticonGO(true);
        AnimationAndEffectSetting(tfArmor, fd.CharacterJob, tag, LayerMask.NameToLayer("Player"), false, true, fd, multiPlayer);

        if(OptionManager.Instance.TownGraphicMode >= EnumGraphicMode.MID)
        {
            if( fd.GetEquipPet() != null )
            {
                PetManager.Instance.CreatePet( fd );
            }
            else
            {
                PetManager.Instance.DestroyPet( fd.CharacterID, false );
            }
        }
    }

    public void DestroyMultiPlayerCharacter(FriendData fd)
    {
        // Only the armor subtree is removed, so the multiplayer root and its components stay for a
        // later rebuild.
        Transform tfArmor = fd.transform.FindChild(ArmorObjName);
        if(tfArmor != null)
        {
            DestroyCharacterRoot(tfArmor.gameObject);
        }
    }

    public void DestroyMultiPlayer(FriendData fd)
    {
        DestroyCharacterRoot(fd.gameObject);
    }

    public void PlayerPause(bool isStop = true)
    {
        if(Player)
        {
            // The Player getter runs first, so the field is filled before use. The player must
            // have a PlayerMovement component.
            player.GetComponent<PlayerMovement>().isControllable = !isStop;
        }
    }

    public void GamePause(bool isStop = true)
    {
        // 연출 중에는 멈추지 않는다.
        if (Script.GameSystem.Manager.LoadingManager.loadedLevelName.Contains("Direction"))
        {
            return;
        }
        if (LoadingManager.LevelIsRaid)
        {
            return;
        }
        GCCollect.Collect();
        EnemyPause(isStop);        
        PlayerPause(isStop);
        StageManager.Instance.TimePause = isStop;
        
        // 살아 있으면 중단 시킨다.
        if(GameObject.FindWithTag( "AIPlayer" ) != null)
        {
            PlayerAI aiplayerAI = GameObject.FindWithTag( "AIPlayer" ).GetComponent<PlayerAI>();
            
            if(aiplayerAI != null)
            {               
                if(isStop)
                {
                    aiplayerAI.StopAI();
                }
                else
                {
                    aiplayerAI.Init(false);
                }
            }
        }
    }

    public void EnemyPause(bool isStop)
    {
        // Enemies are paused only when an EnemyManager instance exists.
        if(EnemyManager.Instance != null)
        {
            EnemyManager.Instance.EnemyAllStop(isStop);
        }
    }

    /// <summary>
    /// The four loaders below differ only in the root folder they prepend: Public/Characters for
    /// bodies, faces and hair, Public/Item for weapons, shields and back items, and Public/Effect
    /// for effects.
    /// </summary>
    public GameObject GetCharacters(string prefabName)
    {
        return Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>("Public/Characters/" + prefabName);
    }

    public Texture GetCharactersTexture(string prefabName)
    {
        return Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>("Public/Characters/" + prefabName);
    }

    public GameObject GetItems(string prefabName)
    {
        return Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>("Public/Item/" + prefabName);
    }

    public GameObject GetEffects(string prefabName)
    {
        return Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>("Public/Effect/" + prefabName);
    }

    void DestroyFriendCharacter()
    {
        GameObject friend = GameObject.FindWithTag("AIPlayer");
        
        if(friend)            
        {
            //parent Object의 모든 자식을 Clear
            List< GameObject > list = new List< GameObject >();
            
            foreach( Transform tfChild in friend.transform )
            {
                // The same five root children as in CreatePlayer's support branch are kept, so the
                // partner's status and emoticon objects survive a body rebuild.
                if( tfChild.name != "Status"
                    && tfChild.name != "Emoticon"
                    && tfChild.name != "Dust"
                    && tfChild.name != "Heal Hp"
                    && tfChild.name != "Heal Mp" )
                list.Add( tfChild.gameObject );
            }

            foreach (GameObject targetChild in list)
                Destroy(targetChild);
        }
    }

    void DestroyCharacter(string tag)
    {
        // Every child of the tagged object is removed; the tagged object itself stays.
        GameObject parent = GameObject.FindWithTag(tag);

        if(parent)
        {
            //parent Object의 모든 자식을 Clear
            List< GameObject > list = new List< GameObject >();
            
            foreach( Transform tfChild in parent.transform )
            {
                list.Add( tfChild.gameObject );
            }
            
            foreach (GameObject targetChild in list)
                Destroy(targetChild);
                                    
        }
    }

    void DestroyCharacterRoot(GameObject character)
    {
        if(character)
        {
            Destroy(character);
        }
    }

    /// <summary>
    /// For the player only the armor subtree is removed, so components on other children survive.
    /// For any other object every child is removed. A null object does nothing.
    /// </summary>
    void DestroyCharacter(GameObject character, bool isPlayer = false)
    {
        if(character)
        {
            if(isPlayer)
            {
                Transform tfArmor = character.transform.FindChild(ArmorObjName);
                if(tfArmor)
                {                
                    Destroy(tfArmor.gameObject);
                }
            }
            
            else
            {
                //parent Object의 모든 자식을 Clear
                List< GameObject > list = new List< GameObject >();
                
                foreach( Transform tfChild  in character.transform )
                {
                    list.Add( tfChild.gameObject );
                }
                
                foreach (GameObject targetChild in list)                
                    Destroy(targetChild);
                
            }
        }
    }

    void characterCreateAndSetting(out GameObject armor, BaseJob.E_Gender e_gender, BaseJob.E_Job e_class, FriendData fd = null)
    {
        GameObject helmet = null;
        GameObject face;
        GameObject weapon;
        GameObject mantle;
        GameObject hair;
        GameObject shield;

        // This is the job's default weapon type, not the equipped weapon's type. It decides which
        // links weaponTypeSetting uses. When a costume weapon was used (createWeapon returns
        // true), a KATAR default becomes CLAW so the costume model goes on hand links.
        ItemType defaultItemType = (fd != null ) ? fd.CharacterBaseJob.DefaultWeaponType : CharacterJob.DefaultWeaponType;
        // 아머 객체생성

		#region Armor 
        createArmor(out armor, e_class, e_gender, fd);
        Transform tfArmor = armor.transform;
		#endregion 

		#region Face 
        createFace(out face, (fd != null) ? fd.CharacterGender : e_gender, (fd != null) ? fd.CharacterJob : e_class, fd);
		#endregion 

		#region Weapon 
        if(createWeapon(out weapon, fd))
        {
            if(defaultItemType == ItemType.KATAR)
            {
                defaultItemType = ItemType.CLAW; 
            }
        }
		#endregion 

		#region Helmet 
        createHelmet(out helmet, e_gender, fd);
		#endregion 
		#region Mantle 
        createMantle(out mantle, fd);
		#endregion 
		#region Shield 
        createShield(out shield, fd);
        #endregion 

		#region createHair 
        // Hair colour comes from fd when given, otherwise from save data. The helmet is passed in
        // so the hair can follow the helmet's hair rule.
        createHair(helmet, out hair, (fd != null) ? fd.CharacterGender : e_gender, (fd != null) ? fd.CharacterJob : e_class, fd, false, (fd != null) ? fd.HairColor : SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor);
		#endregion 

		#region Armor 
        // The face must have loaded, because its transform is read here directly. The other parts
        // are optional and pass null, which objLinkSetting ignores.
        objLinkSetting(tfArmor, face.transform, FaceLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
        objLinkSetting(tfArmor, (helmet != null) ? helmet.transform : null, HelmetLinkName);
        if(hair != null)
        {
            objLinkSetting(tfArmor, (hair != null) ? hair.transform : null, HairLinkName);
        }

        weaponTypeSetting(defaultItemType, tfArmor, (weapon != null) ? weapon.transform : null);
        objLinkSetting(tfArmor, (shield != null) ? shield.transform : null, ShieldLinkName);
        mantleLinkSetting(tfArmor, (mantle != null) ? mantle.transform : null);
		#endregion 
    }

    void createCharacter(string tag, int layer, bool isUI = false, bool isIdle = true, FriendData fd = null, GameObject playerGO = null)
    {
        // NameToLayer returns -1 for an unknown layer name, so -1 is mapped to the default layer
        // 0.
        if(layer == -1)
        {
            layer = 0;
        }
		
#region GameObject Destroy 
        // With a tag, the tagged object must exist and all of its children are cleared. Without
        // one, the given object's children are cleared; a null object skips clearing.
        if(tag != null)
        {
            if(GameObject.FindWithTag(tag) == null)
            {
                Constants.LogError("태그에 해당하는 오브젝트를 찾을 수 없습니다 tag: ", tag);
                return;
            }
            DestroyCharacter(tag);
        }
        else
        {

            DestroyCharacter(playerGO);
        }
#endregion 
        
		#region Create And Setting 
        GameObject armor = null;

        AniSetting(fd);
        // Gender and job come from fd when given, otherwise from the saved user character.
        characterCreateAndSetting(out armor, ((fd != null) ? fd.CharacterGender : SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender), ((fd != null) ? fd.CharacterJob : SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Job), fd);
        Transform tfArmor = armor.transform;
		#endregion 

        AnimationAndEffectSetting(tfArmor, (fd != null) ? fd.CharacterJob : SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Job, tag, layer, isUI, isIdle, fd, playerGO);
    }

    void createArmor(out GameObject armor, BaseJob.E_Job e_job, BaseJob.E_Gender gender, FriendData fd = null, bool isDefault = false)
    {
        armor = null;
        
        string genderName = (gender == BaseJob.E_Gender.Man) ? "Male_" : "Female_";

		#region 클래스별 로직 얻기 
        // The class default name is computed up front. It is used when isDefault is set or when no
        // costume armor is equipped, for example giving "Male_" plus the class rule.
        string defaultArmor = BaseJob.GetClassRule(e_job, genderName, "_Armor");
        string assetName;
        
		#endregion 
		 

		

        if (isDefault)
		{
			#region 남자 혹은 여자 
            assetName = defaultArmor;
			#endregion 
        }
        else
		{
			#region 유저 정보에 따라 바인딩합니다
            // Without fd, equipment comes from the inventory, so this path describes the local
            // user.
            Dictionary<ItemPos, DCharItem> equipItemDic = (fd != null) ? fd.EquipItemDic : InventoryManager.Instance.EquipItemDic;
            
            assetName = (!equipItemDic.ContainsKey(ItemPos.C_ARMOR) ) ? defaultArmor :
                genderName + equipItemDic[ItemPos.C_ARMOR].mItem.icon;

			#endregion 
        }
        GameObject prefab = GetCharacters(assetName);
        
        if(prefab)
        {
			#region Setting 
            // The armor is renamed to ArmorObjName so later FindChild calls locate it. If the
            // prefab is missing, armor stays null and callers that read armor.transform will
            // throw.
            armor = Instantiate(prefab) as GameObject;
            armor.name = ArmorObjName;
			#endregion 
        }
        else
        {
            Constants.LogError("Armor를 찾을 수 없습니다: ", assetName);
        }
    }
    
    void createHelmet(out GameObject helmet, BaseJob.E_Gender gender, FriendData fd = null, bool isDefault = false)
    {
        helmet = null;
        
        // The default look has no helmet, and neither does a character with an empty costume
        // helmet slot.
        if(isDefault)
        {
            return;
        }

		#region 캐릭터 성별 
        string genderName = (gender == BaseJob.E_Gender.Man) ? "Male_" : "Female_";
		#endregion 
		

		
		#region 유저 정보에 따라 바인딩합니다 
        Dictionary<ItemPos, DCharItem> equipItemDic = (fd != null) ? fd.EquipItemDic : InventoryManager.Instance.EquipItemDic;
        
        string assetName = (!equipItemDic.ContainsKey(ItemPos.C_HELMET)) ? null :
            genderName + equipItemDic[ItemPos.C_HELMET].mItem.icon;
		#endregion 

        if(string.IsNullOrEmpty(assetName))
        {
            return;
        }

        GameObject prefab = GetCharacters(assetName);
        
        if(prefab)
        {
			#region 복사 
            helmet = Instantiate(prefab) as GameObject;
            helmet.name = HelmetObjName;
			#endregion 
        }
        else
        {
            Constants.LogError("Helmet를 찾을 수 없습니다: ", assetName);
        }
    }

    /// <summary>
    /// The weapon is built only when the real WEAPON slot is filled; a costume weapon alone shows
    /// nothing. The return value is true only when the costume icon was used, even if that prefab
    /// then fails to load.
    /// </summary>
    bool createWeapon(out GameObject weapon, FriendData fd = null)
    {
        weapon = null;
		#region 유저 정보에 따라 바인딩합니다
		
        bool returnValue = false;
        Dictionary<ItemPos, DCharItem> equipItemDic = (fd != null) ? fd.EquipItemDic : InventoryManager.Instance.EquipItemDic;
        DCharItem itemInfo = null;
        string assetName = null;

		#endregion 

        if(equipItemDic.ContainsKey(ItemPos.WEAPON))
        {
            itemInfo = equipItemDic[ItemPos.WEAPON];

            if(equipItemDic.ContainsKey(ItemPos.C_WEAPON))
            {

                // The costume icon gets the real weapon type's category prefix; for example, a
                // SPEAR with icon "Z" loads "Spr_Z" from Public/Item.
                assetName = getCostumeWeaponIcon(itemInfo.mItem.item_type, equipItemDic[ItemPos.C_WEAPON].mItem.icon);
                returnValue = true;
            }
            else
            {                
                assetName = itemInfo.mItem.icon;
            }
        }
        

        if(string.IsNullOrEmpty(assetName))
        {
            return returnValue;
        }

        GameObject prefab = GetItems(assetName);
        
        if(prefab)
        {
            
            weapon = Instantiate(prefab) as GameObject;
            weapon.name = WeaponRObjName;
            
            if(itemInfo == null)
            {
                return returnValue;
            }
            Transform tfWeapon = weapon.transform;
            StringBuilder effectName = new StringBuilder();
            Transform tfEffectBasicLink;

            // The same effect scheme is used as in makeWeaponEffect: a weapon with an EF_Enchant
            // child at upgrade 5 or above gets "EF_Enchant_" plus grade and tier. For example, an
            // A-group weapon at upgrade 6 gives "EF_Enchant_04_01".
            if (CustomizeManager.FindChildWithName(tfWeapon, "EF_Enchant", out tfEffectBasicLink))
            {
                effectName.Append("EF_Enchant_");
                
            }
            else
            {
                return returnValue;
            }

            if(itemInfo != null)
            {
                int grade = 0;
                switch (ItemGradeUtil.GetGradeGroup(itemInfo.mItem.item_grade))
                {
                    case E_ItemGradeGroup.D_GROUP:
                        grade = 1; break;
                    case E_ItemGradeGroup.C_GROUP:
                        grade = 2; break;
                    case E_ItemGradeGroup.B_GROUP:
                        grade = 3; break;
                    case E_ItemGradeGroup.A_GROUP:
                        grade = 4; break;
                    case E_ItemGradeGroup.N_GROUP:
                    case E_ItemGradeGroup.S_GROUP:
                    case E_ItemGradeGroup.H_GROUP:
                        grade = 5; break;
                    default:
                        Constants.LogError("정의되지 않은 등급입니다: ", itemInfo.mItem.item_grade);
                        break;
                }
                effectName.AppendFormat( string.Format( "{0:00}_", grade ) );

                // Tiers match makeWeaponEffect: 5–6 gives "01", 7–9 gives "02", and 10 or higher
                // gives "03". Below 5 the method returns before loading any effect.
                if(itemInfo.upgrade <= 6)
                {
                    if(itemInfo.upgrade >= 5)
                    {
                    effectName.Append("01");
                    }
                    else
                    {
                        return returnValue;
                    }
                }
                else if(itemInfo.upgrade <= 9)
                {
                    effectName.Append("02");
                }
                else
                {    
                    effectName.Append("03");                            
                }

                GameObject obj = GetEffects(effectName.ToString());
                
                if(obj != null)
                {
                    obj = Instantiate(obj) as GameObject;
                    Transform EffectTr = obj.transform;
                    EffectTr.parent = tfEffectBasicLink;
                    EffectTr.localPosition = Vector3.zero;
                    EffectTr.localRotation = Quaternion.identity;
                    EffectTr.localScale = Vector3.one;
                }
            }
        }
        else
        {
            Constants.LogError("Weapon를 찾을 수 없습니다: ", assetName);
        }

        return returnValue;
    }

    /// <summary>
    /// This uses the same prefixes as getCostumeWeaponFrontCat but returns the full name. An
    /// unknown type logs and returns the name unprefixed.
    /// </summary>
    string getCostumeWeaponIcon(ItemType input, string itemName)
    {
        if(input == ItemType.ONEHAND_SWORD)
        {
            return "Ohs_" + itemName;
        }
        else if(input == ItemType.TWOHAND_SWORD)
        {
            return "Ths_" + itemName;
        }
        else if(input == ItemType.STAFF)
        {
            return "Stf_" + itemName;
        }
        else if(input == ItemType.SPEAR)
        {
            return "Spr_" + itemName;
        }
        else if(input == ItemType.KATAR)
        {
            return "Clw_" + itemName;
        }
        else if(input == ItemType.CLAW)
        {
            return "Clw_" + itemName;
        }
        else
        {
            Constants.LogError("정의되지 않은 아이템입니다.");
            return itemName;
        }
    }

    void createMantle(out GameObject mantle, FriendData fd = null)
    {
        mantle = null;
        Dictionary<ItemPos, DCharItem> equipItemDic = (fd != null) ? fd.EquipItemDic : InventoryManager.Instance.EquipItemDic;
        
        // The back item is not renamed. mantleLinkSetting later moves only its link subtree onto
        // the armor and destroys the rest.
        string assetName = (!equipItemDic.ContainsKey(ItemPos.C_BAG)) ? null :
            equipItemDic[ItemPos.C_BAG].mItem.icon;
        
        if(string.IsNullOrEmpty(assetName))
        {
            return;
        }

        GameObject prefab = GetItems(assetName);
        
        if(prefab)
        {
            
            mantle = Instantiate(prefab) as GameObject;
            
        }
        else
        {
            Constants.LogError("Mantle를 찾을 수 없습니다: ", assetName);
        }
    }

    void createShield(out GameObject shield, FriendData fd = null)
    {
        shield = null;
        Dictionary<ItemPos, DCharItem> equipItemDic = (fd != null) ? fd.EquipItemDic : InventoryManager.Instance.EquipItemDic;
            
        string assetName = (!equipItemDic.ContainsKey(ItemPos.SHIELD)) ? null :
            equipItemDic[ItemPos.SHIELD].mItem.icon;
        
        if(string.IsNullOrEmpty(assetName))
        {
            return;
        }

        GameObject prefab = GetItems(assetName);
        
        if(prefab)
        {
            
            shield = Instantiate(prefab) as GameObject;
            shield.name = ShieldObjName;
        }
        else
        {
            Constants.LogError("Shield를 찾을 수 없습니다: ", assetName);
        }
    }

    void createFace(out GameObject face, BaseJob.E_Gender e_gender, BaseJob.E_Job e_class, FriendData fd = null, bool isDefault = false)
    {
        // Prefab and texture both start as the job default. A face id of 0, or an id with no item
        // data, keeps that default for both. A found item uses its icon as the texture and the
        // icon with its last character replaced by "0" as the prefab name.
        string defaultFaceName = BaseJob.GetDefaultFaceName(e_class, e_gender);
        string faceName = defaultFaceName;
        string faceTextureName = defaultFaceName;
        
        if(!isDefault)
        {
            int tempFace = (fd != null) ? fd.Face : SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Face;

            if(tempFace != 0)
            {
                int itemId = tempFace;
                Item item = ItemDataManager.Instance.GetItem(itemId);
                if(item != null)
                {
                    faceTextureName = item.icon;
                    faceName = item.icon.Remove(item.icon.Length - 1) + "0";

                }
                else
                {
                    Constants.LogError("Face 아이템 데이터를 찾을 수 없습니다: ", itemId);
                }
            }
        }
        
        face = GetCharacters("Face/" + faceName);
        if(face != null)
        {
            
            face = Instantiate(face) as GameObject;
            face.name = FaceObjName;

            Texture texture = GetCharactersTexture("Face/Textures/" + faceTextureName);

            if(texture != null)
            {
                // The face prefab must contain a Renderer in its children when the texture is
                // found, or this line throws.
                face.GetComponentInChildren<Renderer>().material.mainTexture = texture;
            }
            else
            {
                Constants.LogError("Face 텍스처를 찾을 수 없습니다: ", faceName, " ", faceTextureName);
            }
        }
        else
        {
            Constants.LogError("Face를 찾을 수 없습니다: ", faceName);
        }
    }

    void createHair(GameObject Helmet, out GameObject hair, BaseJob.E_Gender e_gender, BaseJob.E_Job e_class, FriendData fd = null, bool isDefault = false, int hairColor = -1)
    {
        string defaultHairName = BaseJob.GetDefaultHairName(e_class, e_gender);
        string hairName = defaultHairName;
        string hairTextureName = defaultHairName;
        
        // A colour of -1 means the job default colour. With isDefault set, the texture is the
        // default hair name with its last character replaced by the colour.
        if(hairColor == -1)
        {
            hairColor = BaseJob.GetDefaultHairColor(e_class, e_gender);
        }
        if(isDefault)
        {
            hairTextureName = defaultHairName.Remove(defaultHairName.Length - 1) + hairColor;
        }
        else
        {
            int tempHair = (fd != null) ? fd.Hair : SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair;

            // With a hair id of 0, or an id with no item data, both names stay the default hair
            // name, so the colour does not change the texture name on this path.
            if(tempHair != 0)
            {
                int itemId = tempHair;
                Item item = ItemDataManager.Instance.GetItem(itemId);
                if(item != null)
                {
                    hairName = item.icon;
                    hairTextureName = hairName.Remove(hairName.Length - 1) + hairColor;
                }
                else
                {
                    Constants.LogError("Hair 아이템 데이터를 찾을 수 없습니다: ", itemId);
                }
            }
        }
        
		#region 헬멧 세팅에 따라서 머리스타일을 바꾸어 준다 
        // The helmet's first child applies the hair rule: "None" leaves hair null, and any name
        // other than "Normal" becomes a "_" suffix on the prefab name only.
        if(Helmet != null)
        {
            Transform tfHelmet = Helmet.transform;

            if(tfHelmet.childCount > 0)
            {
                string helmetChildName = tfHelmet.GetChild(0).name;

                if(helmetChildName == NoneHair)
                {
                    hair = null;
                    return;
                }
                else if(helmetChildName != NormalHair)
                {
                    hairName = hairName + "_" + helmetChildName;
                }
            }

        }
        hair = GetCharacters("Hair/" + hairName);
#endregion
        if(hair != null)
        {
            hair = Instantiate(hair) as GameObject;
            hair.name = HairObjName;
            
            Texture texture = GetCharactersTexture("Hair/Textures/" + hairTextureName);
            
            if(texture != null)
            {
                Renderer renderer = hair.GetComponentInChildren<Renderer>();
                if(renderer != null)
                {
                    renderer.material.mainTexture = texture;
                }
                else
                {
                    Constants.LogError("Not Find Renderer");
                }
            }
            else
            {
                Constants.LogError("Hair 텍스처를 찾을 수 없습니다: ", hairName, " ", hairTextureName);
            }
        }
        else
        {
            Constants.LogError("Hair를 찾을 수 없습니다: ", hairName);
        }
    }

    bool changeArmor(Transform armorTF, FriendData fd, string armorName, ItemType type)
    {
        Transform tf_Armor = null;
        
        // An empty name rebuilds the armor from fd's equipment through the FriendData createArmor.
        // Otherwise the name gets the gender prefix and loads from Public/Characters; if it is
        // missing, false is returned before the old armor is touched.
        if(string.IsNullOrEmpty(armorName))
        {
            createArmor(fd, out tf_Armor);
        }
        else
        {
            string genderName = (fd.CharacterGender == BaseJob.E_Gender.Man) ? "Male_" : "Female_";
            armorName = genderName + armorName;
            GameObject prefab = GetCharacters(armorName);
            if(prefab == null)
            {
                return false;
            }
            GameObject changeArmor = Instantiate(prefab) as GameObject;
            changeArmor.name = ArmorObjName;
            tf_Armor = changeArmor.transform;
        }
        
        GameObject oldArmor = armorTF.gameObject;
        
        GameObject face = null;
        GameObject hair = null;
        GameObject helmet = null;
        GameObject weapon1 = null;
        GameObject weapon2 = null;
        GameObject shield = null;
        GameObject mantle = null;
        GameObject wing = null;
        GameObject back = null;

        // Every attached part is detached before the old armor is destroyed, because destroying a
        // parent also destroys its children. The back item is found by its link names, since only
        // its link subtree was attached.
        objExitSetting(armorTF, out face, FaceObjName);
        objExitSetting(armorTF, out hair, HairObjName);
        objExitSetting(armorTF, out helmet, HelmetObjName);
        objExitSetting(armorTF, out weapon1, WeaponRObjName);
        objExitSetting(armorTF, out weapon2, WeaponLObjName);
        objExitSetting(armorTF, out shield, ShieldObjName);
        objExitSetting(armorTF, out mantle, MantleLinkName);
        objExitSetting(armorTF, out back, BackLinkName);
        objExitSetting(armorTF, out wing, WingLinkName);

        Destroy(oldArmor);
        
        // The face must have been found on the old armor, because its transform is read directly.
        // The other parts are optional.
        objLinkSetting(tf_Armor, (helmet != null) ? helmet.transform : null, HelmetLinkName);
        objLinkSetting(tf_Armor, (face.transform), FaceLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
        objLinkSetting(tf_Armor, (hair != null) ? hair.transform : null, HairLinkName);
        // A null weapon type means no real weapon is equipped, so the job's default weapon type
        // chooses the links.
        if(type == null)
        {
            type = CharacterJob.DefaultWeaponType;
        }
        weaponTypeSetting(type, tf_Armor, (weapon1 != null) ? weapon1.transform : null, (weapon2 != null) ? weapon2.transform : null);        
        objLinkSetting(tf_Armor, (shield != null) ? shield.transform : null, ShieldLinkName);
        // The mantle, wing and back subtrees all go onto the same bag link, which is the single
        // back slot on the armor.
        objLinkSetting(tf_Armor, (mantle != null) ? mantle.transform : null, CreateType.Bag.LinkName);
        objLinkSetting(tf_Armor, (wing != null) ? wing.transform : null, CreateType.Bag.LinkName);
        objLinkSetting(tf_Armor, (back != null) ? back.transform : null, CreateType.Bag.LinkName);
        
        // This parents the new armor to fd, reloads clips, sets layers and effects, and
        // re-initialises the player components for the new skeleton.
        AnimationAndEffectSetting(fd, tf_Armor, false);
        return true;
    }

    void weaponTypeSetting(ItemType type, Transform armorTF, Transform tfWeapon, Transform tfWeapon2 = null)
    {
        if(tfWeapon == null)
        {
            return;
        }

        Vector3 scale = Vector3.zero;
        
        // Swords, staffs and spears use only the right hand link. Claws use both hand links and
        // katars use both forearm links, with the left copy mirrored. Any other type logs and the
        // weapon stays unattached.
        if(type == ItemType.ONEHAND_SWORD)
        {
            objLinkSetting(armorTF, tfWeapon, WeaponRLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
        }
        else if(type == ItemType.TWOHAND_SWORD)
        {
            objLinkSetting(armorTF, tfWeapon, WeaponRLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
        }
        else if(type == ItemType.STAFF)
        {
            objLinkSetting(armorTF, tfWeapon, WeaponRLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
        }
        else if(type == ItemType.SPEAR)
        {
            objLinkSetting(armorTF, tfWeapon, WeaponRLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
        }
        else if(type == ItemType.CLAW)
        {
            objLinkSetting(armorTF, tfWeapon, WeaponRLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
            
            // When no left-hand object is passed, the right weapon, already linked, is cloned. The
            // clone is then linked and mirrored, so a claw's x scale of 1 becomes -1.
            if(tfWeapon2 == null)
            {
                tfWeapon2 = (Instantiate(tfWeapon.gameObject) as GameObject).transform;
                tfWeapon2.name = WeaponLObjName;
            }
            
            objLinkSetting(armorTF, tfWeapon2, WeaponLLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다

            scale = tfWeapon2.localScale;
            scale.x = scale.x * -1;
            tfWeapon2.localScale = scale;
        }
        else if(type == ItemType.KATAR)
        {
            objLinkSetting(armorTF, tfWeapon, Weapon2RLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
            
            if(tfWeapon2 == null)
            {
                tfWeapon2 = (Instantiate(tfWeapon.gameObject) as GameObject).transform;
                tfWeapon2.name = WeaponLObjName;
            }
            
            objLinkSetting(armorTF, tfWeapon2, Weapon2LLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다

            // The katar copy is mirrored on z instead of x, matching the forearm link orientation.
            scale = tfWeapon2.localScale;
            scale.z = scale.z * -1;
            tfWeapon2.localScale = scale;
        }
        else
        {
            Constants.LogError("정의되지 않은 아이템입니다.");
        }
    }

    bool changeHelmet(Transform armorTF, FriendData fd, string helmetName)
    {
        // The hair is removed along with the helmet because the new helmet may change which hair
        // prefab is allowed.
        objDestroy(armorTF, HelmetObjName);
        
        objDestroy(armorTF, HairObjName);
        
        GameObject helmet = null;
        GameObject hair = null;
        
        if(string.IsNullOrEmpty(helmetName))
        {
            createHelmet(out helmet, fd.CharacterGender, fd, false);
        }
        else
        {
            string genderName = (fd.CharacterGender == BaseJob.E_Gender.Man) ? "Male_" : "Female_";
            helmetName = genderName + helmetName;
            helmet = GetCharacters(helmetName);
            if(helmet == null)
            {
                return false;
            }
            helmet = Instantiate(helmet) as GameObject;
            helmet.name = HelmetObjName;
        }

        // The FriendData createHair links the new hair itself. The local hair variable stays null,
        // so the hair link call below does nothing.
        createHair(fd, armorTF, (helmet != null) ? helmet.transform : null);
        
        objLinkSetting(armorTF, (helmet != null) ? helmet.transform : null, HelmetLinkName);
        objLinkSetting(armorTF, (hair != null) ? hair.transform : null, HairLinkName);

        return true;
    }


    bool changeMantle(Transform armorTF, FriendData fd, string mantleName)
    {
        GameObject mantle = null;
        // Only one back item is removed: the first link found in the order mantle, wing, back.
        mantleDestroy(armorTF);
        
        if(string.IsNullOrEmpty(mantleName))
        {
            // An empty name rebuilds from fd's back slot. A named item loads from Public/Item, and
            // a missing prefab returns false after the old item is already gone.
            createMantle(out mantle, fd);
        }
        else
        {
            mantle = GetItems(mantleName);
            if(mantle == null)
            {
                return false;
            }
            mantle = Instantiate(mantle) as GameObject;
        }

        mantleLinkSetting(armorTF, (mantle != null) ? mantle.transform : null);
        AnimationAndEffectSetting(fd, armorTF);
        return true;
    }
    
    bool changeWeapon(Transform armorTF, FriendData fd, string weaponName, ItemType type)
    {        
        objDestroy(armorTF, WeaponRObjName);
        objDestroy(armorTF, WeaponLObjName);
        
        GameObject weapon = null;
        
        // An empty name rebuilds from fd's equipment, including the enchant effect. A named model
        // loads from Public/Item with no effect added, and a missing prefab returns false after
        // the old weapons are already gone.
        if(string.IsNullOrEmpty(weaponName))
        {
            createWeapon(out weapon, fd);
        }
        else
        {
            weapon = GetItems(weaponName);

            if(weapon == null)
            {
                return false;
            }

            weapon = Instantiate(weapon) as GameObject;
            weapon.name = WeaponRObjName;
        }

        Vector3 scale = Vector3.zero;

        // A weapon is attached only for a WEAPON-position type. ChangeItem's costume path
        // substitutes the real weapon's type so that costume models also pass this check.
        if(weapon != null && type.mItemPos == ItemPos.WEAPON)
        {
            Transform tfWeapon = weapon.transform;
            
            if(type == ItemType.ONEHAND_SWORD)
            {
                objLinkSetting(armorTF, tfWeapon, WeaponRLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
            }
            else if(type == ItemType.TWOHAND_SWORD)
            {
                objLinkSetting(armorTF, tfWeapon, WeaponRLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
            }
            else if(type == ItemType.STAFF)
            {
                objLinkSetting(armorTF, tfWeapon, WeaponRLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
            }
            else if(type == ItemType.SPEAR)
            {
                objLinkSetting(armorTF, tfWeapon, WeaponRLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
            }
            else if(type == ItemType.CLAW)
            {
                objLinkSetting(armorTF, tfWeapon, WeaponRLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
                
                // The clone of the already linked right weapon becomes the left weapon. It is
                // renamed so that objDestroy on WeaponLObjName can remove it in the next change.
                weapon = Instantiate(weapon) as GameObject;
                weapon.name = WeaponLObjName;
                tfWeapon = weapon.transform;
                objLinkSetting(armorTF, tfWeapon, WeaponLLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
                scale = tfWeapon.localScale;
                scale.x = scale.x * -1;
                tfWeapon.localScale = scale;
            }
            else if(type == ItemType.KATAR)
            {
                objLinkSetting(armorTF, tfWeapon, Weapon2RLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
                
                weapon = Instantiate(weapon) as GameObject;
                weapon.name = WeaponLObjName;
                tfWeapon = weapon.transform;
                objLinkSetting(armorTF, tfWeapon, Weapon2LLinkName);	// 윗옷 찾아서 해당 위치에 객체를 생성시킨다
                scale = tfWeapon.localScale;
                scale.z = scale.z * -1;
                tfWeapon.localScale = scale;
            }
            else
            {
                Constants.LogError("정의되지 않은 무기입니다.");
            }
        }

        // Animations are reset after every weapon change, because the clip set depends on whether
        // a weapon is equipped.
        AnimationAndEffectSetting(fd, armorTF, false);
        return true;
    }
    
    bool changeShield(Transform armorTF, FriendData fd, string shieldName)
    {        
        objDestroy(armorTF, ShieldObjName);
        
        GameObject shield = null;
    
        // An empty name rebuilds from fd's shield slot. A named shield loads from Public/Item, and
        // a missing prefab returns false after the old shield is already removed.
        if(string.IsNullOrEmpty(shieldName))
        {
            createShield(out shield, fd);
        }
        else
        {
            shield = GetItems(shieldName);
            if(shield == null)
            {
                return false;
            }
            shield = Instantiate(shield) as GameObject;
            shield.name = ShieldObjName;
        }
        
        objLinkSetting(armorTF, (shield != null) ? shield.transform : null, ShieldLinkName);
        return true;
    }

    bool changeHair(Transform armorTF, FriendData fd, string hairName, int hairColor = -1)
    {
        objDestroy(armorTF, HairObjName);
        
        GameObject hair = null;
        GameObject Helmet;
        // The current helmet is looked up under the armor so the hair follows its rule. The old
        // hair is destroyed first, and Unity's deferred Destroy leaves it in place until the end
        // of the frame.
        objFind(armorTF, out Helmet, HelmetObjName);

        if(string.IsNullOrEmpty(hairName))
        {
            createHair(Helmet, out hair, fd.CharacterGender, fd.CharacterJob, fd, false, hairColor);
        }
        else
        {
            if(hairColor == -1)
            {
                hairColor = BaseJob.GetDefaultHairColor(fd.CharacterJob, fd.CharacterGender);
            }
            // The texture name is built before any helmet suffix is added. For example, hair
            // "H_31" with colour 2 gives texture "H_32", even if the prefab becomes "H_31_Short".
            string hairTextureName = hairName.Remove(hairName.Length - 1) + hairColor;
            
            if(Helmet != null)
            {
                Transform tfHelmet = Helmet.transform;
                
                if(tfHelmet.childCount > 0)
                {
                    string helmetChildName = tfHelmet.GetChild(0).name;
                    
                    // A helmet that hides hair counts as a successful change with no hair
                    // attached.
                    if(helmetChildName == NoneHair)
                    {
                        hair = null;
                        return true;
                    }
                    else if(helmetChildName != NormalHair)
                    {
                        hairName = hairName + "_" + helmetChildName;
                    }
                }
            }
            
            hair = GetCharacters("Hair/" + hairName);

            if(hair == null)
            {
                return false;
            }

            hair = Instantiate(hair) as GameObject;
            hair.name = HairObjName;
            
            Texture texture = GetCharactersTexture("Hair/Textures/" + hairTextureName);
            
            if(texture != null)
            {
                // The hair prefab must contain a Renderer in its children when the texture is
                // found.
                hair.GetComponentInChildren<Renderer>().material.mainTexture = texture;
            }
            else
            {
                Constants.LogError("Hair 텍스처를 찾을 수 없습니다: ", hairName, " ", hairTextureName);
            }
        }
        
        objLinkSetting(armorTF, (hair != null) ? hair.transform : null, HairLinkName);

        return true;
    }
    
    
    bool changeFace(Transform armorTF, FriendData fd, string faceName)
    {        
        objDestroy(armorTF, FaceObjName);
        
        GameObject face = null;

        if(string.IsNullOrEmpty(faceName))
        {
            createFace(out face, fd.CharacterGender, fd.CharacterJob, fd, false);
        }
        else
        {
            string faceTextureName = faceName;
            // Appending the integer 0 gives the same text as "0". For example, "F_12" keeps "F_12"
            // as the texture and loads the prefab "F_10".
            faceName = faceName.Remove(faceName.Length - 1) + 0;
            face = GetCharacters("Face/" + faceName);

            if(face == null)
            {
                return false;
            }

            face = Instantiate(face) as GameObject;
            face.name = FaceObjName;
            
            Texture texture = GetCharactersTexture("Face/Textures/" + faceTextureName);
            
            if(texture != null)
            {
                face.GetComponentInChildren<Renderer>().material.mainTexture = texture;
            }
            else
            {
                Constants.LogError("텍스처를 찾을 수 없습니다: ", faceTextureName);
            }
        }
        
        objLinkSetting(armorTF, (face != null) ? face.transform : null, FaceLinkName);
        return true;
    }
    
    /// <summary>
    /// A part is linked by parenting it to the named bone and zeroing its local position, rotation
    /// and scale to one. A null part or a bone that is not found is skipped silently, which lets
    /// optional empty slots pass through.
    /// </summary>
    void objLinkSetting(Transform tf_Armor, Transform tfObj, string linkName)
    {
        if(tf_Armor == null)
        {
            Constants.LogError("Armor is Null");
            return;
        }
        
        if(string.IsNullOrEmpty(linkName))
        {
            Constants.LogError("LinkName is Null : ", linkName);
            return;
        }
        
        Transform tfLinkPos;
        
        if(tfObj != null && CustomizeManager.FindChildWithName(tf_Armor, linkName, out tfLinkPos))
        {
            tfObj.parent = tfLinkPos;
            tfObj.localPosition = Vector3.zero;
            tfObj.localRotation = Quaternion.identity;
            tfObj.localScale = Vector3.one;
        }
    }
    
    void mantleLinkSetting(Transform tf_Armor, Transform tf_Mantle)
    {
        Transform tfLinkMantlePos;
        
        // Only the first link subtree found (mantle, then wing, then back) is moved onto the
        // armor's bag link, keeping its own scale. The remaining back-item instance is then
        // destroyed along with anything not moved.
        if(tf_Mantle != null && CustomizeManager.FindChildWithName(tf_Armor, CreateType.Bag.LinkName, out tfLinkMantlePos))
        {
            Transform tfLink;

            if (CustomizeManager.FindChildWithName(tf_Mantle, MantleLinkName, out tfLink))
            {
                tfLink.parent = tfLinkMantlePos;
                tfLink.localPosition = Vector3.zero;
                tfLink.localRotation = Quaternion.identity;
            }
            else if (CustomizeManager.FindChildWithName(tf_Mantle, WingLinkName, out tfLink))
            {
                tfLink.parent = tfLinkMantlePos;
                tfLink.localPosition = Vector3.zero;
                tfLink.localRotation = Quaternion.identity;
            }
            else if (CustomizeManager.FindChildWithName(tf_Mantle, BackLinkName, out tfLink))
            {
                tfLink.parent = tfLinkMantlePos;
                tfLink.localPosition = Vector3.zero;
                tfLink.localRotation = Quaternion.identity;
            }
            
            Destroy(tf_Mantle.gameObject);
        }
    }

    void AnimationAndEffectSetting(Transform tfArmor, BaseJob.E_Job e_job, string tag, int layer, bool isUI = false, bool idle = true, FriendData fd = null, GameObject playerGO = null, bool isAppear = true)
    {
        Animation aniComponent = tfArmor.animation;
        
        // The armor's existing clips are replaced with the shared list, which is then set to null.
        // AniSetting must run before every call to this overload.
        foreach (AnimationState state in aniComponent)
        {
            aniComponent.RemoveClip(state.name);
        }
        
        foreach(AnimationClip ani in characterAnimationList)
        {
            aniComponent.AddClip(ani, ani.name);
        }
        
        characterAnimationList = null;


        #region 캐릭터 그림자 
        // A shadow is added only if the armor does not already have one, so repeated setup does
        // not stack shadows.
        if (tfArmor.FindChild("Player_Shadow") == null)
        {
            GameObject targetObj = Instantiate(GetEffects("Player_Shadow")) as GameObject;
            Transform targetTransform = targetObj.transform;
            targetObj.name = "Player_Shadow";
            targetTransform.parent = tfArmor;
            targetTransform.localPosition = Vector3.zero;
            targetTransform.localRotation = Quaternion.identity;

            targetObj.SetActive(true);
        }
        #endregion

        aniComponent.wrapMode = WrapMode.Loop;
        
        // The UI flag is checked before any tag, so a UI character uses "Idle_Weapon" or
        // "Idle_btl" and is parented to the tagged or given object. Here all descendants take the
        // layer with no DamageFont exclusion.
        if(isUI)
        {
            if(idle)
            {
                aniComponent.clip = aniComponent.GetClip("Idle_Weapon");
                aniComponent.CrossFade("Idle_Weapon");
            }
            else
            {
                aniComponent.clip = aniComponent.GetClip("Idle_btl");
                aniComponent.CrossFade("Idle_btl");
            }
            
            GameObject goParent = (playerGO == null) ? GameObject.FindWithTag(tag) : playerGO;

            // For the PlayerPosition tag, an empty holder named "Defalut Player" is created under
            // the marker and the armor goes under it, so the marker itself only gains the holder.
            if(tag == "PlayerPosition")
            {
                GameObject tempObj = new GameObject("Defalut Player");
                Transform tempTran = tempObj.transform;
                tempTran.parent = goParent.transform;
                tempTran.localPosition = Vector3.zero;
                tempTran.localRotation = Quaternion.identity;
                tempTran.localScale = Vector3.one;
                goParent = tempObj;
            }
            Transform tfParent = goParent.transform;
            tfArmor.parent = tfParent;
            
            tfArmor.localPosition = Vector3.zero;
            
            tfArmor.localRotation = Quaternion.identity;
            tfArmor.localScale = Vector3.one;
            SetLayerRecursively(tfParent, layer);
        }
        else if(tag == "Multi Player")
        {
            aniComponent.clip = aniComponent.GetClip("Idle_Weapon");
            aniComponent.CrossFade("Idle_Weapon");
            //멀티 플레이일 경우 처리
            GameObject goParent = playerGO;
			
            if(goParent != null && goParent.GetComponent<PlayerAnimation>() != null)
            {
                goParent.GetComponent<PlayerAnimation>().Init(aniComponent);
                
                SetLayerRecursively(goParent.transform, layer, LayerMask.NameToLayer("DamageFont"));
                
            }
        }
        else if(tag == "Multi Player2")//관전자일 경우
        {

            aniComponent.clip = aniComponent.GetClip("Idle_Weapon");
            aniComponent.CrossFade("Idle_Weapon");
            GameObject goParent = playerGO;

            if(goParent != null && goParent.GetComponent<PlayerAnimation>() != null)
            {
                goParent.GetComponent<PlayerAnimation>().Init(aniComponent);

                SetLayerRecursively(goParent.transform, layer, LayerMask.NameToLayer("DamageFont"));

                if(isUI == false)
                {
                    fd.CharacterBaseJob.MakeEffect(tfArmor);
                }

                goParent.GetComponent<PlayerEffect>().Init();
                goParent.GetComponent<PlayerAttack>().Init();
                goParent.GetComponent<PlayerHealth>().Init();

            }
        }
        else if(tag == "PlayerView")
        {
            // View characters are parented to the given object and get animation only, with every
            // descendant moved to the layer.
            aniComponent.clip = aniComponent.GetClip("Idle_Weapon");
            aniComponent.CrossFade("Idle_Weapon");
            GameObject goParent = playerGO;
            if(goParent != null)
            {
                Transform tfParent = goParent.transform;
                tfArmor.parent = tfParent;
                
                tfArmor.localPosition = Vector3.zero;
                
                tfArmor.localRotation = Quaternion.identity;

                tfArmor.localScale = Vector3.one;
                goParent.GetComponent<PlayerAnimation>().Init(aniComponent);
                SetLayerRecursively(goParent.transform, layer);
            }
        }
        else if( fd != null )
        {
            aniComponent.clip = aniComponent.GetClip("Idle_Weapon");
            aniComponent.CrossFade("Idle_Weapon");
            GameObject goParent = ( playerGO == null ) ? GameObject.FindWithTag(tag) : playerGO;

            if(goParent != null)
            {
                Transform tfParent = goParent.transform;
                tfArmor.parent = tfParent;
                tfArmor.localPosition = Vector3.zero;
                tfArmor.localRotation = Quaternion.identity;
                tfArmor.localScale = Vector3.one;
            }

            if(goParent != null && goParent.GetComponent<PlayerAnimation>() != null)
            {
                goParent.GetComponent<PlayerAnimation>().Init(aniComponent);
                goParent.GetComponent<AdvancedMovement>().Init();

                SetLayerRecursively(goParent.transform, layer, LayerMask.NameToLayer("DamageFont"));

                if (isUI == false)
                {
                    fd.CharacterBaseJob.MakeEffect(tfArmor);
                }

                goParent.GetComponent<PlayerEffect>().Init();
                goParent.GetComponent<PlayerAttack>().Init();
                goParent.GetComponent<PlayerHealth>().Init();

            }
        }
        else if(tag == "Player")
        {
            aniComponent.clip = aniComponent.GetClip("Idle_Weapon");
            aniComponent.CrossFade("Idle_Weapon");
            if(Player != null)
            {
                Transform tfParent = Player.transform;
                tfArmor.parent = tfParent;
                
                tfArmor.localPosition = Vector3.zero;
                
                tfArmor.localRotation = Quaternion.identity;

                tfArmor.localScale = Vector3.one;

                SetLayerRecursively(tfParent, layer, LayerMask.NameToLayer("DamageFont"));
                if(!isUI)
                {
                    CharacterJob.MakeEffect(tfArmor);
                }
                Player.GetComponent<PlayerAnimation>().Init(aniComponent);
                Player.GetComponent<PlayerEffect>().Init();
                Player.GetComponent<PlayerAttack>().Init();
                Player.GetComponent<PlayerHealth>().Init();
            }
        }
        else
        {
            aniComponent.clip = aniComponent.GetClip("Idle_Weapon");
            aniComponent.CrossFade("Idle_Weapon");
            GameObject goParent = (playerGO == null) ? GameObject.FindWithTag(tag) : playerGO;
            
            if(tag == "PlayerPosition")
            {
                GameObject tempObj = new GameObject("Defalut Player");
                Transform tempTran = tempObj.transform;
                tempTran.parent = goParent.transform;
                tempTran.localPosition = Vector3.zero;
                tempTran.localRotation = Quaternion.identity;
                tempTran.localScale = Vector3.one;
                
                goParent = tempObj;
            }

            if(goParent != null)
            {
                Transform tfParent = goParent.transform;
                tfArmor.parent = tfParent;
                
                tfArmor.localPosition = Vector3.zero;
                tfArmor.localRotation = Quaternion.identity;

                tfArmor.localScale = Vector3.one;
                SetLayerRecursively(tfParent, layer, LayerMask.NameToLayer("DamageFont"));
                if(!isUI)
                {
                    CharacterJob.MakeEffect(tfArmor);
                }
            }
        }

    }

    public void AnimationAndEffectSetting(FriendData fd, Transform tf_Armor, bool isBtl = false)
    {
        if(tf_Armor == null)
        {
            Constants.LogError("Armor가 존재하지 않습니다.");
            return;
        }
       
        Animation aniComponent = tf_Armor.animation;
        // The clip list is built fresh from fd's job and gender, with a weapon flag set when
        // mWeaponItemInfo exists. This local list shadows the shared field, so AniSetting's list
        // is not consumed here.
        List< AnimationClip > characterAnimationList = fd.CharacterBaseJob.GetAniList(fd.CharacterGender, (fd.mWeaponItemInfo != null));       
        
        foreach (AnimationState state in aniComponent)
        {
            aniComponent.RemoveClip(state.name);
        }
        
        foreach(AnimationClip ani in characterAnimationList)
        {
            aniComponent.AddClip(ani, ani.name);
        }


        #region 캐릭터 그림자 
        if (tf_Armor.FindChild("Player_Shadow") == null)
        {
            Transform tfPlayerShadow = (Instantiate(Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>("Public/Effect/Player_Shadow")) as GameObject).transform;
            tfPlayerShadow.name = "Player_Shadow";
            tfPlayerShadow.parent = tf_Armor;
            tfPlayerShadow.localPosition = Vector3.zero;
            tfPlayerShadow.localRotation = Quaternion.identity;
            tfPlayerShadow.gameObject.SetActive(true);
        }
        #endregion


        aniComponent.wrapMode = WrapMode.Loop;
        
        // The armor is always parented to the FriendData's own object, so callers need not place
        // it first.
        tf_Armor.parent = fd.transform;
        
        tf_Armor.localPosition = Vector3.zero;
        
        tf_Armor.localRotation = Quaternion.identity;
        
        tf_Armor.localScale = Vector3.one;

        // The player type picks the starting clip; isBtl is passed through so the battle UI type
        // can choose its own idle clip.
        fd.mPlayerType.AniSetting(aniComponent, isBtl);
		
		#region 스크립트 변경시 강제 초기화 

        // The FriendData object and its children take the player type's layer, but direct children
        // already on the DamageFont layer keep theirs.
        SetLayerRecursively(fd.transform, fd.mPlayerType.Layer, LayerMask.NameToLayer("DamageFont"));
        if(fd.mPlayerType.IsMakeEffect)
        {
            fd.CharacterBaseJob.MakeEffect(tf_Armor);
        }

        // Which components are re-initialised depends on the player type. Each listed component
        // must exist on the FriendData object for that type, because none of the calls are
        // null-checked.
        if(fd.mPlayerType == PlayerType.Player)
        {
            fd.GetComponent<PlayerAnimation>().Init(aniComponent);
            fd.GetComponent<PlayerEffect>().Init();
            fd.GetComponent<PlayerAttack>().Init();
            fd.GetComponent<PlayerHealth>().Init();
        }
        else if(fd.mPlayerType == PlayerType.PlayerView)
        {
            fd.GetComponent<PlayerAnimation>().Init(aniComponent);
        }
        else if(fd.mPlayerType == PlayerType.SupportPlayer)
        {
            fd.GetComponent<PlayerAnimation>().Init(aniComponent);
            fd.GetComponent<AdvancedMovement>().Init();
            fd.GetComponent<PlayerEffect>().Init();
            fd.GetComponent<PlayerAttack>().Init();
            fd.GetComponent<PlayerHealth>().Init();
        }
        else if(fd.mPlayerType == PlayerType.TownMultiPlayer)
        {
            fd.GetComponent<PlayerAnimation>().Init(aniComponent);

            PlayerMulti multi = fd.GetComponent<PlayerMulti>();

            multi.SetActiveCharNameGO(true);
            multi.SetActiveEmoticonStatusGO(true);
            multi.SetActiveEmoticonGO(true);

            if(OptionManager.Instance.TownGraphicMode >= EnumGraphicMode.MID)
            {
            }

        }
        else if(fd.mPlayerType == PlayerType.MultiPlayer)
        {
            fd.GetComponent<PlayerAnimation>().Init(aniComponent);
            fd.GetComponent<PlayerEffect>().Init();
            fd.GetComponent<PlayerAttack>().Init();
            fd.GetComponent<PlayerHealth>().Init();
        }
        else if(fd.mPlayerType == PlayerType.UIFriendPlayer)
        {
            // Friend previews in UI ignore gravity so they stay at their placed position.
            fd.GetComponent<PlayerMovement>().IgnoreGravity = true;
            fd.GetComponent<PlayerAnimation>().Init(aniComponent);
        }
		#endregion 
    }

    void AniSetting(FriendData fd = null)
    {
        if(fd == null)
        {
            // Without FriendData the list describes the local user: the current job, the saved
            // gender, and whether the inventory has a weapon. With FriendData it uses fd's job,
            // gender and WEAPON slot.
            characterAnimationList = CharacterJob.GetAniList(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender, InventoryManager.Instance.IsWeapon);
        }
        else
        {
            characterAnimationList = fd.CharacterBaseJob.GetAniList(fd.CharacterGender, fd.EquipItemDic.ContainsKey(ItemPos.WEAPON));
        }
    }


    
    // 장착된 객체를 해당 객체로 부터 분리 시킨다.
    void objExitSetting(Transform tfArmor, out GameObject obj, string name)
    {
        Transform objTrans = null;
        obj = null;
        // Setting parent to null detaches the part and keeps its world pose, so it survives the
        // destruction of the old armor and can be re-linked.
        if(CustomizeManager.FindChildWithName(tfArmor, name, out objTrans))
        {
            objTrans.parent = null;
            obj = objTrans.gameObject;
        }
    }

    void objFind(Transform tfArmor, out GameObject obj, string name)
    {
        Transform objTrans = null;
        obj = null;
        // Finds a part without detaching it. obj is null when no child has that name.
        if(CustomizeManager.FindChildWithName(tfArmor, name, out objTrans))
        {
            obj = objTrans.gameObject;
        }
    }

    void objDestroy(Transform tfArmor, string name)
    {
        Transform objTrans = null;
        // Unity's Destroy is deferred to the end of the frame, so the removed part can still be
        // found by name until then.
        if(CustomizeManager.FindChildWithName(tfArmor, name, out objTrans))
        {
            Destroy(objTrans.gameObject);
        }
    }

    void mantleDestroy(Transform tfArmor)
    {
        Transform tfObjTarns;

        // Only the first back item found is destroyed, in the order mantle, wing, back, matching
        // how mantleLinkSetting attaches just one.
        if (CustomizeManager.FindChildWithName(tfArmor, MantleLinkName, out tfObjTarns))
        {
            Destroy(tfObjTarns.gameObject);
        }
        else if (CustomizeManager.FindChildWithName(tfArmor, WingLinkName, out tfObjTarns))
        {
            Destroy(tfObjTarns.gameObject);
        }
        else if (CustomizeManager.FindChildWithName(tfArmor, BackLinkName, out tfObjTarns))
        {
            Destroy(tfObjTarns.gameObject);
        }
    }

    public static void SetLayerRecursively( Transform tfObj, int newLayer, LayerMask? ignoreLayer = null )
    {
        if( null == tfObj )
        {
            return;
        }

        // The root always takes newLayer. ignoreLayer holds a layer index here (the result of
        // NameToLayer), not a bit mask, and is compared against each child's layer number.
        tfObj.gameObject.layer = newLayer;

        //Array type으로 순환
        foreach( Transform tfChild in tfObj )
        {
            // Only direct children on the ignored layer are skipped, along with their whole
            // subtrees. The recursive call passes no ignore layer, so deeper descendants on that
            // layer are changed as well.
            if( ignoreLayer != null
                && ignoreLayer.Value == tfChild.gameObject.layer
                && ignoreLayer != null )
            {
                continue;
            }
            else
            {
                SetLayerRecursively(tfChild, newLayer); //자식에 대하여 재귀 호출
            }
        }
    }
}
