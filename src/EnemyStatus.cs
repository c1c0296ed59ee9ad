/*
 * Loads an enemy's combat numbers from the monster status table by Level and e_Monster. It also
 * creates the matching HP bar prefab under the enemy and keeps the bar's name label in the current
 * language. Init runs only once per instance: it reads the status, builds the bar, then calls
 * EnemyHealth.Init, which reads HealthPoint. The damage and defence getters return 0 until the
 * status is loaded.
 */
using UnityEngine;
using Assets.src.datas;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using CodeStage.AntiCheat.ObscuredTypes;
using E_Monster = Constants.StatusEnum.E_Monster;

public class EnemyStatus : BaseLocalizeLabel {
    
    public int Level = 1;
    public E_Monster e_Monster;
    private EnemyStatusData status;

    /// <summary>
    /// These are readonly and keep their initial values; readStatus does not fill them.
    /// </summary>
    public readonly ObscuredInt Critical = 0;
    public readonly ObscuredInt CriticalAvoid = 0;
    public readonly ObscuredInt CriticalDamageAdd = 0;
    public readonly ObscuredInt CriticalDamagePer = 0;

    public readonly ObscuredInt Accuracy = 1000;
    public readonly ObscuredInt Dodge = 0;

    
    private UILabel enemyName;
    
    private int enemyNameID;
    public int EnemyNameID
    {
        get
        {
            return enemyNameID;
        }
        set
        {
            // Setting the ID rewrites the label only if a bar already exists; onLocalize later
            // re-applies it.
            enemyNameID = value;
            if(enemyName != null)
            {
                enemyName.text = LanguageUtil.ToLanguageText(enemyNameID);
            }
        }
    }

    private GameObject go_HB;

    private bool isFirstInit = true;

    public int MinAttackDamage
    {
        get{ return status != null ? status.MinDamage : 0; }
    }
    
    public int MaxAttackDamage
    {
        get{ return status != null ? status.MaxDamage : 0; }
    }

    public int Defence
    {
        get{ return status != null ? status.Defence : 0; }
    }

    public ObscuredInt HealthPoint
    {
        get; set;
    }

    public void Init()
    {
        if(isFirstInit)
        {
            isFirstInit = false;
            
            readStatus();
            LoadHPBar(e_Monster);
    
            GetComponent<EnemyHealth>().Init();
        }
    }
    
    private void readStatus()
    {
        // Health is copied once from the table row; EnemyHealth.Init then takes it as MaxHP.
        status = NonCreateSingleton<StatusDataManager>.Instance.GetStatusMonster(Level, e_Monster);
        HealthPoint = status.Health;
    }

    public void LoadHPBar(E_Monster e_Monster)
    {
        string strMonsterHPBarPath = null;
        // Boss types return without a bar, because EnemyHealth shows bosses through
        // BossHPController. Any unlisted type leaves the path null and still reaches the clearing
        // below.
        switch(e_Monster)
        {
        case E_Monster.NormalMonster:
        case E_Monster.HardMonster:
            strMonsterHPBarPath = "Public/UI/Etc/Enemy HP Bar/Normal HP Bar";
            break;
            
        case E_Monster.RaidCore:
            strMonsterHPBarPath = "Public/UI/Etc/Enemy HP Bar/RaidCore HP Bar";
            break;
        case E_Monster.NormalBoss:
        case E_Monster.HardBoss:
        case E_Monster.RaidBoss:
        case E_Monster.Hidden_Boss:
            return;
        }
       
		// The bar attaches under a child named Monster Hp, or Middle Monster Hp as a fallback;
		// without either, no bar is created.
		Transform t = transform.FindChild("Monster Hp");
        if(t == null)
        {
            t = transform.FindChild("Middle Monster Hp");
        }
        if(t == null)
        {
            Constants.LogError("Monster HP가 빠져있습니다.: ", name);
            return;
        }

		// Existing children are destroyed immediately so only the newly created bar remains under
		// the anchor.
		if(t.childCount > 0)
		{
			foreach (Transform child in t) {
				DestroyImmediate(child.gameObject);
			}
		}

        go_HB = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>(strMonsterHPBarPath);
		if(go_HB != null)
        {
            enemyName = go_HB.GetComponentInChildren<UILabel>();
            
            Transform t_HB = go_HB.transform;
            // Resetting the local transform places the bar exactly at the anchor at unit scale.
            t_HB.parent = t;
            t_HB.localPosition = Vector3.zero;
            t_HB.localRotation = Quaternion.identity;
            t_HB.localScale = Vector3.one;
        }
        else
        {
            Constants.LogError("HP바를 찾을 수 없습니다.");
        }
    }

	public void HideHPBar()
    {
		CustomUtils.SetActive(go_HB, false);
	}



    protected override void onLocalize()
    {
        // Self-assignment re-runs the setter, which refreshes the label text after a language
        // change.
        EnemyNameID = EnemyNameID;
	}
}
