/*
 * Watches an Animation on the same object, or failing that the first child ParticleSystem, and
 * once it stops playing applies the chosen AutoMode from LateUpdate: destroy the object,
 * deactivate it or return it to the effect pool. In Instantiate mode, enabling the object starts a
 * delayed spawn of another prefab that copies this object's ColliderAttack settings. The spawned
 * particles and transform are then scaled by the skill's collider scale. It can also pin its
 * position to a target transform and hold its world rotation at identity.
 */
using UnityEngine;
using System.Collections;

public class AnimationEndAutoDestroy : MonoBehaviour {
	
	public enum AutoMode{
		Destroy,
		DeActive,
		Instantiate,
		NONE
	}
	
	/// <summary>
	/// NONE matches no case in UpdateAutoMode, so the object stays alive after its animation ends.
	/// </summary>
	public AutoMode autoMode = AutoMode.Destroy;
	
	// 애니에이션 끝났을때 해당 게임 오브젝트를 풀에 넣는 함수 (AnimationEndAutoDestroy를 사용했을시에만 적용됨)
	public EffectPoolManager.EffectObject efObj{
		get;
		set;
	}
	
	public Animation Ani{
		get;
		private set;
	}
	
	
	#region Public
	// Instantiate
	
	// Instantiate 선택시 생성되는 오브젝트
	public GameObject InstantiateObject;
	
	// 생성되기 까지 걸리는 시간
	public float InstantiateTime;
	
	
	public Transform TargetTF;
	public bool isIgnoreRot;
		
	#endregion
	
	#region Private
	
	private Transform myTransform;
	private GameObject myGameObject;
	private ParticleSystem m_particleSystem;
	
	#endregion
	
	void Awake(){
		myTransform = transform;
		myGameObject = gameObject;
		m_particleSystem = GetComponentInChildren<ParticleSystem>();
		
		// When Ani is set it alone decides when the effect has ended; the particle system is
		// consulted only when Ani is null.
		Ani = animation;
	}
	
	void OnEnable(){
		if(autoMode == AutoMode.Instantiate){
			StartCoroutine("instantiateObject");
		}
	}
	
	// 자동으로 없어져야하는 오브젝트가 없어진 후 마지막에 해야할경우 호출할함수
	void UpdateAutoMode(){		
		switch(autoMode){
		case AutoMode.Destroy:
			GameObject.Destroy(myGameObject);
			break;
		case AutoMode.DeActive:
			// Objects not handed out by the pool are just deactivated; pooled ones go back through
			// SetIdle.
			if(efObj == null){
				myGameObject.SetActive(false);
			}
			else{
				EffectPoolManager.Instance.SetIdle(efObj);
			}
			break;
		// Instantiate mode ends the same way as Destroy; its delayed spawn was already started
		// from OnEnable.
		case AutoMode.Instantiate:
			GameObject.Destroy(myGameObject);
			break;
		}
	}

	IEnumerator instantiateObject(){
		yield return new WaitForSeconds(InstantiateTime);
		
		GameObject go = Instantiate(InstantiateObject, transform.position, transform.rotation) as GameObject;
		
		ColliderAttack ca = go.GetComponentInChildren<ColliderAttack>();
		ColliderAttack caSelf = GetComponent<ColliderAttack>();
		
		// If either side lacks a ColliderAttack, the spawned object keeps its prefab values and is
		// not scaled.
		if(ca == null || caSelf == null){
			yield break;
		}
		
		ca.m_ActiveSkill = caSelf.m_ActiveSkill;
		ca.m_PlayerAttack = caSelf.m_PlayerAttack;
		ca.m_EnemyAttack = caSelf.m_EnemyAttack;
		ca.m_EnemySkill = caSelf.m_EnemySkill;
		ca.attackTarget = caSelf.attackTarget;
		ca.AttackerTF = caSelf.AttackerTF;
		ca.e_State = caSelf.e_State;
		
		ca.IncAtkPer = caSelf.IncAtkPer;
		
		ca.IsBlow = caSelf.IsBlow;
		ca.IsBurn = caSelf.IsBurn;
		ca.IsFrozen = caSelf.IsFrozen;
		ca.IsSlow = caSelf.IsSlow;
		ca.IsStun = caSelf.IsStun;
		ca.IsDownAttack = caSelf.IsDownAttack;
		
		ca.PlusSpeed = caSelf.PlusSpeed;
		ca.FinalPlusSpeed = caSelf.FinalPlusSpeed;
		ca.power = caSelf.power;
		ca.StateRate = caSelf.StateRate;
		
		ca.attackID = caSelf.attackID;
		ca.attackLevel = caSelf.attackLevel;
		ca.damageCount = caSelf.damageCount;
		ca.IsNotUseCollider = caSelf.IsNotUseCollider;
		
		// Example: a ColliderScale of 1.5 turns a particle start size of 2 into 3 and a unit local
		// scale into 1.5.
		float colliderSize = ca.m_ActiveSkill.ColliderScale;
		
		ParticleSystem[] arrParticleSystem = go.GetComponentsInChildren<ParticleSystem>();
		
		for(int i=0; i<arrParticleSystem.Length; i++){
			arrParticleSystem[i].startSize *= colliderSize;
		}
		
		Transform tf2 = go.transform;
		tf2.localScale *= colliderSize;
	}
	
	void LateUpdate(){
		
		// With neither Ani nor a particle system, nothing in this method removes the object.
		if(Ani != null){
			if(!Ani.isPlaying){
				UpdateAutoMode();
			}
		}
		else{
			if(m_particleSystem != null){
				if(!m_particleSystem.isPlaying){
					UpdateAutoMode();
				}
			}
		}
		
		if(TargetTF != null){
			myTransform.position = TargetTF.position;
		}
		
		if(isIgnoreRot){
			myTransform.rotation = Quaternion.identity;
		}
		
		
	}
}
