/*
 * A damageable portal that starts hidden and is shown by its group with an appear animation
 * followed by a looping idle. It takes hits only from player-side attackers. Each hit flashes its
 * colour materials, rolls damage within the attacker's range with an optional critical, shows a
 * damage number, lowers hit points and tweens the tk2d health bar. At zero hit points, or when
 * stopped from outside, it tells its group, optionally spawns an effect, plays its end animation
 * and then removes itself through EnemyManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackPortal : DamageAbleObjectBase
{
	[SerializeField]
	private string myName;
	
	public int GetHitPoint {
		get {
			return curHitPoint;
		}
	}
	
	const string DieAniName = "EF_BlackPortal_End";
	const string AppearAniName = "EF_BlackPortal_Start";
	const string LoopAniName = "EF_BlackPortal_Stand";
	
	private GameObject myGameObject = null;
	
	private Animation ani = null;
	
	private StageMonster stageMonster = null;
	
	private BlackPortalGroup group = null;
	/// <summary>
	/// -1 means no hit points: Damage does nothing and Awake hides the health bar.
	/// </summary>
	int curHitPoint = -1;
	
	[SerializeField]
	int maxHitPoint = -1;
	
	Transform fontTF = null;
	
	Transform nameTF = null;

	GameObject tk2dHpBarSpriteGO = null;
	tk2dSlicedSprite tk2dHpBarSprite = null;
	float healthBarLength;
	
	[SerializeField]
	string effectName = string.Empty;
	
	bool isDie = false;
	
	public bool IsDie{
		get{
			return isDie;
		}
	}
	
	bool isInvincible = false;
	public bool IsInvincible{
		get{
			return isInvincible;
		}
		set{
			isInvincible = value;
		}
	}
	
	List<Material> matList = new List<Material>();
	
	void Awake(){
		curHitPoint = maxHitPoint;
		
		myGameObject = gameObject;
		
		stageMonster = GetComponent<StageMonster>();
		
		ani = CachedTransform.FindChild("Ch9_Obj_BlackPortal").animation;
		
		// Requires a parent holding BlackPortalGroup, which Die reports to.
		group = CachedTransform.parent.GetComponent<BlackPortalGroup>();
		
		fontTF = CachedTransform.FindChild("Font");
		
		nameTF = CachedTransform.FindChild("Hp");
		
		myName = "블랙 포탈(로컬)";
		
		if(nameTF != null){
			if(curHitPoint == -1){
				nameTF.gameObject.SetActive(false);
			}
			
			tk2dHpBarSprite = nameTF.FindChild("Sliced Front").GetComponent<tk2dSlicedSprite>();
			tk2dHpBarSpriteGO = tk2dHpBarSprite.gameObject;
			// nameTF is reassigned to the Name child only after the bar sprite under Hp has been
			// found.
			nameTF= nameTF.FindChild("Name");
			healthBarLength = tk2dHpBarSprite.dimensions.x;
		}
	}
	
	IEnumerator Start(){
		// Collects one material per renderer with a _Color property, inactive children included,
		// for DmgBlink to tint.
		foreach(Renderer renderer in myGameObject.GetComponentsInChildren<Renderer>(true)){
			foreach(Material mat in renderer.materials){
				if(mat.HasProperty("_Color")){
					matList.Add(renderer.material);
					break;
				}
			}
		}
		
		// Waits one frame before hiding, so the portal stays inactive until StartPortal.
		yield return null;
		
		myGameObject.SetActive(false);
	}
	
	IEnumerator Die(){	
		group.DiePortal(this);
		
		if(!string.IsNullOrEmpty(effectName)){
			GameObject.Instantiate(CharacterManager.Instance.GetEffects(effectName), CachedTransform.position, Quaternion.identity);
		}
		
		if(ani != null){
			ani.Stop();
			if(ani[DieAniName] != null){
				ani.Play(DieAniName);
				// Polls each frame until the end animation stops, then removes the portal.
				while(true){
					if(!ani.isPlaying){
						destroyThis();
						break;
					}
					yield return null;
				}
			}
			else{
				destroyThis();
			}
		}
		else{
			destroyThis();
		}
	}
	
	void destroyThis(){
		EnemyManager.Instance.RemoveEnemy(gameObject);
	}
	
	IEnumerator DmgBlink(){
		foreach(Material mat in matList){
			mat.SetColor("_Color", Color.black);
		}
		
		float color = 0f;
		
		int phase = 0;
			
		// Brightness rises by 15 per second until above 1, then falls until below 0 and resets to
		// black; at 60 fps that is 0.25 per frame, about 5 frames up and 6 down.
		while(true){
			switch(phase)
			{
				case 0:
					color += 15f * Time.deltaTime;
					if (color > 1f) {
						phase = 1;
					}
					break;
				case 1:
					color -= 15f * Time.deltaTime;
					if (color < 0f) {
						foreach(Material mat in matList){
							mat.SetColor("_Color", Color.black);
						}
						
						yield break;
					}
					break;
			}
			
			foreach(Material mat in matList){
				mat.SetColor("_Color", new Color(color, color, color));
			}
			
			yield return null;
		}
	}
	
	public void StartPortal(){
		myGameObject.SetActive(true);
		
		ani.Play(AppearAniName);
		ani.PlayQueued(LoopAniName);
	}
	
	public void StopPortal(){
		// Skips the hit-point path and stageMonster.Die, going straight to the death coroutine.
		curHitPoint = 0;
		isDie = true;
		StartCoroutine("Die");
	}
    public override void Damage(PlayerAttack playerAttack, FriendData fd, int attackID = 0, int attackLevel = 0)
	{
		if(curHitPoint != -1 && !isDie){
			
			StopCoroutine("DmgBlink");
			StartCoroutine("DmgBlink");
			
			int critical;
			int rate;
			int accrue_damage;
			int damage;
			int damage2;
			
			playerAttack.AttackDamageCalc(out accrue_damage, out rate, out critical, out damage, out damage2);
			
			int damageMin = damage;
			int damageMax = damage2;
				
			int damageResult = NGUITools.RandomRange(damageMin, damageMax);
			
			bool isCritical = CustomUtils.IsPermilliRangeCheck(critical);
			
			if(isCritical){
				// rate is per mille: with accrue_damage 10, a roll of 200 and rate 1500, the
				// result is 10 + 300 = 310.
				damageResult = accrue_damage + CustomUtils.RoundToInt(damageResult * rate  * 0.001f);
			}
			
			// At least 1 damage is always shown and applied.
			if(damageResult <= 0){
				damageResult = 1;
			}
			
			EffectPoolManager.Instance.ShowEffect(isCritical ? "Critical Font" : "Damage Font" , fontTF, damageResult.ToString());
		
			damageEffect(fd);
			
			StartCoroutine("DmgBlink");
			
			if(curHitPoint > 0){
				curHitPoint -= damageResult;
			}
			
			if(curHitPoint <= 0){
				curHitPoint = 0;
				isDie = true;
				stageMonster.Die();
				StartCoroutine("Die");
			}
			
			Vector2 targetSize = Vector2.one;
			// Example: bar length 100 with 30 of 120 hit points left gives a target width of 25.
			targetSize.x = healthBarLength * curHitPoint / maxHitPoint;
			targetSize.y = tk2dHpBarSprite.dimensions.y;
			
			tk2dSlicedTweenScale.Begin(tk2dHpBarSpriteGO, 0.2f, targetSize);
		}
	}

    public override void Damage(EnemyAttack enemyAttack)
	{
		
	}
	
	void damageEffect(FriendData fd){		
		string effName = fd.CharacterBaseJob.GetClassRule("EF_Mon_Hit_", string.Empty);
		
		EffectPoolManager.Instance.ShowEffect(effName, tk2dHpBarSprite.transform.position);
	}
	
	public override bool IsDamageAble(string attackerTag)
	{
		// Only Player, AIPlayer and MultiPlayer tags can damage the portal, and only while it is
		// attackable.
		return (attackerTag == "Player" || attackerTag == "AIPlayer" || attackerTag == "MultiPlayer") && IsAttackAble();
	}
	
	public override bool IsAttackAble()
	{
		return !isDie && !isInvincible && myGameObject.activeInHierarchy;
	}
	
	public override bool IsTargetAble()
	{
		return IsAttackAble();
	}

    protected override TargetAbleBase.E_TargetType GetMyType()
	{
		return TargetAbleBase.E_TargetType.BlackPortal;
	}
}
