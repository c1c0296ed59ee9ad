/*
 * Holds a character's summary appearance and equipment codes for the IUserinfo interface. It is
 * built either from BaseJob defaults for a job and gender, or from a server object keyed "1" to
 * "16". Both constructors fill the job and gender enums that the getters and SetEquipItemDic rely
 * on. EquipItemDic stays null until SetEquipItemDic has been called, which turns the six weapon,
 * shield and costume codes into item entries through UserInfoHelper.
 */
using Script.Data.Enum;
using Script.GameSystem.Job;
using Script.UI;

using Sfs2X.Entities.Data;

using System.Collections.Generic;

public class DCharSimpleInfo : IUserinfo
{
    private readonly int cid              ;
    public  readonly string name          ;
    private readonly byte job             ;
    private readonly byte gender            ;
    public  readonly  short level           ;
    private readonly int exp                ;
    private readonly int face               ;
    private readonly int hair               ;
    private readonly byte hair_color        ;
    private readonly int weapon             ;
    private readonly int shield             ;
    private readonly int c_weapon           ;
    private readonly int c_helmet           ;
    private readonly int c_cape             ;
    private readonly int c_armor            ;
    public  readonly long insert_dt         ;
    
    private readonly int userID;

    private readonly BaseJob.E_Job    e_job;
    private readonly BaseJob.E_Gender e_gender;
    
    private Dictionary<ItemPos, DCharItem> equipItemDic;

    /// <summary>
    /// Builds a default-looking character for the given job and gender. Only appearance and
    /// equipment codes are filled, so cid, name, level, exp and insert_dt keep their default values
    /// (0 or null). Weapon and shield depend on job alone; the rest depend on job and gender.
    /// </summary>
    public DCharSimpleInfo(BaseJob.E_Job e_job, BaseJob.E_Gender e_gender)
    {
        this.e_job    = e_job;
        this.e_gender = e_gender;

        this.hair       = BaseJob.GetDefaultHairCode  (e_job, e_gender);
        this.hair_color = BaseJob.GetDefaultHairColor (e_job, e_gender);
        this.face       = BaseJob.GetDefaultFaceCode  (e_job, e_gender);
        this.weapon     = BaseJob.GetDefaultWeaponCode(e_job);
        
        this.c_weapon  = BaseJob.GetDefaultCostumeWeaponCode  (e_job, e_gender);
        this.c_armor   = BaseJob.GetDefaultCostumeArmorCode   (e_job, e_gender);
        this.c_cape    = BaseJob.GetDefaultCostumeBackpackCode(e_job, e_gender);
        this.c_helmet  = BaseJob.GetDefaultCostumeHelmetCode  (e_job, e_gender);
        this.shield     = BaseJob.GetDefaultShieldCode(e_job);
    }

    /// <summary>
    /// Reads each field from its numeric string key. Job and gender arrive as bytes and are
    /// converted to enums last, so the enum fields always mirror the raw bytes read here.
    /// </summary>
    public DCharSimpleInfo(ISFSObject obj)
    {
        cid        = SFSObjectUtil.GetInt   (obj, "1");     
        name       = SFSObjectUtil.GetString(obj, "2");     
        job        = SFSObjectUtil.GetByte  (obj, "3");     
        gender     = SFSObjectUtil.GetByte  (obj, "4");     
        level      = SFSObjectUtil.GetShort (obj, "5");     
        exp        = SFSObjectUtil.GetInt   (obj, "6");     
        face       = SFSObjectUtil.GetInt   (obj, "7");     
        hair       = SFSObjectUtil.GetInt   (obj, "8");     
        hair_color = SFSObjectUtil.GetByte  (obj, "9");     
        weapon     = SFSObjectUtil.GetInt   (obj, "10");
        shield     = SFSObjectUtil.GetInt   (obj, "11");
        c_weapon   = SFSObjectUtil.GetInt   (obj, "12");
        c_helmet   = SFSObjectUtil.GetInt   (obj, "13");
        c_cape     = SFSObjectUtil.GetInt   (obj, "14");
        c_armor    = SFSObjectUtil.GetInt   (obj, "15");
        insert_dt  = SFSObjectUtil.GetLong  (obj, "16");
        e_job      = Constants.ToEnum<BaseJob.E_Job   >(job   );
        e_gender   = Constants.ToEnum<BaseJob.E_Gender>(gender);
    }

    public int UserID
    {
        get { return userID; }
    }

    public int CharacterID
    {
        get { return cid; }
    }

    public string CharacterName
    {
        get { return name; }
    }

    public BaseJob.E_Job CharacterJob
    {
        get { return e_job; }
    }

    public BaseJob.E_Gender CharacterGender
    {
        get { return e_gender; }
    }

    public short CharacterLevel
    {
        get { return 99; }
    }

    public string ProfileURL
    {
        // Comes from the LoginManager singleton rather than from this object's own data.
        get { return NonCreateSingleton<LoginManager>.Instance.ProfileURL; }
    }

    public int Face  
    {
        get { return face; }
    }

    public int Hair
    {
        get { return hair; }
    }

    public byte Hair_color
    {
        get { return hair_color; }
    }

    public Dictionary<ItemPos, DCharItem> EquipItemDic
    {
        get
        {
            return equipItemDic;
        }
    }

    /// <summary>
    /// Returns appearance codes in a fixed order: weapon, shield, costume weapon, helmet, cape,
    /// armor, then face and hair. A new list is built on every call, so changing it does not affect
    /// this object.
    /// </summary>
    public List<int> GetItemCodeList()
    {
        List<int> tempList = new List<int>(6);
        tempList.Add(weapon  );
        tempList.Add(shield  );
        tempList.Add(c_weapon);
        tempList.Add(c_helmet);
        tempList.Add(c_cape  );
        tempList.Add(c_armor );
        tempList.Add(face    );
        tempList.Add(hair    );

        return tempList;
    }

    public void SetEquipItemDic()
    {
        // Face, hair and hair colour are not passed, so the dictionary covers equipment only.
        // Calling again replaces the previous dictionary.
        equipItemDic = UserInfoHelper.GetEquipItemDic(e_gender,
            weapon, shield, c_weapon, c_helmet, c_cape, c_armor);
    }
}
