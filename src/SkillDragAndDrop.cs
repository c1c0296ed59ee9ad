using Script.Data.Manager;
using Script.UI.Skill;
using Script.UI.Skill.Data;
using System.Collections;
using UnityEngine;

/// <summary>
/// Drag&Drop 방식의 스킬장착 기능.
/// </summary>
public class SkillDragAndDrop : MonoBehaviour
{
	public enum E_SkillSlotType
	{
		List,
		Equiped
	}

	/// <summary>
	/// List에 있는 스킬 슬롯인지, Equip 창에 장착된 슬롯인지
	/// </summary>
	public E_SkillSlotType SkillSlotType;
	/// <summary>
	/// 선택한 오브젝트
	/// </summary>
	public GameObject Original = null;

	/// <summary>
	/// 스킬 장착/해제시 복사본의 부모가 될 오브젝트.
	/// </summary>
	private static GameObject cloneParent;
	/// <summary>
	/// 스킬 장착/해제시 표시될 오브젝트
	/// </summary>
	private static GameObject clone;
	/// <summary>
	/// 스킬 장착/해제시 표시될 오브젝트
	/// </summary>
	private static Transform cloneTF;
	/// <summary>
	/// 드래그 방식으로 선택해서 스킬 장착/해제를 진행하기 위해서 필요한 값.
	/// 드래그를 모션 없이 너무 빠르게 끝내버리면 어처피 장착/해제가 되지 않아서, 강제적 딜레이 플래그.
	/// </summary>
	static bool copyWait = false;

	private int skill_Id = 0;

	private void Awake()
	{
		Original = gameObject;
	}

	/// <summary>
	/// 스킬을 누르고 있을 때 딜레이를 두어서 장착/해제 처리.
	/// </summary>
	/// <param name="isPressed"></param>
	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			// A stale flag with no clone left is cleared so a new press can start the delay.
			if (clone == null)
			{
				copyWait = false;
			}

