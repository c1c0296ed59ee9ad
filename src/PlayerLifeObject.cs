/*
 * An obstacle that enemy attacks can damage but nothing else can. Each EnemyAttack hit lowers a
 * hit-point value that is clamped at zero, tweens a tk2d health bar and flashes the child
 * materials white. At zero, the obstacle normally plays its Die clip and is destroyed. When
 * isPlayerDie is set, it instead kills the player, plays a destruction clip on the
 * Ch7_Z04_H_Destroy child, and reverses that clip when the player revives. It reports itself as
 * neither targetable nor attackable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerLifeObject : DamageAbleObjectBase
{
	[SerializeField]
	int maxHitPoint;
	
	/// <summary>
	/// -1 means not yet initialised; Damage ignores hits until Start sets it to maxHitPoint.
	/// </summary>
	int curHitPoint = -1;
	
	public int CurHitPoint
	{
		get { return curHitPoint; }
		// Clamps to zero and redraws the bar only when the value actually changes, so repeated
		// writes of the same value don't restart the tween.
		private set
		{
			if (value < 0)
				value = 0;
			if (value != curHitPoint)
			{
				curHitPoint = value;
				
				hpbarUpdate();
			}
		}
	}
	
	/// <summary>
	/// Never assigned here, so it stays 0 and the critical chance equals the attack's own.
	/// </summary>
	int criticalAvoid;
	
	[SerializeField]
	[TooltipCustom("플레이어가 같이 죽는지", "체크되어 있다면 이 오브젝트가 사망할때 플레이어도 사망합니다.", null)]
	public bool isPlayerDie = false;
	
	[SerializeField]
	string effectName = string.Empty;
	

	#region 임시처리(HP관련)
	[SerializeField]
	string myName = "문";
	public string MyName
	{
		get { return myName; }
		set { myName = value; }
	}
	
	public int CurHP
	{
		get { return curHitPoint; }
	}
	public int MaxHP
	{
		get { return maxHitPoint; }
		// Sets both the maximum and the current value directly, with no clamp and no bar update.
		set { curHitPoint = maxHitPoint = value; }
	}
	#endregion
	
	Transform fontTF = null;
	
	Transform nameTF = null;
	
	GameObject tk2dHpBarSpriteGO;
	tk2dSlicedSprite tk2dHpBarSprite;
	
	float healthBarLength;
	
	GameObject myGameObject;
	
	public int Defence = 1;
	
	bool isDie = false;
	
	List<Material> matList = new List<Material>();
	
	Animation ani;
	
	GameObject goEF_01;
	GameObject goEF_02;
	
	public bool IsDie
	{
		get { return isDie; }
		// Setting it false refills hit points; setting it true leaves them unchanged.
		set
		{
			if (isDie != value)
			{
				isDie = value;
				
				if(!isDie)
					CurHitPoint = maxHitPoint;
			}
		}
	}
	
	public System.Action<string> OnDamage;

	void Awake()
	{
		myGameObject = base.gameObject;
		
		matList.Clear();
		foreach (Renderer rd in GetComponentsInChildren<Renderer>())
			matList.Add(rd.material);
		
		// Black is the resting colour; DmgBlink fades the materials toward white and back to
		// black.
		foreach (Material mat in matList)
			mat.SetColor("_Color", Color.black);
		
		fontTF = CachedTransform.FindChild("Font");
		
		nameTF = CachedTransform.FindChild("Hp");
		if (nameTF != null)
		{
			tk2dHpBarSprite = nameTF.FindChild("Sliced Front").GetComponent<tk2dSlicedSprite>();
			tk2dHpBarSpriteGO = tk2dHpBarSprite.gameObject;
			
			nameTF = nameTF.FindChild("Name");
			
			healthBarLength = tk2dHpBarSprite.dimensions.x;
		}

		// In this mode the material list is rebuilt from the Ch7_Z04_H_Destroy child only, so only
		// that child flashes on hits.
		if (isPlayerDie == true)
		{
			ani = transform.FindChild("Ch7_Z04_H_Destroy").animation;
			
			matList.Clear();
			foreach (Renderer rd in transform.FindChild("Ch7_Z04_H_Destroy").GetComponentsInChildren<Renderer>())
				matList.Add(rd.material);
			
			foreach (Material mat in matList)
				mat.SetColor("_Color", Color.black);
			
			initAniDefence(ani.transform.FindChild("Defence_Destroy"));
		}
		else
			ani = animation;
	}
	
	void Start()
	{
		CurHitPoint = maxHitPoint;
	}

	#region Defence Revive
	void OnEnable()
	{
		// The revive subscription is added only in isPlayerDie mode.
		if (isPlayerDie == true)
			CharacterManager.Instance.m_PlayerAnimation.OnRevive += new System.Action(onPlayerRevive);
	}
	
	void OnDisable()
	{
		if (CharacterManager.Instance != null && CharacterManager.Instance.m_PlayerAnimation != null)
			CharacterManager.Instance.m_PlayerAnimation.OnRevive -= new System.Action(onPlayerRevive);
	}

	void onPlayerRevive()
	{
		IsDie = false;
		
		playReviveDefence();
		CurHitPoint = maxHitPoint;
	}
	#endregion
	
	#region Animation Defence
	void initAniDefence(Transform tf)
	{
		goEF_01 = tf.FindChild("EF_Defence_01").gameObject;
		goEF_02 = tf.FindChild("EF_Defence_02").gameObject;
		
		// Def_Dmg plays on a higher layer than the loop and die clips, so playing it does not stop
		// them.
		ani["Def_Loop"].layer = 0;
		ani["Def_Die"].layer = 0;
		ani["Def_Dmg"].layer = 1;
		
		playLoopDefence();
	}
	
	void playDamageDefence()
	{
		ani.Play("Def_Dmg");
	}
	
	void playDieDefence()
	{
		ani["Def_Die"].time = 0;
		ani["Def_Die"].speed = 1f;
		
		ani.Play("Def_Die");
		setActiveEF01(false);
		
		StartCoroutine("waitForDieEffectDefence");
	}
	
	void playReviveDefence()
	{
		setActiveEF01(false);
		
		// Playing Def_Die from its end at speed -1 runs the destruction backwards as the revive.
		ani["Def_Die"].time = ani["Def_Die"].length;
		ani["Def_Die"].speed = -1f;
		
		ani.Play("Def_Die");
		StartCoroutine("waitForPlayLoopDefence");
	}
	
	void playLoopDefence()
	{
		ani.Play("Def_Loop");
		setActiveEF01(true);
	}
	
	void setActiveEF01(bool active)
	{
		goEF_01.SetActive(active);
	}
	
	void setActiveEF02(bool active)
	{
		goEF_02.SetActive(active);
	}
	
	IEnumerator waitForPlayLoopDefence()
	{
		// The loop clip resumes 1.05 s before the reversed clip would finish.
		yield return new WaitForSeconds(ani["Def_Die"].length - 1.05f);
		
		playLoopDefence();
	}
	
	IEnumerator waitForDieEffectDefence()
	{
		setActiveEF02(true);
		
		yield return new WaitForSeconds(5f);
		
		setActiveEF02(false);
	}
	#endregion
	
	public override void Damage(PlayerAttack playerAttack, FriendData fd, int attackID = 0, int attackLevel = 0)
	{
	}
	
	public override void Damage(EnemyAttack enemyAttack)
	{
		if(enemyAttack == null)
			return;
		
		if(CurHP == -1)
			return;
		
		if(IsDie)
			return;
		
		if(OnDamage != null)
		{
			OnDamage.Invoke(MyName);
		}
		
		int attPoint, attBonus, criticalAttack, min, max;
		enemyAttack.AttackDamageCalc(out attPoint, out attBonus, out criticalAttack, out min, out max);

		// Example: min 10 and max 20 roll 15, minus Defence 1 gives 14. On a critical (a permille
		// check against criticalAttack minus criticalAvoid), the damage becomes attPoint +
		// round(14 × attBonus / 1000). Any result of 0 or below becomes 1.
		int attackPower = NGUITools.RandomRange(min, max);
		attackPower = attackPower - Defence;
		int criticalAttackPercent = criticalAttack - criticalAvoid;
		
		if(CustomUtils.IsPermilliRangeCheck(criticalAttackPercent))
		{
			attackPower = attPoint + (CustomUtils.RoundToInt(attackPower * attBonus * 0.001f));
		}
		
		if(attackPower <= 0)	attackPower = 1;
		
		EffectPoolManager.Instance.ShowEffect("Player Damage Font", fontTF);
		
		if (isPlayerDie)
			playDamageDefence();
		else
		{
			ani.Stop();
			
			if (ani["Dmg"] != null)
				ani.Play("Dmg");
		}
		
		// The setter clamps at 0, so the == 0 test below also catches overkill. isDie is then set
		// directly, bypassing the IsDie setter.
		if(CurHitPoint > 0)
			CurHitPoint = CurHitPoint - attackPower;
		if(CurHitPoint == 0)
		{
			isDie = true;
			if(isPlayerDie)
			{
				// Passes int.MinValue as the adjustment so the player dies together with this
				// object, as the isPlayerDie option describes.
				CharacterManager.Instance.m_PlayerHealth.AdjustCurrentHealth(int.MinValue, null, true, false, true);
				playDieDefence();
			}
			else
				StartCoroutine("Die");
		}
		
		// Restarting the coroutine makes every hit flash again from black.
		StopCoroutine("DmgBlink");
		StartCoroutine("DmgBlink");
	}
	
	void hpbarUpdate()
	{
		if (tk2dHpBarSprite == null)
			return;
		
		// Example: 30 of 120 HP gives a ratio of 0.25, so the bar tweens over 0.2 s to a quarter
		// of its original width.
		float displayHealthRatio = (float)CurHitPoint / (float)maxHitPoint;
		
		if (displayHealthRatio < 0)
			displayHealthRatio = 0;
		
		Vector2 targetDimension = Vector2.one;
		
		targetDimension.x = (healthBarLength * displayHealthRatio);
		targetDimension.y = tk2dHpBarSprite.dimensions.y;
		
		tk2dSlicedTweenScale.Begin(tk2dHpBarSpriteGO, 0.2f, targetDimension);
	}
	
	IEnumerator DmgBlink()
	{
		foreach (Material mat in matList)
			mat.SetColor("_Color", Color.black);
		
		float color = 0f;
		int phase = 0;
		while (true)
		{
			switch (phase)
			{
			case 0:
				// At 15 per second the brightness passes 1 after about 0.07 s and then falls back,
				// so one flash lasts roughly 0.13 s.
				color += 15f * Time.deltaTime;
				if (color > 1f)
					phase = 1;
				break;
			
			case 1:
				color -= 15f * Time.deltaTime;
				if (color < 0f)
				{
					foreach (Material mat in matList)
						mat.SetColor("_Color", Color.black);
					yield break;
				}
				break;
			}
			
			foreach (Material mat in matList)
				mat.SetColor("_Color", new Color(color, color, color));
			
			yield return null;
		}
	}
	
	IEnumerator Die()
	{
		if(!string.IsNullOrEmpty(effectName))
			Instantiate(CharacterManager.Instance.GetEffects(effectName), CachedTransform.position, Quaternion.identity);
		
		if (ani != null)
		{
			ani.Stop();
			if (ani["Die"] != null)
			{
				ani.Play("Die");
				for (;;)
				{
					// Waits until no clip is playing on this Animation before destroying.
					if (!ani.isPlaying)
					{
						DestroyME();
						break;
					}
					yield return null;
				}
			}
			else
				DestroyME();
		}
		else
			DestroyME();
	}

	void DestroyME()
	{
		// In isPlayerDie mode the object is kept so it can revive with the player.
		if(!isPlayerDie)
			Destroy(gameObject);
	}

	public override bool IsDamageAble(string attackerTag)
	{
		// Only attackers tagged Enemy can do damage, and only while this object is alive and
		// active in the hierarchy.
		if (attackerTag == "Enemy")
		{
			if (isDie)	return false;
			return myGameObject.activeInHierarchy;
		}
		else
			return false;
	}

	#region 공격 인터페이스
	protected override E_TargetType GetMyType()
	{
		return E_TargetType.Obstacle;
	}

	public override bool IsTargetAble()
	{
		return false;
	}

	public override bool IsAttackAble()
	{
		return false;
	}
	#endregion 공격 인터페이스
}
