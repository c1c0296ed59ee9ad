/*
 * Holds per-job combo tables and matches attack key presses against them during a chain combo.
 * Awake keeps one instance alive across scenes and calls Parse. ComboContinueCheck narrows a list
 * of candidate combo indexes key by key. DeDuplication then collects the distinct next keys and
 * picks a combo number. PrintComboText shows the previous, current and next keys in the battle
 * combo window. CurrentKey and GetComboKey take one-based numbers, while ComboContinueCheck and
 * DeDuplication index keyList from zero.
 */
using UnityEngine;

using ChainComboEnum = Constants.ChainComboEnum;

using System.Collections.Generic;

using Script.GameSystem.Job;
using Script.UI.Base;
using Script.UI.Battle;
using System.Linq;

namespace Script.GameSystem.Manager
{	
	public partial class ChainComboManager : MonoBehaviour
	{
		private static ChainComboManager instance = null;

		private ChainComboManager() {}

		List<int>		levelList		= null;
		List<float>		atkIncPerList	= null;

		public static ChainComboManager Instance
		{
			get
			{
				if(null == instance)
				{
					instance = FindObjectOfType(typeof(ChainComboManager)) as ChainComboManager;
				}

				return instance;
			}
		}

		void OnApplicationQuit() { instance = null; }

		void Awake()
		{
			if(instance == null)
			{
				instance = this;
			}else if(instance != this)
			{
				// A duplicate tears down its root object and skips Parse, leaving the first
				// instance's tables in place.
				Destroy(transform.root.gameObject);
				return;
			}

			DontDestroyOnLoad(gameObject);

			Parse();
			JobComboList = null;
		}

		void OnLevelWasLoaded()
		{
			// The cached level and attack-bonus lists are dropped on the title level, so they are
			// rebuilt on their next use.
			if( LoadingManager.LevelIsTitle )
			{
				levelList		= null;
				atkIncPerList	= null;
			}
		}

		public List<JobComboContent> JobComboList = new List<JobComboContent>();

		//직업별 콤보 데이터
		Dictionary<BaseJob.E_Job,  List<ComboContent> >	comboListDic		= new Dictionary<BaseJob.E_Job,  List<ComboContent> >();
		//직업별 콤보의 최대횟수
		Dictionary<BaseJob.E_Job, int>					maxComboIndexDic	= new Dictionary<BaseJob.E_Job, int>();
		//이전 콤보의 키
		public ChainComboEnum.E_AttackKey				PrevComboKey = ChainComboEnum.E_AttackKey.None;

		//현재 직업의 콤보 데이터
		List<ComboContent> getComboList { get { return comboListDic[SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Job]; } }

		//현재 콤보의 키
		ComboKey CurrentKey(int comboIndex, int ComboNumber)
		{
			// Both numbers are one-based: ComboNumber 2 with comboIndex 3 reads the third key of
			// the second combo. Any value out of range yields null.
			if(getComboList.Count > (ComboNumber-1) && 0 <= (ComboNumber-1) &&
			   getComboList[ComboNumber-1].keyList.Count > (comboIndex-1) && 0 <= (comboIndex-1))
			   return getComboList[ComboNumber-1].keyList[comboIndex-1];
			else
				return null;
		}

		//현재 콤보의 기술속성
		ComboContent.E_Attribute CurrentAtrribute(int ComboNumber)
		{
			if(getComboList.Count > (ComboNumber-1) && 0 <= (ComboNumber-1))
				return getComboList[ComboNumber-1].attribute;
			else
				return ComboContent.E_Attribute.None;
		}

		//같은 콤보에서 중복되는 부분을 체크해 다른 콤보에 겹치는 부분과는 다른 정보를 갖도록 재할당
		void SetComboOverlap(List<ComboContent> list)
		{
			// For each later combo of the same job, leading keys equal to combo i's are replaced
			// with copies of i's keys, stopping at the first key that differs. For example, A,B,C
			// against A,B,D copies positions 0 and 1 and stops at 2.
			for(int i = 0; i < list.Count; i++)
			{
				for(int j = i + 1; j < list.Count; j++)
				{
					if(list[i].JobType == list[j].JobType)
					{
						for(int index = 0; index < maxComboIndexDic[list[i].JobType]; index++)
						{
							if(list[i].keyList.Count > index && list[j].keyList.Count > index)
							{
								if(list[i].keyList[index].key == list[j].keyList[index].key)
									list[j].keyList[index] = new ComboKey(list[i].keyList[index]);
								else break;
							}
						} 
					}
				}
			}
		}
		
