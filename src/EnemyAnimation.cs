/*
 * Drives an enemy's legacy Animation component, its hit flashes and status effect visuals, and
 * short forced pushes through its CharacterController. Init must run first: it caches sibling
 * components, the parent's StageMonster, the materials of child renderers and the effect anchor
 * transforms, and sets up clip layers and wrap modes. Combat code then calls Dmg, DownDmg, BlowUp,
 * Down, Stun and the effect toggles. Pushes are stored in the shared move struct by MoveDirection
 * and applied by FixedUpdate each physics step. Die disables the other enemy components and polls
 * until the death clip ends before deactivating and unregistering the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.GameSystem.Job;

public class EnemyAnimation : MonoBehaviour
{
	private EnemyAttack enemyAttack;
	private EnemyHealth enemyHealth;
	private AdvancedMovement advancedMovement;
	private AI ai;
	private GameObject myGameObject;
	private CharacterController controller;

	private Transform hitEffectTf;
	private Transform stunEffectTf;
	private Transform burnEffectTf;
	private Transform burnEffectTf2;
	private Transform icedEffectTf;

	GameObject stunEffect;
	GameObject burnEffect;
	GameObject burnEffect2;
	GameObject icedEffect;
	GameObject slowEffect;
	StageMonster stageMonster;
	MonsterSound monsterSound;

	/// <summary>
	/// Holds one timed push: FixedUpdate moves the controller by Direction * MoveSpeed per second
	/// while IsPlay and MoveForwardState are both set and DeltaTime is below MoveDuration; Movement
	/// is the last per-step offset.
	/// </summary>
	private struct SMove
	{
		public float MoveDuration;
		public float DeltaTime;
		public float MoveSpeed;
		public Vector3 Direction;
		public Vector3 Movement;
		public bool IsPlay;
		public bool MoveForwardState;
		/// <summary>
		/// Starts a fresh push, resetting elapsed time so the duration counts from this call.
		/// </summary>
		public void Init(float moveDuration, Vector3 direction, float moveSpeed)
		{
			IsPlay = true;
			MoveDuration = moveDuration;
			Direction = direction;
			MoveSpeed = moveSpeed;
			DeltaTime = 0;
			Movement = Vector3.zero;
			MoveForwardState = true;
		}
	}

	SMove move;
	/// <summary>
	/// Direction of the last hit taken while standing; BlowUp reuses it, and it stays zero until
	/// such a hit occurs.
	/// </summary>
	Vector3 dmgDir = Vector3.zero;
	/// <summary>
	/// Per-enemy material instances filled once in Init; DmgBlink and SetHiddenBoss write their
	/// _Color.
	/// </summary>
	private List<Material> matList = new List<Material>();
	public float runSpeedScale = 1;
	public float walkSpeedScale = 1;

	private AnimationEndAutoDestroy icedAutoDestroy;
	/// <summary>
	/// Once SetHiddenBoss runs, DmgBlink returns materials to this dark red instead of black.
	/// </summary>
	private bool isHiddenBoss = false;
	private Color hiddenBossColor = new Color(0.5f, 0f, 0f);

	public void Init()
	{
		enemyHealth = GetComponent<EnemyHealth>( );
		enemyAttack = GetComponent<EnemyAttack>();
		advancedMovement = GetComponent<AdvancedMovement>( );
		ai = GetComponent<AI>();
		stageMonster = transform.parent.GetComponent<StageMonster>();
		monsterSound = GetComponent<MonsterSound>();

		myGameObject = gameObject;
		controller = GetComponent<CharacterController>();
			
		// Reading Renderer.material gives each renderer its own material copy, so the tints below
		// affect only this enemy.
		Renderer[] r = GetComponentsInChildren<Renderer>();
		foreach( Renderer w in r )
			matList.Add( w.material );

		Material mat;
		for( int i = 0; i < matList.Count; ++i )
		{
			mat = matList[i];
			// Black is the resting _Color that DmgBlink brightens from and returns to.
			mat.SetColor( "_Color", Color.black );
		}

		// AlwaysAnimate keeps clips advancing even when no renderer is visible.
		animation.cullingType = AnimationCullingType.AlwaysAnimate;
		// Higher layers take precedence: locomotion and death sit at -3, Dmg at -2 overrides them,
		// attacks at -1, knockdown and stun at 0, and Down_Dmg at 1 plays over a downed pose.
		animation["Idle"].layer = -3;
		animation["Run"].layer = -3;
		animation["Die"].layer = -3;
		animation["Dmg"].layer = -2;
		animation["Atk"].layer = -1;
		// The clip may be absent, so it is configured only when the indexer returns a state.
		if( animation["Atk_Throw"] )
			animation["Atk_Throw"].layer = -1;
		animation["BlowUp"].layer = 0;
		animation["Down"].layer = 0;
		animation["StandUp"].layer = 0;
		animation["Stun"].layer = 0;
		animation["Down_Dmg"].layer = 1;
		// Synchronizes playback speed of the clips on the attack layer.
		animation.SyncLayer( -1 );

		animation["Atk"].wrapMode = WrapMode.Once;
		if( animation["Atk_Throw"] )
			animation["Atk_Throw"].wrapMode = WrapMode.Once;
		animation["Idle"].wrapMode = WrapMode.Loop;
		animation["Run"].wrapMode = WrapMode.Loop;
		animation["Die"].wrapMode = WrapMode.Once;
		animation["BlowUp"].wrapMode = WrapMode.Once;
		animation["Down"].wrapMode = WrapMode.Once;
		animation["StandUp"].wrapMode = WrapMode.Once;
		animation["Stun"].wrapMode = WrapMode.Loop;
		animation["Dmg"].wrapMode = WrapMode.Once;
		animation["Down_Dmg"].wrapMode = WrapMode.Once;

		// Run plays at walkSpeedScale times its normal speed.
		animation["Run"].normalizedSpeed = walkSpeedScale;

		animation.Stop();
		animation.Play( "Idle" );

		// A failed anchor lookup only logs the object name; Init keeps going.
		if (CustomizeManager.FindChildWithName(transform, "p_ef_heart", out hitEffectTf) == false)
			Constants.LogError(name);
		
		if (CustomizeManager.FindChildWithName(transform, "p_ef_star", out stunEffectTf) == false)
			Constants.LogError(name);
		
		if (CustomizeManager.FindChildWithName(transform, "p_ef_burn_01", out burnEffectTf) == false)
			Constants.LogError(name);
		if (CustomizeManager.FindChildWithName(transform, "p_ef_burn_02", out burnEffectTf2) == false)
			Constants.LogError(name);
		
		if (CustomizeManager.FindChildWithName(transform, "p_ef_iced", out icedEffectTf) == false)
			Constants.LogError(name);

		// No push is active until MoveDirection starts one.
		move.IsPlay = false;
		move.MoveForwardState = false;
	}

	void FixedUpdate()
	{
		// Elapsed time advances before the check: with a 0.25 s step, duration 1.0 and speed 2,
		// the controller moves 0.5 on steps at 0.25, 0.5 and 0.75 and stops at 1.0. IsPlay stays
		// set after expiry; only the time check halts motion.
		if (move.IsPlay == true && move.MoveForwardState == true)
		{
			move.DeltaTime += Time.fixedDeltaTime;	

			if (move.DeltaTime >= move.MoveDuration)
				return;

			move.Movement = move.Direction * move.MoveSpeed;
			move.Movement *= Time.fixedDeltaTime;
			controller.Move( move.Movement );
		}
	}

	/// <summary>
	/// Sets MoveForwardState at once, then after the optional delay starts the push only if
	/// StopMove has not cleared the flag meanwhile, so a stop cancels a pending delayed push. With
	/// delay 0 the coroutine reaches Init synchronously inside StartCoroutine.
	/// </summary>
	public IEnumerator MoveDirection(float time, Vector3 dir, float speed, float delay = 0)
	{
		move.MoveForwardState = true;

		if (delay != 0)
			yield return new WaitForSeconds(delay);

		if (move.MoveForwardState)
			move.Init(time, dir, speed);
	}

	public void StopMove()
	{
		move.MoveForwardState = false;
		move.IsPlay = false;
	}

	/// <summary>
	/// Polls once per frame until the Die clip stops playing, then deactivates the object and
	/// removes it from the enemy manager.
	/// </summary>
	IEnumerator DestroyMe()
	{
		while( true )
		{
			if( animation.IsPlaying( "Die" ) == false )
			{
				myGameObject.SetActive(false);
				EnemyManager.Instance.RemoveEnemy( gameObject );
				yield break;
			}
			yield return null;
		}
	}

	public void Die()
	{
		// Guarded by the Die clip, so repeated calls during the death animation do nothing.
		// Stopping all clips first keeps higher layers such as Dmg or Stun from covering the layer
		// -3 Die clip.
		if (animation.IsPlaying( "Die" ) == false)
		{
			animation.Stop();
			animation.Play("Die");
			// Plays the ice disappear animation if ice is showing.
			IcedEffect(false);
			enemyHealth.enabled = false;
			enemyAttack.enabled = false;
			advancedMovement.enabled = false;
			ai.enabled = false;

			EffectPoolManager.Instance.ShowEffect("EF_Mon_Death", hitEffectTf.position);

			// The death sound plays only when the parent has a StageMonster.
			if (stageMonster)
			{
				stageMonster.Die();
				monsterSound.DieSound();
			}

			if (gameObject != null)
                StartCoroutine( "DestroyMe" );
			// Cancels any push, including one a delayed MoveDirection has yet to start.
			StopMove();
		}
	}

	/// <summary>
	/// Always shows the hit effect, plus a job-specific sound for the three listed job pairs only.
	/// A standing enemy plays Dmg unless suppressed, is pushed 0.1 s at plusSpeed along dir and has
	/// AI movement halted. A blown-up enemy gets half speed (plusSpeed 4 gives 2). A downed enemy
	/// gets no push or blink here.
	/// </summary>
	public void Dmg( Vector3 dir, float plusSpeed, FriendData fd, bool isDmgAniPlay = true)
	{
		damageEffect(fd);

		switch (fd.CharacterJob)
		{
			case BaseJob.E_Job.Warrior:
			case BaseJob.E_Job.Knight:
				SoundManager.Instance.PlayEffect(E_SoundPath.S28);
				break;
			
			case BaseJob.E_Job.Mage:
			case BaseJob.E_Job.BattleMage:
				SoundManager.Instance.PlayEffect(E_SoundPath.S29);
				break;
			
			case BaseJob.E_Job.Rogue:
			case BaseJob.E_Job.Assassin:
				SoundManager.Instance.PlayEffect(E_SoundPath.S30);
				break;
		}

		if( !ai.IsDown && !ai.IsBlow )
		{
			if (isDmgAniPlay == true)
				animation.Play("Dmg");

			dmgDir = dir;
			StartCoroutine( MoveDirection( 0.1f, dir, plusSpeed ) );
			ai.StopMove = true;
			// Restarting the blink by name resets its fade so overlapping hits never run two
			// blinks on the same materials.
			StopCoroutine( "DmgBlink" );
			StartCoroutine( "DmgBlink" );
		}
		else if( ai.IsBlow )
		{
			dmgDir = dir;
			StartCoroutine( MoveDirection( 0.1f, dir, plusSpeed == 0 ? 0 : (plusSpeed / 2) ) );
			StopCoroutine( "DmgBlink" );
			StartCoroutine( "DmgBlink" );
		}
	}

	/// <summary>
	/// Reacts only while the AI reports down; Down_Dmg on layer 1 plays over the downed pose
	/// without a push.
	/// </summary>
	public void DownDmg( FriendData fd )
	{
		if( ai.IsDown == true )
		{
			damageEffect( fd );
			animation.Play( "Down_Dmg" );
			StopCoroutine( "DmgBlink" );
			StartCoroutine( "DmgBlink" );
		}
	}

	/// <summary>
	/// Instantiates an unparented copy of the named effect at the hit anchor's world position.
	/// </summary>
	GameObject createDamageEffect( string effectName )
	{
		GameObject newEffect = (GameObject)Instantiate( CharacterManager.Instance.GetEffects(effectName) );
		newEffect.name = effectName;
		Transform newEffectTf = newEffect.transform;
		newEffectTf.position = hitEffectTf.position;
		newEffectTf.localRotation = Quaternion.identity;
		return newEffect;
	}

	void damageEffect( FriendData fd )
	{
		// Takes the effect name from the attacker's base job via GetClassRule with the EF_Mon_Hit_
		// prefix, then shows the pooled effect at the hit anchor.
		string effectName = fd.CharacterBaseJob.GetClassRule("EF_Mon_Hit_", string.Empty);
		EffectPoolManager.Instance.ShowEffect(effectName, hitEffectTf.position);
	}

	/// <summary>
	/// Creates the stun effect under the star anchor on first use and afterwards only toggles it,
	/// so one instance per enemy is reused.
	/// </summary>
	public void StunEffect( bool isPlay )
	{
		if( isPlay == true )
		{
			if( stunEffect == null )
			{
				stunEffect = (GameObject)Instantiate( CharacterManager.Instance.GetEffects("EF_Stun") );
				stunEffect.name = "EF_Stun";
				Transform stunEffectTransform = stunEffect.transform;
				stunEffectTransform.parent = stunEffectTf;
				stunEffectTransform.localPosition = Vector3.zero;
				stunEffectTransform.localScale = Vector3.one;
				stunEffectTransform.localRotation = Quaternion.identity;
			}
			else
				stunEffect.SetActive( true );
		}
		else
		{
			if( stunEffect )
				stunEffect.SetActive( false );
		}
	}

	public void BurnEffect( bool isPlay )
	{
		if (isPlay == true)
		{
			if (burnEffect == null)
			{
				burnEffect = (GameObject)Instantiate(CharacterManager.Instance.GetEffects("EF_Burn"));
				burnEffect.name = "EF_Burn";
				Transform burnEffectTransform = burnEffect.transform;
				burnEffectTransform.parent = burnEffectTf;
				burnEffectTransform.localPosition = Vector3.zero;
				burnEffectTransform.localScale = Vector3.one;
				burnEffectTransform.localRotation = Quaternion.identity;
			}
			else
				burnEffect.SetActive(true);

			// The second burn instance is cloned from the first, so it copies the first's current
			// state, then is placed on the second anchor.
			if (burnEffect2 == null)
			{
				burnEffect2 = (GameObject)Instantiate(burnEffect);
				burnEffect2.name = "EF_Burn2";
				Transform burnEffectTransform = burnEffect2.transform;
				burnEffectTransform.parent = burnEffectTf2;
				burnEffectTransform.localPosition = Vector3.zero;
				burnEffectTransform.localScale = Vector3.one;
				burnEffectTransform.localRotation = Quaternion.identity;
			}
			else
				burnEffect2.SetActive(true);
		}
		else
		{
			if (burnEffect)
				burnEffect.SetActive(false);
			if (burnEffect2)
				burnEffect2.SetActive(false);
		}
	}

	/// <summary>
	/// Showing plays the appear clip; hiding plays the disappear clip and sets the
	/// AnimationEndAutoDestroy helper to DeActive. Re-showing first sets that helper back to NONE
	/// before the appear clip plays again.
	/// </summary>
	public void IcedEffect( bool isPlay )
	{
		if( isPlay == true )
		{
			if( icedEffect == null )
			{
				icedEffect = (GameObject)Instantiate( CharacterManager.Instance.GetEffects("EF_Iced") );
				icedEffect.name = "EF_Iced";
				Transform icedEffectTransform = icedEffect.transform;
				icedEffectTransform.parent = icedEffectTf;
				icedEffectTransform.localPosition = Vector3.zero;
				icedEffectTransform.localScale = Vector3.one;
				icedEffectTransform.localRotation = Quaternion.identity;

				// Puts the effect on the anchor's layer so it renders with the model.
				icedEffect.layer = icedEffectTf.gameObject.layer;
				icedEffect.animation.Stop();
				icedEffect.animation.Play( "EF_Iced_Appear" );
			}
			else
			{
				if (icedAutoDestroy == null)
					icedAutoDestroy = icedEffect.GetComponent<AnimationEndAutoDestroy>();
                if( icedAutoDestroy == null )
					icedAutoDestroy = icedEffect.AddComponent<AnimationEndAutoDestroy>();
				icedAutoDestroy.autoMode = AnimationEndAutoDestroy.AutoMode.NONE;
				icedEffect.SetActive(true);
				icedEffect.animation.Stop();
				icedEffect.animation.Play( "EF_Iced_Appear" );
				
			}
		}
		else
		{
			if( icedEffect )
			{
				icedEffect.animation.Stop();
				icedEffect.animation.Play( "EF_Iced_Disappear" );
				if( icedAutoDestroy == null )
					icedAutoDestroy = icedEffect.AddComponent<AnimationEndAutoDestroy>();
				icedAutoDestroy.autoMode = AnimationEndAutoDestroy.AutoMode.DeActive;
			}
		}
	}

	/// <summary>
	/// Uses the star anchor shared with the stun effect; the text mesh is force-built once at
	/// creation.
	/// </summary>
	public void SlowEffect(bool isPlay)
	{
		if (isPlay == true)
		{
			if (slowEffect == null)
			{
				slowEffect = (GameObject)Instantiate(CharacterManager.Instance.GetEffects("EF_Slow"));
				slowEffect.name = "EF_Slow";
				Transform icedEffectTransform = slowEffect.transform;
				slowEffect.GetComponentInChildren<tk2dTextMesh>().ForceBuild();
				icedEffectTransform.parent = stunEffectTf;
				icedEffectTransform.localPosition = Vector3.zero;
				icedEffectTransform.localScale = Vector3.one;
				icedEffectTransform.localRotation = Quaternion.identity;
			}
			else
				slowEffect.SetActive(true);
		}
		else
		{
			if (slowEffect)
				slowEffect.SetActive(false);
		}
	}

	public void Run()
	{
        // CrossFades only when the clip is not already playing and the AI is not down, blown up or
        // stunned, so this call cannot replace a state clip.
        if( ai != null && !animation.IsPlaying( "Run" ) && !ai.IsDown && !ai.IsBlow && !ai.IsStun )
		{
			animation.CrossFade( "Run" );
		}
	}
    
    public void Idle()
    {
        if (ai != null && !animation.IsPlaying("Idle") && !ai.IsDown && !ai.IsBlow && !ai.IsStun)
        {
            animation.CrossFade("Idle");
        }
    }

	public void Atk()
	{
        // The attack sound plays only when the clip actually starts.
        if( !animation.IsPlaying( "Atk" ) && !ai.IsDown && !ai.IsBlow && !ai.IsStun)
        {
			animation.Play( "Atk" );
			monsterSound.AtkSound();
		}
	}
	public void AtkThrown()
	{
		if (!animation.IsPlaying("Atk_Throw") && !ai.IsDown && !ai.IsBlow && !ai.IsStun)
		{
			animation.Play("Atk_Throw");
		}
	}

	/// <summary>
	/// Pushes 1 s at speed 2 along dmgDir.
	/// </summary>
	public void BlowUp()
	{
		if( !animation.IsPlaying( "BlowUp" ) )
		{
			animation.Play( "BlowUp" );
			StartCoroutine( MoveDirection( 1.0f, dmgDir, 2.0f ) );
		}
	}

	public void Down()
	{
		if( !animation.IsPlaying( "Down" ) )
		{
			animation.Play( "Down" );
			monsterSound.DownSound();
		}
	}

	public void StandUp()
	{
		if( !animation.IsPlaying( "StandUp" ) )
			animation.Play( "StandUp" );
	}

	public void Stun( bool isPlay )
	{
		if( isPlay == true )
		{
			if( !animation.IsPlaying( "Stun" ) )
				animation.Play( "Stun" );
		}
		else
		{
			// Stops only the Stun clip, leaving other clips running.
			animation.Stop( "Stun" );
		}
	}

	/// <summary>
	/// Resets materials to their resting color, then raises a gray level at 15 per second until
	/// above 1 and lowers it until below 0, roughly 0.13 s at a steady frame rate. Gray is written
	/// each frame, and the resting black or hidden-boss red is restored at the end.
	/// </summary>
	IEnumerator DmgBlink()
	{
		monsterSound.DmgSound();

		Material mat;
		for( int i = 0; i < matList.Count; ++i )
		{
			mat = matList[i];

			if (isHiddenBoss)
				mat.SetColor("_Color", hiddenBossColor);
			else
				mat.SetColor( "_Color", Color.black );
		}
		float color = 0;
		int phase = 0;
		while( true )
		{
			switch( phase )
			{
			case 0 :
				color += 15 * Time.deltaTime;
				if( color > 1 )
					phase = 1;
				break;
			case 1 :
				color -= 15 * Time.deltaTime;
				if( color < 0 )
				{
					for( int i = 0; i < matList.Count; ++i )
					{
						mat = matList[i];

						if (isHiddenBoss)
							mat.SetColor("_Color", hiddenBossColor);
						else
							mat.SetColor( "_Color", Color.black );
					}
					yield break;
				}
				break;
			}

			for( int i = 0; i < matList.Count; ++i )
			{
				mat = matList[i];
				mat.SetColor( "_Color", new Color( color, color, color ) );
			}
			yield return null;
		}
	}

	/// <summary>
	/// Tints at once and makes later blinks end on the red instead of black.
	/// </summary>
	public void SetHiddenBoss()
	{
		isHiddenBoss = true;
		for (int i = 0; i < matList.Count; i++)
		{
			var mat = matList[i];
			mat.SetColor("_Color", hiddenBossColor);
		}
	}

	/// <summary>
	/// Caches the skinned mesh renderers once; ChangeTransparentMaterial iterates this cache, so
	/// InitMaterial must run before it.
	/// </summary>
	private void InitMaterial()
	{
		if (!materialInit)
		{
			rendererList = myGameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
			materialInit = true;
		}
	}

	private void ChangeTransparentMaterial()
	{
		foreach (SkinnedMeshRenderer renderer in rendererList)
		{
			// Reading renderer.material makes a per-renderer copy before its shader is swapped to
			// one looked up by name.
			renderer.material.shader = Shader.Find("Shader Forge/TransparentUnlit");
		}
	}
	private bool materialInit = false;
	private SkinnedMeshRenderer[] rendererList;

	/// <summary>
	/// Stops all clips first so the named clip is not covered by a higher layer.
	/// </summary>
	public void PlayAnimation(string animName)
	{
		animation.Stop();
		animation.Play(animName);
	}

	/// <summary>
	/// Returns the clip's length in seconds, ignoring the state's playback speed.
	/// </summary>
	public float GetAnimationTime(string animName){
		return animation[animName].clip.length;
	}
}
