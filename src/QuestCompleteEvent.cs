/*
 * Routes a touch to OnTouched according to eventType. AttackButton listens to the sibling
 * UIShowEventBase's onTouched while enabled, OnClick reacts to NGUI's OnClick message, and NONE
 * does neither.
 */
using UnityEngine;

public class QuestCompleteEvent : MonoBehaviour {

	public enum E_EventType
	{
		NONE,
		OnClick,
		AttackButton,
	}

	public Script.Data.Enum.E_QuestCompCategory CompletionCategory;

	public string Completion = string.Empty;
	public E_EventType eventType = E_EventType.NONE;

	Script.UI.Event.UIShowEventBase uiEvent;

	void Awake()
	{
		uiEvent = GetComponent<Script.UI.Event.UIShowEventBase>();
	}

	void OnEnable()
	{
		if (eventType == E_EventType.AttackButton)
		{
			if (uiEvent != null)
				uiEvent.onTouched += OnTouched;
		}
	}

	void OnDisable()
	{
		if (eventType == E_EventType.AttackButton)
		{
			if (uiEvent != null)
				uiEvent.onTouched -= OnTouched;
		}
	}

	void OnTouched()
	{

	}

	void OnClick()
	{
		if (eventType == E_EventType.OnClick)
		{
			OnTouched();
		}
	}
}
