/*
 * Drives a player's visual effects and the attack colliders those effects carry. Init caches
 * sibling components and effect anchors, and asks the character's job for three reusable combo
 * effect objects. PlayEffect maps each combo step to one of those objects, a fresh instance, or
 * both. ShowEffect then plays them, and ColliderSetting loads each ColliderAttack with the
 * attack's power, status flags and target. SKillEffect does the same for active skills, and the
 * status, level-up, fever, hit and alert methods create their effect on first use and toggle it
 * afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using ChainComboEnum = Constants.ChainComboEnum;
using Script.Data.Enum;
using Script.Data.Skill;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;
using UnityEngine;

public class PlayerEffect : MonoBehaviour
{
	/// <summary>
	/// The three combo effect objects are filled by job.SetEffect in Init and reused on every combo
	/// step rather than instantiated per hit.
	/// </summary>
	private GameObject ef_combo01;

	private GameObject ef_combo02;

	private GameObject ef_combo03;

	/// <summary>
	/// Cached in Init; the ArmorTF getter, FindTransform and the level-up and fever anchors all
	/// search under it, so Init must run before those are used.
	/// </summary>
	private Transform myTransform;

	/// <summary>
	/// Backing field for ArmorTF, the anchor that combo, dash and skill effect instances are
	/// parented to.
	/// </summary>
	private Transform armorTF;

	private PlayerAnimation playerAnimation;

	private PlayerAttack playerAttack;

	/// <summary>
	/// Anchors located by FindTransform. stunEffectTf and bossSkillAlertTF are both looked up by
	/// the same child name, so stun, slow and the boss alert share one anchor.
	/// </summary>
	private Transform hitEffectTf;

	private Transform stunEffectTf;

	private Transform burnEffectTf;

	private Transform burnEffectTf2;

	private Transform icedEffectTf;

	private Transform bossSkillAlertTF;

	private GameObject stunEffect;

	private GameObject burnEffect;

	private GameObject burnEffect2;

	private GameObject icedEffect;

	private GameObject slowEffect;

	private SkillAnimation skillAnimation;

	private ChainComboAnimation comboAnimation;

	private FriendData fd;

	private GameObject hitEffectFig;

	private GameObject hitEffectMag;

	private GameObject levelUpEffect;

	private GameObject hitEffectThi;

	/// <summary>
	/// Cached AnimationEndAutoDestroy on the iced effect, whose mode IcedEffect switches between
	/// showing and hiding.
	/// </summary>
	private AnimationEndAutoDestroy icedAutoDestroy;

	private CharacterStatus characterStatus;

	private BaseJob job;

	private GameObject feverEffect;

	/// <summary>
	/// Looks up the "armor" child on first read and caches it; Init assigns it directly as well.
	/// </summary>
	private Transform ArmorTF
	{
		get
		{
			if (armorTF == null)
			{
				armorTF = myTransform.FindChild("armor");
			}
			return armorTF;
		}
		set
		{
			armorTF = value;
		}
	}

	/// <summary>
	/// Only objects tagged "Player" resolve their anchors here; Init calls FindTransform again in
	/// any case.
	/// </summary>
	private void Start()
	{
		if (base.tag == "Player")
		{
			FindTransform();
		}
	}

	public void Init()
	{
		// myTransform must be set first because the ArmorTF getter and FindTransform both search
		// under it.
		myTransform = base.transform;
		ArmorTF = myTransform.FindChild("armor");
		fd = GetComponent<FriendData>();
		playerAnimation = GetComponent<PlayerAnimation>();
		playerAttack = GetComponent<PlayerAttack>();
		skillAnimation = GetComponent<SkillAnimation>();
		characterStatus = GetComponent<CharacterStatus>();
		comboAnimation = GetComponent<ChainComboAnimation>();
		// fd must be fetched before this line because the job comes from FriendData.
		job = fd.CharacterBaseJob;
		// The job supplies the three combo effect objects, built or found under the armor anchor.
		job.SetEffect(ArmorTF, out ef_combo01,
			out ef_combo02, out ef_combo03);
		// Anchors have to be resolved before FindEffect, which searches under them for effects
		// already present in the hierarchy.
		FindTransform();
		stunEffect = FindEffect(stunEffectTf, "EF_Stun");
		burnEffect = FindEffect(burnEffectTf, "EF_Burn");
		burnEffect2 = FindEffect(burnEffectTf2, "EF_Burn2");
		icedEffect = FindEffect(icedEffectTf, "EF_Iced");
		// The slow effect is searched under the stun anchor, the same place SlowEffect later
		// parents a new instance.
		slowEffect = FindEffect(stunEffectTf, "EF_Slow");
		levelUpEffect = FindEffect(myTransform.FindChild("armor"), "EF_LvUp");
		// Any pre-placed status effect found starts hidden; the matching Effect(true) method
		// re-enables it when needed.
		if (stunEffect != null)
		{
			stunEffect.SetActive(false);
		}
		if (burnEffect != null)
		{
			burnEffect.SetActive(false);
		}
		if (burnEffect2 != null)
		{
			burnEffect2.SetActive(false);
		}
		if (icedEffect != null)
		{
			icedEffect.SetActive(false);
		}
		if (slowEffect != null)
		{
			slowEffect.SetActive(false);
		}
		if (levelUpEffect != null)
		{
			levelUpEffect.SetActive(false);
		}
		// Only the local player gets level-up and fever effects. When none was found in the
		// hierarchy, one is created and immediately hidden so later calls only toggle it.
		if (fd.mPlayerType == PlayerType.Player)
		{
			if (levelUpEffect == null)
			{
				LevelUpEffect();
				levelUpEffect.SetActive(false);
			}
			if (feverEffect == null)
			{
				FeverEffect();
				feverEffect.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Resolves each named effect anchor under the player. A missing child only logs the object's
	/// name and leaves that field null, and later users call this again when their anchor is still
	/// null.
	/// </summary>
	private void FindTransform()
	{
		if (!CustomizeManager.FindChildWithName(myTransform, "p_ef_heart", out hitEffectTf))
		{
			Constants.LogError(name);
		}
		if (!CustomizeManager.FindChildWithName(myTransform, "p_ef_star", out stunEffectTf))
		{
			Constants.LogError(name);
		}
		if (!CustomizeManager.FindChildWithName(myTransform, "p_ef_burn_01", out burnEffectTf))
		{
			Constants.LogError(name);
		}
		if (!CustomizeManager.FindChildWithName(myTransform, "p_ef_burn_02", out burnEffectTf2))
		{
			Constants.LogError(name);
		}
		if (!CustomizeManager.FindChildWithName(myTransform, "p_ef_iced", out icedEffectTf))
		{
			Constants.LogError(name);
		}
		if (!CustomizeManager.FindChildWithName(myTransform, "p_ef_star", out bossSkillAlertTF))
		{
			Constants.LogError(name);
		}
	}

	/// <summary>
	/// Picks the effects for one combo step. go receives a reused combo object (ef_combo01..03),
	/// and go2 a new instance of a named effect prefab parented to the armor in ShowEffect. For
	/// example, OHS_Combo01_E yields go = ef_combo01 and go2 = a new "EF_OHS_Combo01_E", and
	/// THS_Combo02_D yields only go2. Both are returned to the caller through the out parameters.
	/// </summary>
	public void PlayEffect(ChainComboEnum.E_COMBO e_combo, List<float> power, bool isEffectExit, float EffectExitTime, bool isDownAttack, bool isBlow, bool isStun, bool isFrozen, bool isBurn, bool isSlow, float plusSpeed, out GameObject go, out GameObject go2, float stateRate, int attackSpeed, float time = 0f)
	{
		go = null;
		go2 = null;
		// Passed as effectName to ShowEffect, which then derives the animation name from the combo
		// value.
		string empty = string.Empty;
		switch (e_combo)
		{
		case ChainComboEnum.E_COMBO.DashAttack:
			// Dash attacks leave go and go2 null: the dash animation and its colliders are set up
			// directly, so ShowEffect plays nothing for them.
			playerAnimation.DashAttack();
			DashAttack(isDownAttack, isBlow, plusSpeed, stateRate);
			break;
		case ChainComboEnum.E_COMBO.OHS_Combo01_A:
		case ChainComboEnum.E_COMBO.OHS_Combo01_B:
		case ChainComboEnum.E_COMBO.OHS_Combo01_C:
		case ChainComboEnum.E_COMBO.OHS_Combo01_D:
		case ChainComboEnum.E_COMBO.OHS_Combo00_A:
			go = ef_combo01;
			break;
		case ChainComboEnum.E_COMBO.OHS_Combo01_E:
			go = ef_combo01;
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_OHS_Combo01_E")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.OHS_Combo02_E:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_OHS_Combo02_E")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.OHS_Combo03_D:
		case ChainComboEnum.E_COMBO.OHS_Combo03_E:
		case ChainComboEnum.E_COMBO.OHS_Combo03_F:
			go = ef_combo02;
			break;
		case ChainComboEnum.E_COMBO.OHS_Combo04_E:
			go = ef_combo03;
			break;
		case ChainComboEnum.E_COMBO.OHS_Combo04_F:
			go = ef_combo03;
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_OHS_Combo04_Dust")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.OHS_Combo05_C:
		case ChainComboEnum.E_COMBO.OHS_Combo05_D:
			go = ef_combo03;
			break;
		case ChainComboEnum.E_COMBO.OHS_Combo05_E:
			go = ef_combo03;
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_OHS_Combo05_Dust")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.THS_Combo01_A:
		case ChainComboEnum.E_COMBO.THS_Combo01_B:
		case ChainComboEnum.E_COMBO.THS_Combo01_C:
		case ChainComboEnum.E_COMBO.THS_Combo03_C:
		case ChainComboEnum.E_COMBO.THS_Combo00_A:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo01")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.THS_Combo01_D:
		case ChainComboEnum.E_COMBO.THS_Combo01_E:
		case ChainComboEnum.E_COMBO.THS_Combo04_C:
		case ChainComboEnum.E_COMBO.THS_Combo04_D:
		case ChainComboEnum.E_COMBO.THS_Combo04_E:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo01_D_E")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.THS_Combo02_D:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo02_D")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.THS_Combo02_E:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo02_E")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.THS_Combo03_D:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo03_D")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.THS_Combo03_E:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo03_E")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.THS_Combo04_B:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo04_B")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.THS_Combo05_D:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo05_D")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.THS_Combo05_E:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo05_E")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo01_A:
		case ChainComboEnum.E_COMBO.CL_Combo01_B:
			go = ef_combo01;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo01_C:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo01_C")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo01_D:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo01_D")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo01_E:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo01_E")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo02_E:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo02_E")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo02_F:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo02_F")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo03_D:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo03_D")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo03_E:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo03_E")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo03_F:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo03_F")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo04_C:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo04_C")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo04_D:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo04_D")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo04_E:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo04_E")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo04_F:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo04_F")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo05_C:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo05_C")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo05_D:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo05_D")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo05_E:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo05_E")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo05_F:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo05_F")) as GameObject;
			break;
		case ChainComboEnum.E_COMBO.CL_Combo06_F:
			go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo06_F")) as GameObject;
			break;
		// ST combos are matched in a nested switch. Any combo with no case here logs an error and
		// leaves both outputs null, so ShowEffect skips both effects.
		default:
			switch (e_combo)
			{
			case ChainComboEnum.E_COMBO.ST_Combo01_A:
				go = ef_combo01;
				break;
			case ChainComboEnum.E_COMBO.ST_Combo02_A:
			case ChainComboEnum.E_COMBO.ST_Combo02_C:
				go = ef_combo02;
				break;
			case ChainComboEnum.E_COMBO.ST_Combo02_B:
				go = ef_combo03;
				break;
			case ChainComboEnum.E_COMBO.ST_Combo02_D:
				go = ef_combo03;
				go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_ST_Combo02_D_Lightning")) as GameObject;
				break;
			case ChainComboEnum.E_COMBO.ST_Combo03_D:
				go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_ST_Combo03_D")) as GameObject;
				break;
			case ChainComboEnum.E_COMBO.ST_Combo04_C:
				go = ef_combo02;
				break;
			case ChainComboEnum.E_COMBO.ST_Combo04_D:
				go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_ST_Combo04_D")) as GameObject;
				break;
			case ChainComboEnum.E_COMBO.ST_Combo05_D:
				go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_ST_Combo05_D")) as GameObject;
				break;
			default:
				Constants.LogError("정의되지 않은 이펙트입니다: ", e_combo);
				break;
			}
			break;
		}
		ShowEffect(go, go2, power, isEffectExit, EffectExitTime, e_combo, isDownAttack, isBlow, isStun, isFrozen, isBurn, isSlow, plusSpeed, time, empty, stateRate, attackSpeed);
	}

	/// <summary>
	/// Plays the chosen effects and arms their colliders. Both use the same animation name, "EF_"
	/// plus the combo value's name (THS_Combo02_D gives "EF_THS_Combo02_D"). Speed is attackSpeed /
	/// 1000, so 1000 plays at normal speed and 1500 at 1.5x. Colliders are disabled whenever a
	/// multi dungeon is playing.
	/// </summary>
	private void ShowEffect(GameObject go, GameObject go2, List<float> power, bool isEffectExit, float effectExitTime, ChainComboEnum.E_COMBO e_combo, bool isDownAttack, bool isBlow, bool isStun, bool isFrozen, bool isBurn, bool isSlow, float plusSpeed, float time, string effectName, float stateRate, int attackSpeed)
	{
		Transform transform = null;
		Transform transform2 = null;
		if (effectName == string.Empty)
		{
			effectName = "EF_" + e_combo;
		}
		// The reused combo object must own an animation state with exactly effectName, since the
		// state is indexed without a null check.
		if (go != null)
		{
			transform = go.transform;
			Animation animation = go.animation;
			animation[effectName].time = time;
			animation[effectName].speed = (float)attackSpeed / 1000f;
			// Reactivating before Stop/Play restarts the clip even when the object had been
			// hidden.
			if (!go.activeSelf)
			{
				go.SetActive(true);
			}
			animation.Stop();
			animation.Play(effectName);
			ColliderSetting(go, power, isDownAttack, isBlow, isStun, isFrozen, isBurn, isSlow, stateRate, plusSpeed, MultiDungeonManager.Instance.IsDungeonPlaying);
			// Every played effect drifts 0.01 units upward linearly over 50 seconds via iTween.
			iTween.MoveAdd(go, iTween.Hash("y", 0.01, "easetype", iTween.EaseType.linear, "time", 50));
		}
		if (go2 != null)
		{
			// Fresh instances are attached to the armor at zero local offset and rotation so they
			// follow the player.
			transform2 = go2.transform;
			transform2.parent = ArmorTF;
			transform2.localPosition = Vector3.zero;
			transform2.localRotation = Quaternion.identity;
			Animation animation2 = go2.animation;
			if (animation2[effectName] != null)
			{
				animation2[effectName].speed = (float)attackSpeed / 1000f;
				animation2.Stop();
				animation2.Play(effectName);
			}
			else if (animation2[animation2.clip.name] != null)
			{
				animation2[animation2.clip.name].speed = (float)attackSpeed / 1000f;
				animation2.Stop();
				animation2.Play();
			}
			ColliderSetting(go2, power, isDownAttack, isBlow, isStun, isFrozen, isBurn, isSlow, stateRate, plusSpeed, MultiDungeonManager.Instance.IsDungeonPlaying);
			iTween.MoveAdd(go2, iTween.Hash("y", 0.01, "easetype", iTween.EaseType.linear, "time", 50));
		}
		// Only when requested does a coroutine detach the effects after effectExitTime; otherwise
		// they stay parented.
		if (isEffectExit)
		{
			StartCoroutine(EffectExit(transform, transform2, effectExitTime));
		}
	}

	/// <summary>
	/// After the delay, unparents the given transforms so the effects stay where they are in the
	/// world instead of following the player. Skill effects also clear SkillAnimation.SkillObj.
	/// </summary>
	private IEnumerator EffectExit(Transform tf, Transform tf2, float effectExitTime, bool isSkill = false)
	{
		yield return new WaitForSeconds(effectExitTime);
		if (tf != null)
		{
			tf.parent = null;
		}
		if (tf2 != null)
		{
			tf2.parent = null;
		}
		if (isSkill)
		{
			skillAnimation.SkillObj = null;
		}
	}

	/// <summary>
	/// Configures the dash hit. The job returns its dash effect object, and both it and ef_combo01
	/// get an empty power list and no stun, freeze, burn or slow flags.
	/// </summary>
	public void DashAttack(bool isDownAttack, bool isBlow, float plusSpeed, float stateRate)
	{
		GameObject dashGo = null;
		if (job != null)
		{
			dashGo = job.DashAttack(ArmorTF, ef_combo01);
		}
		ColliderSetting(ef_combo01, new List<float>(), isDownAttack, isBlow, false, false, false, false, stateRate, plusSpeed, MultiDungeonManager.Instance.IsDungeonPlaying);
		ColliderSetting(dashGo, new List<float>(), isDownAttack, isBlow, false, false, false, false, stateRate, plusSpeed, MultiDungeonManager.Instance.IsDungeonPlaying);
	}

	/// <summary>
	/// Makes every collider under go a trigger (the true argument includes inactive children), then
	/// loads each ColliderAttack on active children. When isNotUseCollider is set, only that flag
	/// is written and the other fields keep their previous values.
	/// </summary>
	private void ColliderSetting(GameObject go, List<float> power, bool isDownAttack, bool isBlow, bool isStun, bool isFrozen, bool isBurn, bool isSlow, float stateRate, float plusSpeed, bool isNotUseCollider = false)
	{
		Collider[] componentsInChildren = go.GetComponentsInChildren<Collider>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].isTrigger = true;
		}
		ColliderAttack[] componentsInChildren2 = go.GetComponentsInChildren<ColliderAttack>();
		foreach (ColliderAttack colliderAttack in componentsInChildren2)
		{
			if (isNotUseCollider)
			{
				colliderAttack.IsNotUseCollider = true;
				continue;
			}
			colliderAttack.IsNotUseCollider = false;
			colliderAttack.power = power;
			colliderAttack.IsDownAttack = isDownAttack;
			colliderAttack.IsBlow = isBlow;
			colliderAttack.IsStun = isStun;
			colliderAttack.IsFrozen = isFrozen;
			colliderAttack.IsBurn = isBurn;
			colliderAttack.IsSlow = isSlow;
			colliderAttack.PlusSpeed = plusSpeed;
			colliderAttack.StateRate = stateRate;
			// The combo animation's current attack-increase percent is copied per hit, so it
			// reflects the step being played at this moment.
			colliderAttack.IncAtkPer = comboAnimation.CurrentIncAtkPer;
			colliderAttack.AttackerTF = myTransform;
            colliderAttack.m_PlayerAttack = playerAttack;
            colliderAttack.PVPATK = (int)characterStatus.FinalStatus.PVPATK;
            
            bool isController = false;
            if (isController && playerAttack.IsAI)
			{
				colliderAttack.attackTarget = ColliderAttack.AttackTarget.Player;
			}
			else
			{
				colliderAttack.attackTarget = ColliderAttack.AttackTarget.Enemy;
			}
			if (playerAttack.IsPVP)
			{
				colliderAttack.attackTarget |= ColliderAttack.AttackTarget.Player;
			}
		}
	}

	/// <summary>
	/// Spawns an active skill's effect under the armor and turns it into an attack. It gets a
	/// trigger collider, a ColliderAttack, and a kinematic Rigidbody so it moves with its parent
	/// rather than under physics. The result is returned through skillObj, and the skill's cut
	/// scene is shown.
	/// </summary>
	public void SKillEffect(string skillEffectName, bool isEffectExit, float effectExitTime, ActiveSkillInfoData active, out GameObject skillObj, List<float> power, float plusSpeed, float finalPlusSpeed, float stateRate, ColliderAttack.AttackTarget target)
	{
		GameObject effects = CharacterManager.Instance.GetEffects(skillEffectName);
		if (effects != null)
		{
			effects = Object.Instantiate(effects) as GameObject;
		}
		Transform transform = effects.transform;
		transform.parent = ArmorTF;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		// Toggling off and on restarts the freshly parented instance's enable-time behaviour.
		effects.SetActive(false);
		effects.SetActive(true);
		Collider[] componentsInChildren = effects.GetComponentsInChildren<Collider>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].isTrigger = true;
		}
		// Only an active child's ColliderAttack is found; if none is present, a new one is added
		// to the root.
		ColliderAttack colliderAttack = effects.GetComponentInChildren<ColliderAttack>();
		if (colliderAttack == null)
		{
			colliderAttack = effects.AddComponent<ColliderAttack>();
		}
		// While a multi dungeon is playing, this skill's colliders are disabled unless its icon is
		// one of the three listed.
		if (MultiDungeonManager.Instance.IsDungeonPlaying && active.Skill.Icon != "Mag_Acv_01" && active.Skill.Icon != "Thi_Acv_02" && active.Skill.Icon != "Fig_Acv_01")
		{
			colliderAttack.IsNotUseCollider = true;
		}
		else
		{
			colliderAttack.IsNotUseCollider = false;
			colliderAttack.attackTarget = target;
			// Logs the base skill attack percent next to that value plus the character's SkillAtk
			// bonus.
			Constants.Log("원본 스킬 공격력: ", active.GetOptionValue(ItemOptionType.SKILL_ATK_PER), ", 스킬 추가 공격력 적용: ", active.GetOptionValue(ItemOptionType.SKILL_ATK_PER) + (int)characterStatus.FinalStatus.SkillAtk);
			colliderAttack.PVPATK = (int)characterStatus.FinalStatus.PVPATK;
			colliderAttack.m_ActiveSkill = active;
			colliderAttack.power = power;
			colliderAttack.PlusSpeed = plusSpeed;
			colliderAttack.FinalPlusSpeed = finalPlusSpeed;
			colliderAttack.StateRate = stateRate;
			colliderAttack.m_PlayerAttack = playerAttack;
			colliderAttack.AttackerTF = myTransform;
			// damageCount is reset to 0 because each instance starts its own hit count.
			colliderAttack.attackID = active.SkillID;
			colliderAttack.attackLevel = active.scope_level;
			colliderAttack.damageCount = 0;
			// The skill's collider scale enlarges visuals and colliders together. With 1.5,
			// particle startSize 2 becomes 3 and a localScale of (1,1,1) becomes (1.5,1.5,1.5).
			// This applies only when colliders are enabled.
			float colliderScale = active.ColliderScale;
			ParticleSystem[] componentsInChildren2 = effects.GetComponentsInChildren<ParticleSystem>();
			for (int j = 0; j < componentsInChildren2.Length; j++)
			{
				componentsInChildren2[j].startSize *= colliderScale;
			}
			Transform transform2 = effects.transform;
			transform2.localScale = transform2.localScale * colliderScale;
		}
		if (effects.rigidbody != null)
		{
			effects.rigidbody.isKinematic = true;
		}
		else
		{
			effects.AddComponent<Rigidbody>().isKinematic = true;
		}
		skillObj = effects;
		if (isEffectExit)
		{
			// Passing isSkill makes EffectExit also clear SkillAnimation.SkillObj once the skill
			// is detached.
			StartCoroutine(EffectExit(transform, null, effectExitTime, true));
		}
		iTween.MoveAdd(effects, iTween.Hash("y", 0.01, "easetype", iTween.EaseType.linear, "time", 50));
		CutSceneManager.Instance.ShowCutScene(skillEffectName);
	}

	/// <summary>
	/// Shows or hides the stun effect. The first show instantiates "EF_Stun" under the star anchor,
	/// and later shows only reactivate it. Hiding with no effect yet does nothing, because the bool
	/// cast is false for missing or destroyed objects.
	/// </summary>
	public void StunEffect(bool isPlay)
	{
		if (isPlay)
		{
			if (stunEffect == null)
			{
				if (stunEffectTf == null)
				{
					FindTransform();
				}
				stunEffect = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_Stun")) as GameObject;
				stunEffect.name = "EF_Stun";
				Transform transform = stunEffect.transform;
				transform.parent = stunEffectTf;
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				transform.localRotation = Quaternion.identity;
			}
			else
			{
				stunEffect.SetActive(true);
			}
		}
		else if ((bool)stunEffect)
		{
			stunEffect.SetActive(false);
		}
	}

	/// <summary>
	/// Burn uses two pieces on two anchors. The second is cloned from the first instance rather
	/// than from the prefab, so it copies that instance's current state. Hiding deactivates
	/// whichever pieces exist.
	/// </summary>
	public void BurnEffect(bool isPlay)
	{
		if (isPlay)
		{
			if (burnEffect == null)
			{
				if (burnEffectTf == null)
				{
					FindTransform();
				}
				burnEffect = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_Burn")) as GameObject;
				burnEffect.name = "EF_Burn";
				Transform transform = burnEffect.transform;
				transform.parent = burnEffectTf;
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				transform.localRotation = Quaternion.identity;
			}
			else
			{
				burnEffect.SetActive(true);
			}
			if (burnEffect2 == null)
			{
				if (burnEffectTf2 == null)
				{
					FindTransform();
				}
				burnEffect2 = Object.Instantiate(burnEffect) as GameObject;
				burnEffect2.name = "EF_Burn2";
				Transform transform2 = burnEffect2.transform;
				transform2.parent = burnEffectTf2;
				transform2.localPosition = Vector3.zero;
				transform2.localScale = Vector3.one;
				transform2.localRotation = Quaternion.identity;
			}
			else
			{
				burnEffect2.SetActive(true);
			}
		}
		else
		{
			if ((bool)burnEffect)
			{
				burnEffect.SetActive(false);
			}
			if ((bool)burnEffect2)
			{
				burnEffect2.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The first show instantiates "EF_Iced" and plays its appear clip. Later shows reset the
	/// AnimationEndAutoDestroy mode to NONE, undoing the DeActive set by the last hide, before
	/// replaying the appear clip.
	/// </summary>
	public void IcedEffect(bool isPlay)
	{
		if (isPlay)
		{
			if (icedEffect == null)
			{
				if (icedEffectTf == null)
				{
					FindTransform();
				}
				icedEffect = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_Iced")) as GameObject;
				icedEffect.name = "EF_Iced";
				Transform transform = icedEffect.transform;
				transform.parent = icedEffectTf;
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				transform.localRotation = Quaternion.identity;
				icedEffect.animation.Stop();
				icedEffect.animation.Play("EF_Iced_Appear");
			}
			else
			{
				if (icedAutoDestroy == null)
				{
					icedAutoDestroy = icedEffect.GetComponent<AnimationEndAutoDestroy>();
				}
				if (icedAutoDestroy == null)
				{
					icedAutoDestroy = icedEffect.AddComponent<AnimationEndAutoDestroy>();
				}
				icedAutoDestroy.autoMode = AnimationEndAutoDestroy.AutoMode.NONE;
				icedEffect.SetActive(true);
				icedEffect.animation.Stop();
				icedEffect.animation.Play("EF_Iced_Appear");
			}
		}
		else if ((bool)icedEffect)
		{
			icedEffect.animation.Stop();
			icedEffect.animation.Play("EF_Iced_Disappear");
			if (icedAutoDestroy == null)
			{
				icedAutoDestroy = icedEffect.AddComponent<AnimationEndAutoDestroy>();
			}
			icedAutoDestroy.autoMode = AnimationEndAutoDestroy.AutoMode.DeActive;
		}
	}

	/// <summary>
	/// Same create-once, then toggle pattern as StunEffect, using the same star anchor.
	/// </summary>
	public void SlowEffect(bool isPlay)
	{
		if (isPlay)
		{
			if (slowEffect == null)
			{
				if (stunEffectTf == null)
				{
					FindTransform();
				}
				slowEffect = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_Slow")) as GameObject;
				slowEffect.name = "EF_Slow";
				Transform transform = slowEffect.transform;
				transform.parent = stunEffectTf;
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				transform.localRotation = Quaternion.identity;
			}
			else
			{
				slowEffect.SetActive(true);
			}
		}
		else if ((bool)slowEffect)
		{
			slowEffect.SetActive(false);
		}
	}

	/// <summary>
	/// Only for the local player: the first call creates "EF_LvUp" under the armor, and later calls
	/// reactivate it.
	/// </summary>
	public void LevelUpEffect()
	{
		if (fd.mPlayerType == PlayerType.Player)
		{
			if (levelUpEffect == null)
			{
				levelUpEffect = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_LvUp")) as GameObject;
				levelUpEffect.name = "EF_LvUp";
				Transform transform = levelUpEffect.transform;
				transform.parent = myTransform.FindChild("armor");
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				transform.localRotation = Quaternion.identity;
			}
			else
			{
				levelUpEffect.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Places the hit effect at the heart anchor's world position without parenting it, so it does
	/// not follow the player afterwards.
	/// </summary>
	private GameObject createDamageEffect(string effectName)
	{
		if (hitEffectTf == null)
		{
			FindTransform();
		}
		GameObject gameObject = Object.Instantiate(CharacterManager.Instance.GetEffects(effectName)) as GameObject;
		gameObject.name = effectName;
		Transform transform = gameObject.transform;
		transform.position = hitEffectTf.position;
		transform.localRotation = Quaternion.identity;
		return gameObject;
	}

	/// <summary>
	/// Plays a hit effect by the attacker's job family, and only in PVP. The first hit of each
	/// family creates its effect and stops there. Later hits move that same object to the heart
	/// anchor and toggle it off and on to restart it.
	/// </summary>
	public void DamageEffect(BaseJob.E_Job e_class)
	{
		if (!playerAttack.IsPVP)
		{
			return;
		}
		Transform transform;
		switch (e_class)
		{
		case BaseJob.E_Job.Knight:
		case BaseJob.E_Job.Warrior:
			if (hitEffectFig == null)
			{
				hitEffectFig = createDamageEffect("EF_Mon_Hit_Fig");
				break;
			}
			if (hitEffectTf == null)
			{
				FindTransform();
			}
			transform = hitEffectFig.transform;
			transform.position = hitEffectTf.position;
			transform.localRotation = Quaternion.identity;
			hitEffectFig.SetActive(false);
			hitEffectFig.SetActive(true);
			break;
		case BaseJob.E_Job.Mage:
		case BaseJob.E_Job.BattleMage:
			if (hitEffectMag == null)
			{
				hitEffectMag = createDamageEffect("EF_Mon_Hit_Mag");
				break;
			}
			if (hitEffectTf == null)
			{
				FindTransform();
			}
			transform = hitEffectMag.transform;
			transform.position = hitEffectTf.position;
			transform.localRotation = Quaternion.identity;
			hitEffectMag.SetActive(false);
			hitEffectMag.SetActive(true);
			break;
		case BaseJob.E_Job.Rogue:
		case BaseJob.E_Job.Assassin:
			if (hitEffectThi == null)
			{
				hitEffectThi = createDamageEffect("EF_Mon_Hit_Thi");
				break;
			}
			if (hitEffectTf == null)
			{
				FindTransform();
			}
			transform = hitEffectThi.transform;
			transform.position = hitEffectTf.position;
			transform.localRotation = Quaternion.identity;
			hitEffectThi.SetActive(false);
			hitEffectThi.SetActive(true);
			break;
		// Any other job value logs an error and plays nothing.
		default:
			Constants.LogError("정의되지 않은 직업입니다.");
			break;
		}
	}

	/// <summary>
	/// Creates a new alert instance on the star anchor every call and keeps no reference to it. If
	/// the prefab lookup returns null, nothing happens.
	/// </summary>
	public void BossSkillAlertEffect()
	{
		GameObject effects = CharacterManager.Instance.GetEffects("EF_Skill_Alert");
		if (effects != null)
		{
			if (bossSkillAlertTF == null)
			{
				FindTransform();
			}
			effects = Object.Instantiate(effects) as GameObject;
			Transform transform = effects.transform;
			transform.parent = bossSkillAlertTF;
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			transform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Hides every status effect that exists when this component is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if ((bool)stunEffect)
		{
			stunEffect.SetActive(false);
		}
		if ((bool)burnEffect)
		{
			burnEffect.SetActive(false);
		}
		if ((bool)burnEffect2)
		{
			burnEffect2.SetActive(false);
		}
		if ((bool)icedEffect)
		{
			icedEffect.SetActive(false);
		}
		if ((bool)slowEffect)
		{
			slowEffect.SetActive(false);
		}
	}

	/// <summary>
	/// Returns the named child of effectTF with its local position, scale and rotation reset, or
	/// null when there is no such child.
	/// </summary>
	private GameObject FindEffect(Transform effectTF, string effectName)
	{
		Transform transform = effectTF.FindChild(effectName);
		if (transform != null)
		{
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			transform.localRotation = Quaternion.identity;
			return transform.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Creates the fever effect once under the armor for the local player and reactivates it on
	/// later calls.
	/// </summary>
	public void FeverEffect()
	{
		if (fd.mPlayerType == PlayerType.Player)
		{
			if (feverEffect == null)
			{
				feverEffect = Object.Instantiate(CharacterManager.Instance.GetEffects("Fig_Acv_10")) as GameObject;
				feverEffect.name = "FeverEffect";
				Transform transform = feverEffect.transform;
				transform.parent = myTransform.FindChild("armor");
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				transform.localRotation = Quaternion.identity;
			}
			else
			{
				feverEffect.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Hides an active fever effect whenever a new scene finishes loading.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		if (feverEffect != null && feverEffect.activeSelf)
		{
			feverEffect.SetActive(false);
		}
	}
}
