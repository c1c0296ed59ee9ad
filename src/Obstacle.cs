/*
 * Drives a scene hazard whose behaviour object is picked by e_Type. SwitchType wraps the current
 * ObstacleData in the matching subclass and starts that type's coroutine. It runs on enable and
 * again whenever e_Type changes at runtime. Nothing attacks or decides until isDelayOK turns true
 * after the loading fade. Trigger contact by Player or AIPlayer is passed to the data object, and
 * it turns toward its target each frame while isLookable.
 */
using Script.GameSystem.Manager;

using UnityEngine;

public class Obstacle : MonoBehaviour
{
	#region Enum
	public enum E_ObstacleType : int
	{
		NONE = 0,
		Prop,			// 단순히 시각형일 뿐, 어떠한 동작도 하지 않음.
		Target,			// 충돌한 대상을 목표로 행동.
		Move,			// 고정된 형태로 움직이는 놈. Freeze
		Area,			// 범위 공격형
	}
	#endregion	// Enum
	
	#region Values
	public GameObject Effect;	// 이펙트가 있다면 참조 주소
	public E_ObstacleType e_Type = E_ObstacleType.Prop;
	public ObstacleData m_ObstacleData;
	
	/// <summary>
	/// Holds the last applied type so Update can detect a change to e_Type.
	/// </summary>
	private E_ObstacleType prveType;
	private bool isAttack;
	private bool isEndAttack = true;
	
	public float AttackStart = 1;	// 어스타가 경고표시 등을 출력하는 시간
	public float AttackEnd = 1;	// 이펙트가 재생되는 시간
	private bool isLookable = true;
	/// <summary>
	/// Stays false until the loading fade ends; every coroutine and the trigger wait on it.
	/// </summary>
	private bool isDelayOK = false;
	#endregion	// Values
	
	#region Properties
	public bool IsAttack { get { return this.isAttack; } set { this.isAttack = value; } }
	public bool IsEndAttack { get { return this.isEndAttack; } set { this.isEndAttack = value; } }
	public bool IsLookable { get { return this.isLookable; } }
	#endregion  // Properties
	
	#region Function - UnityFunctions
	
	// 플레이어 또는 AI 플레이어와 충돌하면 공격
	private void OnTriggerEnter(Collider col)
	{
		if(this.isDelayOK)
		{
			if(col.tag == "Player" || col.tag == "AIPlayer")
			{
				this.m_ObstacleData.OnTriggerEnterAttack(col, this.m_ObstacleData.MyTransform);
			}
		}
	}
	
	private void Awake()
	{
		// These back-references are filled before OnEnable's SwitchType hands m_ObstacleData to
		// the new subclass constructor.
		this.m_ObstacleData.MyTransform = this.transform;
		this.m_ObstacleData.MyGameObject = this.gameObject;
		this.m_ObstacleData.Obstacle = this;
		this.m_ObstacleData.Collider = this.GetComponent<BoxCollider>();

		LoadingManager.OnFadeOutEnd += () => this.isDelayOK = true;
	}
	
	private void OnEnable()
	{
		this.prveType = this.e_Type;
		this.SwitchType(this.e_Type);
	}
	
	private void Update()
	{
		if(this.prveType != this.e_Type)
		{
			this.SwitchType(this.e_Type);
			this.prveType = this.e_Type;
		}

		if(this.isLookable)
		{
			this.m_ObstacleData.LookTarget();
		}
	}

	#endregion	// Function - UnityFunctions

	#region Function
	
	// 타입별로 다른 처리
	private void SwitchType(Obstacle.E_ObstacleType type)
	{
		// Stopping all coroutines also ends any running DelayAttack, so a type change cancels an
		// effect in progress.
		this.StopAllCoroutines();	// 모든 코루틴 중지

		switch(type)
		{
		case E_ObstacleType.Target:
			// Attack is put on layer 1 so it plays above the idle and die clips on layer 0.
			animationLayerSetting("Idle", 0);
			animationLayerSetting("Die", 0);
			animationLayerSetting("Atk", 1);
			animation.Play("Idle");
			this.m_ObstacleData = new ObstacleTarget(this.m_ObstacleData);
			this.StartCoroutine("Decision");
			break;
			
		case E_ObstacleType.Area:
			this.m_ObstacleData = new ObstacleArea(this.m_ObstacleData);
			this.StartCoroutine("Attack");
			break;
			
		case E_ObstacleType.Move:
			this.m_ObstacleData = new ObstacleMove(this.m_ObstacleData);
			animation.Play("Idle");
			this.StartCoroutine("Decision");
			break;
			
		case E_ObstacleType.Prop:
			this.m_ObstacleData = new ObstacleProp(this.m_ObstacleData);
			break;
		}
	}
	
	#region Co-Routines
	/// <summary>
	/// Repeats attack checks every AttackSpeed seconds while IsAttack stays true. Each successful
	/// check restarts DelayAttack and stops turning until the Atk clip finishes. IsEndAttack goes
	/// true only after IsAttack is cleared.
	/// </summary>
	private System.Collections.IEnumerator Attack()
	{
		while(!this.isDelayOK)
		{
			yield return null;
		}

		this.IsAttack = true;
		this.IsEndAttack = false;

		while (this.IsAttack)
		{
			if (this.m_ObstacleData.Attack())
			{
				this.StopCoroutine("DelayAttack");
				this.StartCoroutine("DelayAttack");
				this.isLookable = false;
				
				while(this.animation.IsPlaying("Atk"))
				{
					yield return null;
				}

			}
			this.isLookable = true;
			yield return new WaitForSeconds(this.m_ObstacleData.AttackSpeed);
		}
		this.IsEndAttack = true;
	}
	
	/// <summary>
	/// Example: AttackStart 1 and AttackEnd 1 start the effect at 1 second and end it no sooner
	/// than 2 seconds. It stops early if IsAttack was cleared during the first wait, and it keeps
	/// looping while EffectAttackLoop returns true.
	/// </summary>
	private System.Collections.IEnumerator DelayAttack()
	{
		while(!this.isDelayOK)
		{
			yield return null;
		}

		yield return new WaitForSeconds(this.AttackStart);
		
		if (!this.IsAttack) { yield break; }
		
		bool isLoop = this.m_ObstacleData.EffectAttackStart(this.Effect);
		
		yield return new WaitForSeconds(this.AttackEnd);
		
		if(isLoop)
		{
			while (this.m_ObstacleData.EffectAttackLoop())
			{
				yield return null;
			}
		}
		
		this.m_ObstacleData.EffectAttackEnd();
	}
	
	/// <summary>
	/// Runs the data object's decision every DecisionTime seconds and never ends on its own.
	/// </summary>
	private System.Collections.IEnumerator Decision()
	{
		while(!this.isDelayOK)
		{
			yield return null;
		}

		while(true)
		{
			this.m_ObstacleData.Decision();
			yield return new WaitForSeconds(this.m_ObstacleData.DecisionTime);
		}
	}
	#endregion

	void animationLayerSetting(string aniName, int layer)
	{
		// Clips missing from the Animation component are skipped.
		if(this.animation[aniName] != null)
		{
			this.animation[aniName].layer = layer;
		}
	}
	/// <summary>
	/// Passes a move-completion callback on to the current data object.
	/// </summary>
	void onMoveComplete()
	{
		this.m_ObstacleData.OnMoveComplete();
	}
	#endregion	// Function
}
