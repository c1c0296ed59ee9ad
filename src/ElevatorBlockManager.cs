/*
 * Runs an elevator-style trap platform that opens once its monster groups are cleared. A per-frame
 * check, started two seconds after start, uses the same clearing rule as BlockManager. When every
 * group is cleared, the entrance block becomes a trigger and the open and move effects appear. A
 * second check then waits until the player is inside EnterCheck and the AI player and any pets are
 * aboard. Boarding means parenting their transforms under this object; after that the player loses
 * control, the entrance becomes solid and a looping sound starts. OpenExit undoes the parenting,
 * gives control back and opens the exit block.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ElevatorBlockManager : TargetAbleBase
{
	public BlockEvent EntranceBlock;
	public BlockEvent ExitBlock;
	/// <summary>
	/// Boarding depends on its PlayerState, not the latched State, so the player has to be inside
	/// at the moment of the check.
	/// </summary>
	public BlockEvent EnterCheck;
	
	Collider entranceColdier;
	
	int eventNumber;
	/// <summary>
	/// Set when the entrance opens and cleared by OpenExit; IsTargetAble depends on it.
	/// </summary>
	bool isMove;
	
	GameObject myGameObject;
	GameObject openEffect;
	GameObject moveEffect;
	
	Transform myTransform;
	
	public List<Transform> MonsterGroup = new List<Transform>();
	public List<string> EventName = new List<string>();
	
	void Awake()
	{
		myTransform = transform;
		
		entranceColdier = EntranceBlock.collider;
		eventNumber = 0;
		
		myGameObject = base.gameObject;
		
		openEffect = myTransform.FindChild("OpenEffect").gameObject;
		openEffect.SetActive(false);
		
		moveEffect = myTransform.FindChild("Art_BlockTrap_EF").gameObject;
		moveEffect.SetActive(false);
	}
	
	Transform tf_MyPet;  // 현재타고 있는 펫.
	Transform tf_AIPet;  // AI 펫
	
	IEnumerator Start()
	{	
		yield return new WaitForSeconds(2.0f);
		StartCoroutine("MonsterDIeCheck");
		
	}

	/// <summary>
	/// Same clearing rule as BlockManager.EnemyDieCheck: null groups and empty spawn points count
	/// as cleared.
	/// </summary>
	IEnumerator MonsterDIeCheck()
	{
		int cnt = 0;
		
		foreach(Transform tf in MonsterGroup)
		{
			if(tf == null)
			{
				cnt++;
				continue;
			}
			
			int cnt2 = 0;
			
			for(int i = 0; i < tf.childCount; i++)
			{
				if(tf.GetChild(i).childCount > 0)
				{
					GameObject eventObj = tf.GetChild(i).GetChild(0).gameObject;
					
					if (EnemyManager.Instance.GetEnemy (eventObj) != null)
					{
						if (EnemyManager.Instance.GetEnemy (eventObj).m_AI.IsDie)
							cnt2++;
					}
					else if (eventObj.transform.childCount > 0)
					{
						eventObj = eventObj.transform.GetChild (0).gameObject;
						if (EnemyManager.Instance.GetEnemy (eventObj) != null && EnemyManager.Instance.GetEnemy (eventObj).m_AI.IsDie)
							cnt2++;
					}
					else
					{
						cnt2++;
					}
				}
				else
				{
					cnt2++;
				}
			}
			
			if(cnt2 == tf.childCount)
				cnt++;
		}
		
		if(MonsterGroup.Count == cnt)
		{
			OpenEntrance();
			yield break;
		}
		
		yield return null;
		
		StartCoroutine("MonsterDIeCheck");
	}
	
	void OpenEntrance()
	{
		entranceColdier.isTrigger = true; // 트리거 켬.
		
		isMove = true;
		
		openEffect.SetActive(true);
		moveEffect.SetActive(true);
		
		StartCoroutine("EntranceCheck");
	}
	
	/// <summary>
	///  입구에 다왔는지 체크하는 부분.
	/// </summary>
	IEnumerator EntranceCheck()
	{
		// Because && short-circuits, the two helpers run only while the player is inside, and the
		// pet check runs only after the AI player check passes. The helpers parent whoever is
		// ready even when the overall check fails, so members who have boarded stay attached while
		// the others are awaited.
		if (EnterCheck.PlayerState && AIPlayerEntranceCheck() && PetEntranceCheck())
		{
			// Parenting the player under this transform makes the player move with it.
			CharacterManager.Instance.PlayerTransform.parent = myTransform;
			movePlayer(false);
			
			entranceColdier.isTrigger = false;
			
			StartCoroutine("MoveElevator");
			
			SoundManager.Instance.PlayEffectLoop("Effect/Etc/ElevatorBlock");
			
			yield break;
		}

		yield return null;

		StartCoroutine("EntranceCheck");
	}
	
	/// <summary>
	/// Passes when there is no AI player, when it is dead, or when IsNearRange is true; in the last
	/// two cases it is parented aboard, so a dead AI player is carried along as well.
	/// </summary>
	bool AIPlayerEntranceCheck() // true를 반환하면 동승.
	{
		// PlayerAI의 컴포넌트가 없거나, PlayerAI가 죽었거나,  Distance로 왔는지 체크.
		if(BlockEvent.playerAI == null || BlockEvent.playerAI.mPlayerHealth.IsDie || BlockEvent.playerAI.IsNearRange())
		{
			if(BlockEvent.playerAI != null)
				BlockEvent.tfPlayerAI.parent = myTransform;

			return true;
		}
		
		return false;
	}
	
	bool PetEntranceCheck() // true를 반환하면 동승.
	{
		// Both pets are looked up by character ID: the player's pet with false, and the AI
		// player's pet with true.
		PetAI petAI = NonCreateSingleton < PetManager >.Instance.GetPetAI (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, false);
		PetAI petAI2 = null;
		bool isComplete1 = false;
		bool isComplete2 = false;
		
		if (BlockEvent.playerAI)
			petAI2 = NonCreateSingleton < PetManager >.Instance.GetPetAI (BlockEvent.playerAI.GetComponent < FriendData >().CharacterID, true);
		
		// 둘다 펫이 없으면 펫패스
		if (petAI == null && petAI2 == null)
			return true;
		
		// A pet boards only when its CharacterMovement.Forward is exactly zero; otherwise this
		// side stays incomplete for this frame.
		if ((petAI == null) || (petAI.GetComponent < CharacterMovement >().Forward == 0))
		{
			if (petAI != null)
			{
				tf_MyPet = petAI.transform;
				tf_MyPet.parent = myTransform;	 // 안타거나 이동중이 아닌 펫들 먼저 태운다.
			}
			
			isComplete1 = true;
		}
		
		if ((petAI2 == null) || (petAI2.GetComponent < CharacterMovement >().Forward == 0))
		{
			if (petAI2 != null)
			{
				tf_AIPet = petAI2.transform;
				tf_AIPet.parent = myTransform;	// 안타거나 이동중이 아닌 펫들 먼저 태운다.
			}
			
			isComplete2 = true;
		}

		// Example: if the player's pet has Forward 0 and the AI pet is moving, isComplete1 is true
		// and isComplete2 is false, so it returns false. The check retries next frame, with the
		// first pet already parented.
		return isComplete1 ? isComplete2 : false;   // 1번, 2번 펫이 모두 타면 true 반환.
	}
	
	IEnumerator MoveElevator()
	{
		yield break;
	}

	/// <summary>
	/// Unity's bool conversion skips pets that are unset or destroyed. The exit block only becomes
	/// passable after everyone has been detached.
	/// </summary>
	void OpenExit()
	{
		CharacterManager.Instance.PlayerTransform.parent = null;
		movePlayer(true);
		
		if (BlockEvent.playerAI)
			BlockEvent.tfPlayerAI.parent = null;		// 탑승했던 AI 플레이어 언탑승.
		if ((bool)tf_MyPet)
			tf_MyPet.parent = null;  	// 플레이어
		if ((bool)tf_AIPet)
			tf_AIPet.parent = null;	    // AIPlayer
		
		AutoTargeting autoTarget = CharacterManager.Instance.Player.GetComponent<AutoTargeting>();
		if (autoTarget.IsAutoAttack)
		{
			autoTarget.StopTargeting();
		}
		
		ExitBlock.collider.isTrigger = true;
		isMove = false;
		
		moveEffect.SetActive(false);
		
		SoundManager.Instance.StopEffectLoop("Effect/Etc/ElevatorBlock");
	}
	
	
	PlayerMovement mPlayerMovement;
	
	/// <summary>
	/// The parameter hides the isMove field; only the player's isControllable changes. If
	/// PlayerTransform is missing, the last movement component found is used.
	/// </summary>
	void movePlayer(bool isMove)
	{
		if (CharacterManager.Instance.PlayerTransform)
			mPlayerMovement = CharacterManager.Instance.PlayerTransform.GetComponent<PlayerMovement>();
		
		if (mPlayerMovement == null)
			return;
		
		mPlayerMovement.isControllable = isMove;
	}
	
	void onChangePet(int index)
	{	
		tf_MyPet = NonCreateSingleton<PetManager>.Instance.GetPetAI(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, false).transform;
		tf_MyPet.parent = myTransform;
	}
	
	#region 공격 인터페이스
	protected override E_TargetType GetMyType()
	{
		return E_TargetType.Elevator;
	}

	public override bool IsTargetAble()
	{
		// Targetable only between the entrance opening and OpenExit, and only while the object is
		// active in the hierarchy.
		return (isMove && myGameObject.activeInHierarchy);
	}

	public override bool IsAttackAble()
	{
		return false;
	}
	#endregion 공격 인터페이스
}