		public ComboKey GetComboKey(int comboIndex, int comboNum, BaseJob.E_Job job)
		{
			List<ComboContent> comboList = comboListDic[job];
			if(comboList.Count > (comboNum-1) && 0 <= (comboNum-1) &&
			   comboList[comboNum-1].keyList.Count > (comboIndex-1) && 0 <= (comboIndex-1))
			   return comboList[comboNum-1].keyList[comboIndex-1];
			else
				return null;
		}

		//콤보리스트 중복제거
		public bool DeDuplication(ref List<ChainComboEnum.E_AttackKey> comboCommandList, int comboIndex, ref int ComboNumber, List<ComboContent> ComboList, List<int> indexList, ChainComboAnimation combo)
		{
			comboCommandList.Clear();
			bool isAddIndex = true;
			
			foreach(int index in indexList)
			{
				// Only combos that still have a key after comboIndex add their next key, and each
				// key is added once. Candidates whose next keys are X, X, Y give X, Y.
				if(comboIndex < ((ComboList[index].keyList.Count ) - 1))
				{
					if(comboCommandList.Contains(ComboList[index].keyList[comboIndex + 1].key) == false)
					{
						comboCommandList.Add(ComboList[index].keyList[comboIndex + 1].key);
					}
				}
				
				if(isAddIndex)
				{
					// ComboNumber becomes the first candidate index plus one, so index 0 gives
					// combo 1.
					ComboNumber = index + 1;
					isAddIndex = false;
				}
			}
			
			// With no candidates the combo is reset only when comboIndex is 0. Either way, false
			// is returned.
			if(indexList.Count == 0)
			{
				if(comboIndex == 0)
				{
					combo.ResetCombo();
					Constants.Log("ResetCombo");
				}
				
				return false;
			}

			return true;
		}

		//현재 콤보가 이전콤보에 연계하는지 확인
		public bool ComboContinueCheck(ChainComboEnum.E_AttackKey key, ref bool firstCombo, int comboIndex, List<ComboContent> ComboList, ref List<int> indexList, FriendData fd = null)
		{
			int level = fd.CharacterLevel;
			BaseJob.E_Job job = fd.CharacterJob;

			if(firstCombo)
			{
				firstCombo = false;
				
				// fd supplies the job and level. On the first key, each combo of that job at or
				// below that level whose key at comboIndex equals key becomes a candidate. If none
				// match, firstCombo is set back so the next press starts fresh.
				for(int i = 0; i < ComboList.Count; i++)
				{
					if( ComboList[i].JobType == job && ComboList[i].level <= level && 
					   comboIndex < ComboList[i].keyList.Count && ComboList[i].keyList[comboIndex].key == key)
					{
						indexList.Add(i);
					}
				}
				
				if(indexList.Count == 0)
				{
					firstCombo = true;
					return false;
				}
			}
			else
			{
				List<int> tempList = new List<int>();
				tempList.AddRange(indexList);
				indexList.Clear();
				for(int i = 0; i < tempList.Count; i++)
				{
					if( ComboList[tempList[i]].JobType == job && ComboList[tempList[i]].level <= level && 
					   comboIndex < ComboList[tempList[i]].keyList.Count && ComboList[tempList[i]].keyList[comboIndex].key == key)
					{
						indexList.Add(tempList[i]);
					}
				}

				// A key that matches no candidate restores the previous candidates. A wrong press
				// then returns false without losing the combos already matched.
				if(indexList.Count == 0)
				{
					indexList.AddRange(tempList);
					return false;
				}
			}
			
			return true;
		}

		//콤보 인덱스 체크
		public bool ComboIndexCheck(int comboIndex, int maxComboIndex, ChainComboAnimation combo)
		{
			// Returns true and resets once comboIndex reaches maxComboIndex. With maxComboIndex 4,
			// index 4 resets and index 3 does not.
			if(comboIndex > (maxComboIndex-1))
			{
				combo.ResetCombo();
				return true;
			}else
			{
				return false;
			}
		}

