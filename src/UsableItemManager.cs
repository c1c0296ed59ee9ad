using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;

/// <summary>
/// Drinks the potions equipped in the HP and MP slots during a battle. A potion heals its flat
/// amount plus a per-mille share of the maximum, the use is reported to the server
/// (InventoryManager.SendPortion), and the slot then cools down for the potion's cool time in
/// seconds. The slots follow the cool time through the registered events, as the fraction still
/// to wait (1 down to 0).
/// </summary>
public class UsableItemManager : NonCreateSingleton<UsableItemManager>
{
	public enum E_USABLE_TYPE
	{
		HPPotion,
		MPPotion,
	}

	/// <summary>
	/// Raised after the server has updated the potion counts.
	/// </summary>
	public Action OnUpdate;

	private Dictionary<E_USABLE_TYPE, Action<float>> coolTimeEvents = new Dictionary<E_USABLE_TYPE, Action<float>>();

	/// <summary>
	/// Seconds left and the full cool time of each slot that is cooling down.
	/// </summary>
	private Dictionary<E_USABLE_TYPE, float> coolTimeLeft = new Dictionary<E_USABLE_TYPE, float>();
	private Dictionary<E_USABLE_TYPE, float> coolTimeFull = new Dictionary<E_USABLE_TYPE, float>();

	/// <summary>
	/// True while a potion's heal is applied.
	/// </summary>
	private bool isUsing;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void AddCoolTimeChangeEvent(E_USABLE_TYPE type, Action<float> onChange)
	{
		Action<float> events;
		coolTimeEvents.TryGetValue(type, out events);
		coolTimeEvents[type] = events + onChange;
	}

	public void RemoveCoolTimeChangeEvent(E_USABLE_TYPE type, Action<float> onChange)
	{
		Action<float> events;
		if (coolTimeEvents.TryGetValue(type, out events))
			coolTimeEvents[type] = events - onChange;
	}

	/// <summary>
	/// Drinks the potion of the slot. Nothing happens while the slot cools down, without a potion,
	/// with the player dead, or when the player pressed the slot with the bar already full.
	/// </summary>
	public void UseItem(E_USABLE_TYPE type, bool isTouch = false)
	{
		if (isUsing || coolTimeLeft.ContainsKey(type))
			return;

		if (InventoryManager.Instance == null || CharacterManager.Instance == null)
			return;

		DCharItem potion = InventoryManager.Instance.GetEquipItem(type == E_USABLE_TYPE.HPPotion ? ItemPos.HP : ItemPos.MP);
		if (potion == null || potion.size <= 0)
			return;

		UsableItem usable = potion.mItem as UsableItem;
		PlayerHealth health = CharacterManager.Instance.m_PlayerHealth;
		if (usable == null || health == null || health.IsDie)
			return;

		int max = type == E_USABLE_TYPE.HPPotion ? health.MaxHealth : health.MaxMana;
		int cur = type == E_USABLE_TYPE.HPPotion ? health.CurHealth : health.CurMana;
		if (isTouch && cur >= max)
			return;

		// The heal may trigger an automatic use; the cool time, started first, and the flag keep
		// it from drinking a second potion.
		startCoolTime(type, usable.CoolTime);
		isUsing = true;
		try
		{
			int heal = usable.Heal + CustomUtils.RoundToInt(max * usable.HealPer * 0.001f);
			if (type == E_USABLE_TYPE.HPPotion)
				health.AdjustCurrentHealth(heal, null, false);
			else
				health.AdjustCurrentMana(heal);
		}
		finally
		{
			isUsing = false;
		}

		InventoryManager.Instance.SendPortion(type);
	}

	/// <summary>
	/// The server has answered a potion use: the slots show the new counts.
	/// </summary>
	public void ItemUIUpdate()
	{
		CustomUtils.Execute(OnUpdate);
	}

	/// <summary>
	/// Ends every cool time, as when the saved data is reset.
	/// </summary>
	public void Reset()
	{
		StopAllCoroutines();
		foreach (E_USABLE_TYPE type in new List<E_USABLE_TYPE>(coolTimeLeft.Keys))
			notifyCoolTime(type, 0f);
		coolTimeLeft.Clear();
		coolTimeFull.Clear();
	}

	private void startCoolTime(E_USABLE_TYPE type, float seconds)
	{
		if (seconds <= 0f)
			return;

		coolTimeLeft[type] = seconds;
		coolTimeFull[type] = seconds;
		notifyCoolTime(type, 1f);
		StartCoroutine(coolTime(type));
	}

	private IEnumerator coolTime(E_USABLE_TYPE type)
	{
		while (true)
		{
			yield return null;

			float left;
			if (!coolTimeLeft.TryGetValue(type, out left))
				yield break;

			left -= Time.deltaTime;
			if (left <= 0f)
			{
				coolTimeLeft.Remove(type);
				coolTimeFull.Remove(type);
				notifyCoolTime(type, 0f);
				yield break;
			}

			coolTimeLeft[type] = left;
			notifyCoolTime(type, left / coolTimeFull[type]);
		}
	}

	private void notifyCoolTime(E_USABLE_TYPE type, float value)
	{
		Action<float> events;
		if (coolTimeEvents.TryGetValue(type, out events) && events != null)
			events(value);
	}
}
