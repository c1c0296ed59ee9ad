/*
 * Plays a monster's sounds by event type. Awake finds the SoundManager entry whose group name
 * equals the parent StageMonster's MonsterGroupName and indexes that entry's effect types by sound
 * type. Each public method then plays every path listed for its type. With no matching entry the
 * dictionary stays empty, and all five methods play nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class MonsterSound : MonoBehaviour
{
	private StageMonster stageMonster;

	private string monsterGroupName;

	/// <summary>
	/// Holds one EffectType per sound type; when the list has duplicates, the first one wins
	/// because later ones are skipped.
	/// </summary>
	private Dictionary<SoundManager.MonsterSoundData.EffectType.E_SoundType, SoundManager.MonsterSoundData.EffectType> effectDic = new Dictionary<SoundManager.MonsterSoundData.EffectType.E_SoundType, SoundManager.MonsterSoundData.EffectType>();

	private EnemyHealth enemyHealth;

	private void Awake()
	{
		// Requires the parent to carry a StageMonster, since its group name selects the sound
		// data.
		stageMonster = base.transform.parent.GetComponent<StageMonster>();
		monsterGroupName = stageMonster.MonsterGroupName;
		enemyHealth = base.gameObject.GetComponent<EnemyHealth>();
		// Find returns null when no entry matches, which the next check handles.
		SoundManager.MonsterSoundData monsterSoundData = SoundManager.Instance.MonsterSoundDataList.Find((SoundManager.MonsterSoundData a) => a.MonsterGroupName.Equals(monsterGroupName));
		if (monsterSoundData != null)
		{
			List<SoundManager.MonsterSoundData.EffectType> effectTypeList = monsterSoundData.EffectTypeList;
			foreach (SoundManager.MonsterSoundData.EffectType item in effectTypeList)
			{
				if (!effectDic.ContainsKey(item.SoundType))
				{
					effectDic.Add(item.SoundType, item);
				}
			}
		}
	}

	public void AtkReady()
	{
		if (effectDic.ContainsKey(SoundManager.MonsterSoundData.EffectType.E_SoundType.AtkReady))
		{
			// Every path listed for the type is passed to PlayEffect in list order; an empty list
			// plays nothing.
			foreach (string soundPath in effectDic[SoundManager.MonsterSoundData.EffectType.E_SoundType.AtkReady].SoundPathList)
			{
				SoundManager.Instance.PlayEffect(soundPath);
			}
		}
	}

	public void AtkSound()
	{
		if (effectDic.ContainsKey(SoundManager.MonsterSoundData.EffectType.E_SoundType.Atk))
		{
			foreach (string soundPath in effectDic[SoundManager.MonsterSoundData.EffectType.E_SoundType.Atk].SoundPathList)
			{
				SoundManager.Instance.PlayEffect(soundPath);
			}
		}
	}

	public void DmgSound()
	{
		if (effectDic.ContainsKey(SoundManager.MonsterSoundData.EffectType.E_SoundType.Dmg))
		{
			foreach (string soundPath in effectDic[SoundManager.MonsterSoundData.EffectType.E_SoundType.Dmg].SoundPathList)
			{
				SoundManager.Instance.PlayEffect(soundPath);
			}
		}
	}

	public void DieSound()
	{
		if (effectDic.ContainsKey(SoundManager.MonsterSoundData.EffectType.E_SoundType.Die))
		{
			foreach (string soundPath in effectDic[SoundManager.MonsterSoundData.EffectType.E_SoundType.Die].SoundPathList)
			{
				SoundManager.Instance.PlayEffect(soundPath);
			}
		}
	}

	public void DownSound()
	{
		if (effectDic.ContainsKey(SoundManager.MonsterSoundData.EffectType.E_SoundType.Down))
		{
			foreach (string soundPath in effectDic[SoundManager.MonsterSoundData.EffectType.E_SoundType.Down].SoundPathList)
			{
				SoundManager.Instance.PlayEffect(soundPath);
			}
		}
	}
}