		//콤보 이펙트 & 명령 이펙트 출력
		public void PrintComboText(int comboIndex, int ComboNumber, List<ChainComboEnum.E_AttackKey> comboCommandList)
		{
			if(BattleUIManager.IsCreated == true)
			{
				BattleUIManager.Instance.GetWindow<BattleComboWindow>().ComboCommand2Active = CurrentKey(comboIndex, ComboNumber).key;

				if(PrevComboKey != ChainComboEnum.E_AttackKey.None)
					BattleUIManager.Instance.GetWindow<BattleComboWindow>().ComboCommand1Active = PrevComboKey;

				// Combos with no attribute show their current key as the next command. Other
				// combos show the single next key, the several-choices marker when there is more
				// than one, or nothing when there is none.
				if(CurrentAtrribute(ComboNumber) == ComboContent.E_Attribute.None)
					BattleUIManager.Instance.GetWindow<BattleComboWindow>().ComboCommand3Active = CurrentKey(comboIndex, ComboNumber).key;
				else
				{
					if(comboCommandList.Count > 1)
					{
						BattleUIManager.Instance.GetWindow<BattleComboWindow>().ComboCommand3Active = ChainComboEnum.E_AttackKey.None;
						BattleUIManager.Instance.GetWindow<BattleComboWindow>().ComboCommand4Active = true;
					}else if(comboCommandList.Count == 1)
					{
						BattleUIManager.Instance.GetWindow<BattleComboWindow>().ComboCommand4Active = false;
						BattleUIManager.Instance.GetWindow<BattleComboWindow>().ComboCommand3Active = comboCommandList[0];
					}else
					{
						BattleUIManager.Instance.GetWindow<BattleComboWindow>().ComboCommand3Active = ChainComboEnum.E_AttackKey.None;
						BattleUIManager.Instance.GetWindow<BattleComboWindow>().ComboCommand4Active = false;
					}
				}
			}

			// Stored even when the battle UI is absent, so the next call shows this key as the
			// previous one.
			PrevComboKey = CurrentKey(comboIndex, ComboNumber).key;
		}

		public List<int> GetLevel(BaseJob.E_Job job)
		{
			// Built once and reused on later calls whatever job is passed, until the title level
			// clears it. The entries come from the current player's job list and must have keys,
			// be flagged IsCombo and match job.
			if(levelList == null)
			{
				levelList = new List<int>();

				foreach(var combo in getComboList)
				{
					if(combo.keyList.Count > 0 && combo.JobType == job && combo.IsCombo)
						levelList.Add(combo.level);
				}
			}

			return levelList;
		}
		
		public List<float> GetAtkIncPer(BaseJob.E_Job job)
		{
			if(atkIncPerList == null)
			{
				atkIncPerList = new List<float>();

				foreach(var combo in getComboList)
				{
					if(combo.keyList.Count > 0 && combo.JobType == job && combo.IsCombo)
						atkIncPerList.Add(combo.AtkIncPer);
				}
			}
			
			return atkIncPerList;
		}

		public List<ComboContent> GetFriendComboList(FriendData fd, bool isDirection)
		{
			List<ComboContent> temp = new List<ComboContent>();

			foreach(var combo in comboListDic[fd.CharacterJob])
			{
				// A friend with neither weapon slot filled gets an empty list. Otherwise non-fake
				// combos with keys are copied, and isDirection also lets through combos above the
				// friend's level.
				if(fd.EquipItemDic.ContainsKey(Script.Data.Enum.ItemPos.WEAPON) || fd.EquipItemDic.ContainsKey(Script.Data.Enum.ItemPos.C_WEAPON))
				{
					if(combo.IsFake == false && combo.keyList.Count > 0 && combo.JobType == fd.CharacterJob)
					{
						if(combo.level <= fd.CharacterLevel || isDirection)
						{
							temp.Add(new ComboContent(combo));
						}
					}
				}
			}
			return temp;
		}

		public void GetComboList(out List<ComboContent> comboList, out int maxComboIndex, BaseJob.E_Job job)
		{
			comboList		= comboListDic[job];
			maxComboIndex	= maxComboIndexDic[job];
		}
	}
}
