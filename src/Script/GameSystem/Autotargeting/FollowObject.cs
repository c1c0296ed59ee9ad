/*
 * Moves a marker onto a touched or chosen NPC-style object and makes the player attack it. Awake
 * registers with the player's AutoTargeting and listens for targeting to stop; each frame, Update
 * checks touches on the NPCPicking layer and SetPosition handles a hit. While an object is
 * targeted, its UIShowEventBase collEvent is switched to OnCollisionAndAutotargeting. The previous
 * value is kept in evnetType and restored when another target replaces it or targeting stops.
 */
using UnityEngine;
using Script.UI.Event;

namespace Script.GameSystem.Autotargeting
{
	/// <summary>
	/// 배치 터치시 공격하는 오브젝트는 이 클래스 상속
	/// </summary>
	public class FollowObject : TargetAbleBase
	{
		public GameObject EffectGameObject;

		private AutoTargeting targeting;
		private UIShowEventBase uiEvent = null;
		private e_ColliderEvent evnetType;

		private Transform playerTransform;

		private PlayerAttack playerAttack;

		public override bool IsTargetAble()
		{
			return true;
		}

		public override bool IsAttackAble()
		{
			return false;
		}

		protected override E_TargetType GetMyType()
		{
			// A roulette event's target reports NPCObject2; every other case, including having no
			// event, reports NPCObject.
			if (this.uiEvent != null && this.uiEvent.GetType() == typeof(RouletteEvent))
				return E_TargetType.NPCObject2;
			else
				return E_TargetType.NPCObject;
		}

		private void Awake()
		{
			targeting = CharacterManager.Instance.Player.GetComponent<AutoTargeting>();
			targeting.AddTargetObject(this);
			playerAttack = targeting.GetComponent<PlayerAttack>();

			playerTransform = CharacterManager.Instance.PlayerTransform;

			SetEffectActive(false);

			targeting.onStopTargeting += new System.Action(onStoptargeting);
		}

		private void OnDestroy()
		{
			targeting.RemoveTargetObject(this);
			// Removing with a new delegate works because delegates to the same method on the same
			// object compare equal.
			targeting.onStopTargeting -= new System.Action(onStoptargeting);
		}

		/// <summary>
		/// NPCPicking 레이어 검사 후 찾았으면
		/// 해당 오브젝트를 NPC 오브젝트로 설정함.
		/// </summary>
		private void Update()
		{
			if (playerTransform == null)
				return;

			// Touch polling pauses while the current event is running.
			if (uiEvent != null && uiEvent.GetEventStart)
				return;

			TouchEventManager.TouchObjectEvent(
				"Main Camera",
				null,
				new TouchEventManager.OnTouchedPosAndGameObject(SetPosition),
				1 << LayerMask.NameToLayer("NPCPicking"),
				(LayerMask)LayerMask.NameToLayer("NonPicking"));
		}

		public void SetPosition(Vector3 position, GameObject go)
		{
			Transform parent = go.transform.parent;

			if (parent != null)
			{
				// Restores the previous target's saved event type before switching to the new one.
				if (uiEvent != null) uiEvent.collEvent = evnetType;

				uiEvent = parent.GetComponent<UIShowEventBase>();

				if (uiEvent != null)
				{
					evnetType = uiEvent.collEvent;
					uiEvent.collEvent = e_ColliderEvent.OnCollisionAndAutotargeting;
				}
				// With a parent present, the marker snaps to the touched object instead of the
				// passed position.
				position = go.transform.position;
			}

			CachedTransform.position = position;

			playerAttack.Attack(Constants.ChainComboEnum.E_AttackKey.A_ttack);

			SetEffectActive(true);
		}

		public void SetPosition(UIShowEventBase targetUIEvent)
		{
			if (targetUIEvent == null)
				return;

			Vector3 position = this.CachedTransform.position;

			if (this.uiEvent != null)
				this.uiEvent.collEvent = evnetType;

			this.uiEvent = targetUIEvent;
			evnetType = this.uiEvent.collEvent;
			this.uiEvent.collEvent = e_ColliderEvent.OnCollisionAndAutotargeting;

			position = this.uiEvent.transform.position;

			CachedTransform.position = position;

			playerAttack.Attack(Constants.ChainComboEnum.E_AttackKey.A_ttack);

			SetEffectActive(true);
		}

		private void SetEffectActive(bool isActive)
		{
			if (EffectGameObject != null)
				EffectGameObject.SetActive(isActive);
		}

		private void onStoptargeting()
		{
			SetEffectActive(false);
			if (uiEvent != null) uiEvent.collEvent = evnetType;
		}
	}
}