			if (copyWait == false)
			{
				copyWait = true;
				StartCoroutine("WaitCopy");
			}
		}
		else
		{
			// A release over the same equipped slot that was lifted writes the skill back to it;
			// releasing elsewhere only drops the clone.
			if (clone != null && SkillSlotType == E_SkillSlotType.Equiped)
			{
				Ray ray;
				if (Input.touchCount > 0)
				{
					// The newest touch is used when several fingers are down.
					ray = UICamera.eventHandler.cachedCamera.ScreenPointToRay(Input.GetTouch(Input.touchCount - 1).position);
				}
				else
				{
					ray = UICamera.eventHandler.cachedCamera.ScreenPointToRay(Input.mousePosition);
				}
				RaycastHit2D raycastHit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity, 1 << LayerMask.NameToLayer("UI"));
				if (raycastHit.transform != null &&
					raycastHit.transform.gameObject == gameObject)
				{
					SetEquip(clone, false);
				}
			}

			DestroyClone();
		}
	}

	/// <summary>
	/// 스킬 장착/해제시 표시된 복사본을 삭제하고, 대기 플래그를 초기화.
	/// </summary>
	void DestroyClone()
	{
		StopCoroutine("WaitCopy");
		if (clone != null)
		{
			// Destroying the parent also removes the clone it holds.
			Destroy(cloneParent);
		}

		copyWait = false;
	}

	/// <summary>
	/// 딜레이 처리 후, 복사본 생성
	/// </summary>
	/// <returns></returns>
	IEnumerator WaitCopy()
	{
		// A 0.1 s hold is needed before the clone appears; a quick tap ends in DestroyClone first
		// and stops this wait.
		yield return new WaitForSeconds(0.1f);

		Copy();
	}

	/// <summary>
	/// 스킬 슬롯 클릭시 임시로 보여지는 복사본을 만들고 skill_Id를 주입해서
	/// 장착/해제될 스킬이 보일 수 있도록 처리.
	/// </summary>
	void Copy()
	{
		if (clone != null)
			return;

		switch (SkillSlotType)
		{
			case E_SkillSlotType.List:
				// List slots carry this script on a child of the SimpleSkillInfo row.
				skill_Id = transform.parent.GetComponent<SimpleSkillInfo>().SkillInfoData.SkillID;
				break;
			case E_SkillSlotType.Equiped:
				skill_Id = GetComponent<EquipSkillSlot>().mSkillCode;
				break;
			default:
				skill_Id = 0;
				break;
		}

		// Skill ID 0 is an empty slot, so nothing is cloned or moved.
		if (skill_Id != 0 &&
			Original != null && clone == null && copyWait == true)
		{
			cloneParent = new GameObject();
			cloneParent.transform.parent = SkillUIManager.Instance.gameObject.transform;
			cloneParent.transform.localScale = Vector3.one;
			cloneParent.transform.localPosition = Vector3.zero;
			cloneParent.AddComponent<UIPanel>().depth = 90;   //<! 다른 ui보다 위에 와야 스킬을 제대로 장착/해제 오브젝트가 보여진다.

			clone = Instantiate(Original) as GameObject;
			cloneTF = clone.transform;
			cloneTF.parent = cloneParent.transform;
			cloneTF.position = Original.transform.position;
			cloneTF.localScale = Vector3.one * 1.2f;

			// The clone carries the ID so the drop target can read it through SetEquip.
			clone.GetComponent<SkillDragAndDrop>().skill_Id = this.skill_Id;
			Constants.Log(clone.name, ", ", skill_Id);

			// The clone loses its collider so raycasts and drops land on the slot beneath it.
			Destroy(clone.collider2D);
			cloneParent.layer = LayerMask.NameToLayer("UI");

			if (SkillSlotType == E_SkillSlotType.Equiped)
			{
				clone.GetComponent<EquipSkillSlot>().SlotIndex = this.GetComponent<EquipSkillSlot>().SlotIndex;
				// Lifting an equipped skill empties its source slot at once; it is written back on
				// release or drop.
				SetEquip(gameObject, true);
			}
		}
	}

	/// <summary>
	/// 드래그 중 복사본을 터치 위치로 이동
	/// </summary>
	/// <param name="delta"></param>
	void OnDrag(Vector2 delta)
	{
		// Dragging before the delay runs out creates the clone immediately.
		if (clone == null)
		{
			StopCoroutine("WaitCopy");
			Copy();
		}

		if (Original != null && clone != null)
		{
			Vector3 globalPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);

			cloneTF.position = new Vector3(globalPos.x, globalPos.y, cloneTF.position.z);
		}
	}

	/// <summary>
	/// 스킬 장착/해제 처리
	/// </summary>
	/// <param name="go"></param>
	void OnDrop(GameObject go)
	{
		if (clone == null)
		{
			return;
		}

		switch (SkillSlotType)
		{
			// Dropping onto a list row only cancels the drag.
			case E_SkillSlotType.List:
				DestroyClone();
				break;
			case E_SkillSlotType.Equiped:
				SetEquip(go, false);
				break;
		}
	}

	/// <summary>
	/// 장착된 스킬을 이동시킬 때 사용된다. 
	/// </summary>
	/// <param name="go"></param>
	void SetEquip(GameObject go, bool emptySkill)
	{
		if (go == null)
			return;

		var instance = go.GetComponent<SkillDragAndDrop>();

		if (instance == null)
			return;

		int skill_Id;
		int oldIndex;
		int newIndex;

		if (emptySkill)
		{
			skill_Id = 0;
		}
		else
			skill_Id = instance.skill_Id;

		if (instance.SkillSlotType == E_SkillSlotType.Equiped)
		{
			// When emptying, the old index is passed as 0 and skill ID 0.
			oldIndex = emptySkill ? 0 : instance.GetComponent<EquipSkillSlot>().SlotIndex;
		}
		else
			oldIndex = -1;

		newIndex = GetComponent<EquipSkillSlot>().SlotIndex;

		SkillUIManager.Instance.GetWindow<SkillEquipWindow>().SetEquip(skill_Id, oldIndex, newIndex, SkillSlotType);
	}
}
