/*
 * Acts as a damageable tower object whose rules switch on the InfinityTowerType mode. In Offence
 * mode players damage it; crossing half health can trigger a middle-prefab wave, and death opens
 * the gate animation and may clear the stage. In Defence mode only enemies damage it, its death
 * plays the die effect and drops the player's health, and the player's revive restores it. Hit
 * points flow through CurHitPoint, which redraws the health bar, and IsDie, whose setter drives
 * EnemySpawnManager and the clear state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfinityTowerObject : DamageAbleObjectBase
{
	private int defence;
	private int criticalAvoid;

	[SerializeField]
	private bool DieIsClear = false;

	private int curHitPoint = -1;
	private int maxHitPoint = -1;
	public int CurHitPoint
	{
		get { return curHitPoint; }
		// Clamps negatives to 0 and redraws the bar only on an actual change, so a repeated 0
		// leaves the bar untouched.
		private set
		{
			if (value < 0)
			{
				value = 0;
			}

			if (value != curHitPoint)
			{
				curHitPoint = value;
				hpbarUpdate();
			}
		}
	}

	private bool isDie = false;
	/// <summary>
	/// 체력이 0이면 True
	/// </summary>
	public bool IsDie
	{
		get { return this.isDie; }
		// Every assignment, true or false, runs these side effects; in Offence mode each one makes
		// EnemySpawnManager drop its leading regen pairs.
		private set
		{
			this.isDie = value;

			if (NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType == InfinityTowerType.E_TowerType.Offence && EnemySpawnManager.Instance != null)
				EnemySpawnManager.Instance.DeleteRegenDecision();

			// Only an object flagged DieIsClear ends the stage. It sets clear and stops all
			// spawning, and in Offence mode it also kills the remaining enemies before the
			// callback runs.
			if (isDie && this.DieIsClear)
			{
				if (NonCreateSingleton<InfinityTowerType>.Instance != null)
					NonCreateSingleton<InfinityTowerType>.Instance.IsClear = true;

				if (EnemySpawnManager.Instance != null)
					EnemySpawnManager.Instance.SpawnStop();

				if (EnemyManager.Instance != null && NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType == InfinityTowerType.E_TowerType.Offence)
					EnemyManager.Instance.EnemyAllDie();

				if (this.onDieIsClear != null)
					this.onDieIsClear();
			}
		}
	}

	private Animation ani;
	private GameObject goEF_01;
	private GameObject goEF_02;
	private bool isFirst = true;

	private GameObject myGameObject = null;

	private Transform fontTF = null;
	private Transform nameTF = null;

	private GameObject tk2dHpBarSpriteGO = null;
	private tk2dSlicedSprite tk2dHpBarSprite;

	private float healthBarLength = 0f;

	private System.Action onDieIsClear;

	private List<Material> matList = new List<Material>();

	void Awake()
	{
		fontTF = CachedTransform.FindChild("Font");
		nameTF = CachedTransform.FindChild("Hp");

		if (nameTF != null)
		{
			tk2dHpBarSprite = nameTF.FindChild("Sliced Front").GetComponent<tk2dSlicedSprite>();
			tk2dHpBarSpriteGO = tk2dHpBarSprite.gameObject;

			nameTF = nameTF.FindChild("Name");

			healthBarLength = tk2dHpBarSprite.dimensions.x;
		}

		myGameObject = gameObject;
	}

	void OnEnable()
	{
		// Subscribed while enabled so the player's revive can restore this object; OnDisable
		// unsubscribes behind null checks for teardown.
		CharacterManager.Instance.m_PlayerAnimation.OnRevive += onPlayerRevive;
	}

	void OnDisable()
	{
		if (CharacterManager.Instance != null && CharacterManager.Instance.m_PlayerAnimation != null)
			CharacterManager.Instance.m_PlayerAnimation.OnRevive -= onPlayerRevive;
	}

	/// <summary>
	/// In Defence mode a player revive undoes this object's death: it is alive again, plays the die
	/// animation in reverse and gets full hit points.
	/// </summary>
	private void onPlayerRevive()
	{
		if (NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType == InfinityTowerType.E_TowerType.Defence)
		{
			this.IsDie = false;
			playReviveDefence();

			this.CurHitPoint = this.maxHitPoint;
		}
	}

	#region EFFECT방어

	private void initAniDefence(Transform tf)
	{
		goEF_01 = tf.FindChild("EF_Defence_01").gameObject;
		goEF_02 = tf.FindChild("EF_Defence_02").gameObject;
		
		// Loop and die share layer 0, so playing one stops the other, while damage on layer 1
		// plays over them without stopping them.
		ani["Def_Loop"].layer = 0;
		ani["Def_Die"].layer = 0;
		ani["Def_Dmg"].layer = 1;

		playLoopDefence();
	}

	private void playDamageDefence()
	{
		ani.Play("Def_Dmg");
	}

	private void playDieDefence()
	{
		// Time and speed are reset because a revive leaves this clip set to play backward.
		ani["Def_Die"].time = 0f;
		ani["Def_Die"].speed = 1f;
		SoundManager.Instance.PlayEffect("Effect/Etc/Def_Die", 0f);

		ani.Play("Def_Die");
		setActiveEF01(false);

		StartCoroutine("waitForDieEffectDefence");
	}

	private void playReviveDefence()
	{
		setActiveEF01(false);
		// Plays the die clip backward from its end as the revive animation.
		ani["Def_Die"].time = ani["Def_Die"].length;
		ani["Def_Die"].speed = -1f;

		ani.Play("Def_Die");

		StartCoroutine("waitForPlayLoopDefence");
	}

	private void playLoopDefence()
	{
		ani.Play("Def_Loop");
		setActiveEF01(true);
	}

	private void setActiveEF01(bool active)
	{
		goEF_01.SetActive(active);
	}

	private void setActiveEF02(bool active)
	{
		goEF_02.SetActive(active);
	}

	private IEnumerator waitForPlayLoopDefence()
	{
		// Resumes the idle loop 1.05 s before the reversed clip finishes; for a 3 s clip, that is
		// after 1.95 s.
		yield return new WaitForSeconds(ani["Def_Die"].length - 1.05f);
		playLoopDefence();
	}

	private IEnumerator waitForDieEffectDefence()
	{
		setActiveEF02(true);
		// The second effect stays visible for five seconds after death.
		yield return new WaitForSeconds(5f);
		setActiveEF02(false);
	}

	#endregion
	#region EFFECT공격

	private void initAniOffence()
	{
		ani["Infinity Gate_Loop"].layer = 0;
		ani["Infinity Gate_Open"].layer = 0;
		ani["Infinity Gate_Unlock"].layer = 0;

		playLoopOffence();
	}

	private void playOpenOffence()
	{
		ani.Stop();
		ani.Play("Infinity Gate_Unlock");
		ani.PlayQueued("Infinity Gate_Open");
		SoundManager.Instance.PlayEffect("Effect/Etc/InfinityGate_UnLockToOpen", 0f);
	}

	private void playLoopOffence()
	{
		ani.Play("Infinity Gate_Loop");
	}

	#endregion

	/// <summary>
	/// 데미지 연출.
	/// </summary>
	/// <returns></returns>
	private IEnumerator DmgBlink()
	{
		// Ramps the material colour from black up past 1 and back down at 15 units per second,
		// about 0.07 s each way, and ends on black.
		foreach (Material mat in this.matList)
		{
			mat.SetColor("_Color", Color.black);
		}

		float color = 0;
		int phase = 0;

		while (true)
		{
			switch (phase)
			{
				case 0:
					color += 15 * Time.deltaTime;

					if (color > 1)
					{
						phase = 1; // fade out
					}
					break;
				case 1:
					color -= 15 * Time.deltaTime;

					if (color < 0)
					{
						foreach (Material mat in this.matList)
						{
							mat.SetColor("_Color", Color.black);
						}
						yield break;
					}
					break;
			}

			foreach (Material mat in this.matList)
			{
				mat.SetColor("_Color", new Color(color, color, color));
			}
			yield return null;
		}
	}

	// 데미지
	public override void Damage(PlayerAttack playerAttack, FriendData fd, int attackID = 0, int attackLevel = 0)
	{
		if (NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType == InfinityTowerType.E_TowerType.Offence)
		{
			int atk = 0;
			int per = 0;
			int cri = 0;
			int dmgMin = 0;
			int dmgMax = 0;

			playerAttack.AttackDamageCalc(out atk, out per, out cri, out dmgMin, out dmgMax);
			// Defence is subtracted before the critical roll, so a critical scales the reduced
			// value: v 100 and per 1500 give atk + 150.
			int v = NGUITools.RandomRange(dmgMin, dmgMax);
			v -= defence;

			bool isCritical = CustomUtils.IsPermilliRangeCheck(cri);
			if (isCritical)
			{
				v = atk + CustomUtils.RoundToInt(v * per * 0.001f);
			}

			// Every hit deals at least 1, even when defence exceeds the roll.
			if (v <= 0)
			{
				v = 1;
			}

			EffectPoolManager.Instance.ShowEffect(!isCritical ? "Damage Font" : "Critical Font", fontTF, v.ToString());
			this.damageEffect(fd);

			// Subtracts only while above 0. The setter clamps any overshoot to exactly 0, which
			// the death check below needs.
			if (CurHitPoint > 0)
				CurHitPoint -= v;

			// Fires the big wave once, the first time a stage-clearing object's health falls to
			// half or below: with a max of 1000, a hit leaving 500 triggers it.
			if (NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType == InfinityTowerType.E_TowerType.Offence && this.DieIsClear && isFirst
				&& ((float)CurHitPoint / (float)maxHitPoint) <= 0.5f)
			{
				isFirst = false;
				EnemySpawnManager.Instance.WaveSpawn(true);
			}

			if (this.CurHitPoint == 0)
			{
				IsDie = true;
				playOpenOffence();

				// A gate that does not clear the stage releases a big wave when it opens.
				if (NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType == InfinityTowerType.E_TowerType.Offence && this.DieIsClear == false)
					EnemySpawnManager.Instance.WaveSpawn(true);
			}

			// Restarting the blink makes each hit begin a fresh flash.
			StopCoroutine("DmgBlink");
			StartCoroutine("DmgBlink");
		}

	}

	// 데미지
	public override void Damage(EnemyAttack enemyAttack)
	{
		if (enemyAttack == null)
		{
			return;
		}

		if (NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType == InfinityTowerType.E_TowerType.Defence)
		{
			SoundManager.Instance.PlayEffect("Effect/Etc/Def_Dmg", 0f);

			int atk = 0;
			int per = 0;
			int cri = 0;
			int dmgMin = 0;
			int dmgMax = 0;

			enemyAttack.AttackDamageCalc(out atk, out per, out cri, out dmgMin, out dmgMax);
			int v = NGUITools.RandomRange(dmgMin, dmgMax);
			v -= defence;

			// The object's criticalAvoid lowers the attacker's critical value before the roll.
			int avoidCri = cri - criticalAvoid;

			bool isCritical = CustomUtils.IsPermilliRangeCheck(avoidCri);
			if (isCritical)
			{
				v = atk + CustomUtils.RoundToInt(v * per * 0.001f);
			}

			if (v <= 0)
			{
				v = 1;
			}

			EffectPoolManager.Instance.ShowEffect("Player Damage Font", fontTF);
			playDamageDefence();

			if (CurHitPoint > 0)
				CurHitPoint -= v;

			if (this.CurHitPoint == 0)
			{
				IsDie = true;
				playDieDefence();
				// Passes int.MinValue as the adjustment, tying this object's death to the
				// player's; onPlayerRevive brings it back when the player revives.
				CharacterManager.Instance.m_PlayerHealth.AdjustCurrentHealth(int.MinValue);
			}

			StopCoroutine("DmgBlink");
			StartCoroutine("DmgBlink");
		}
	}


	private void hpbarUpdate()
	{
		if (nameTF != null)
		{
			// Bar width is the health fraction times the original width: max 1000, current 250 and
			// width 200 give 50, tweened over 0.2 s with the height kept.
			float v = (float)CurHitPoint / (float)maxHitPoint;

			if (v < 0)
			{
				v = 0;
			}

			Vector2 scale = Vector2.one;
			scale.x = healthBarLength * v;
			scale.y = tk2dHpBarSprite.dimensions.y;

			tk2dSlicedTweenScale.Begin(tk2dHpBarSpriteGO, 0.2f, scale);
		}
	}

	private void damageEffect(FriendData fd)
	{
		// The hit effect's name comes from the attacker's job class rule with the EF_Mon_Hit_
		// prefix and is shown at the health bar.
		string effectName = fd.CharacterBaseJob.GetClassRule("EF_Mon_Hit_", string.Empty);

		if (tk2dHpBarSprite != null)
			EffectPoolManager.Instance.ShowEffect(effectName, tk2dHpBarSprite.transform.position);
	}

	/// <summary>
	/// 데미지를 받을수있는 상황인지 확인
	/// </summary>
	/// <param name="attackerTag"></param>
	/// <returns></returns>
	public override bool IsDamageAble(string attackerTag)
	{
		// In Defence, player-side tags are refused, and enemies may hit while it is alive and
		// active; any other tag falls through to IsAttackAble, which is false in Defence. In
		// Offence, enemies are refused, and every other tag may hit while it is alive and active.
		if (NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType == InfinityTowerType.E_TowerType.Defence)
		{
			if (attackerTag == "Player" || attackerTag == "AIPlayer" || attackerTag == "MultiPlayer")
			{
				return false;
			}
		}
		else if (NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType == InfinityTowerType.E_TowerType.Offence && attackerTag == "Enemy")
		{
			return false;
		}

		if (NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType == InfinityTowerType.E_TowerType.Defence && attackerTag == "Enemy")
		{
			return IsDie == false && myGameObject.activeInHierarchy == true;
		}

		return IsAttackAble();
	}

	// 타겟 가능
	public override bool IsTargetAble()
	{
		// Never targetable in Defence mode; otherwise targetable while alive and while its
		// GameObject is active in the hierarchy.
		if (NonCreateSingleton<InfinityTowerType>.Instance.e_TowerType == InfinityTowerType.E_TowerType.Defence)
		{
			return false;
		}

		return IsDie == false && myGameObject.activeInHierarchy == true;
	}

	// 공격 가능 판단
	public override bool IsAttackAble()
	{
		return IsTargetAble();
	}

	protected override E_TargetType GetMyType()
	{
		return E_TargetType.InfinityTowerObject;
	}
}
