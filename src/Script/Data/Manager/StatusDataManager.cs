/*
 * Loads character stats and monster stats from the game database into two nested dictionaries,
 * keyed first by job or monster grade and then by level, and answers stat and experience lookups
 * from them. The dictionaries are only created inside the two readers that setLoadEvent registers,
 * so every lookup needs a load to have run first. The experience helpers build on GetStatusPlayer,
 * using the current character's job when one is present.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using static Constants;
using Script.Data.DNData;
using Script.Data.Manager.Base;
using Script.Data.Status;
using Script.GameSystem.Job;
using static Constants.StatusEnum;

namespace Script.Data.Manager
{
	public class StatusDataManager : BaseDataManager<StatusDataManager>
	{
		#region 1. 멤버 변수

		// 플레이어
		private Dictionary<BaseJob.E_Job, Dictionary<int, CharacterStatusData>> statusDataDic;
		/// <summary>
		/// Monster rows grouped by grade, then by level, filled by readMonsterStat.
		/// </summary>
		private Dictionary<E_Monster, Dictionary<int, EnemyStatusData>> monsterStatusDataDic;
        #endregion
        #region 2. 생성자

        public StatusDataManager()
        {
        }

		#endregion
		#region 3. 멤버 함수

		protected override void setLoadEvent()
		{
			_setLoadEvent(readCharacterStat, 1.0f);
			_setLoadEvent(readMonsterStat, 1.0f);
		}

		protected override void preLoad()
		{
		}

		protected override void addEvent()
		{
		}

		protected override void removeEvent()
		{
		}

		protected override void clearData()
		{
			if (statusDataDic != null)
			{
				statusDataDic.Clear();
			}

			if (monsterStatusDataDic != null)
			{
				monsterStatusDataDic.Clear();
			}
		}

		protected override void clearCachedData()
		{
		}

		// 캐릭터 스탯 데이터 읽어오기.
		private void readCharacterStat(ref float progress)
		{
			var readData = SQLiteManager.Instance.GameDatabase.ReadTable<CharacterStatusDataHelper>();

			if (readData == null)
			{
				return;
			}

			var totalCount = readData.Count;
			var jobCount = System.Enum.GetNames(typeof(BaseJob.E_Job)).Length - 1;

			if (statusDataDic == null)
			{
				statusDataDic = new Dictionary<BaseJob.E_Job, Dictionary<int, CharacterStatusData>>(jobCount);
			}

			// Emptied before filling, so a reload replaces earlier rows instead of sending them
			// down the duplicate path.
			statusDataDic.Clear();

			for (int i = 0; i < totalCount; i++)
			{
				// Progress runs from 0 up to (n-1)/n inside the loop; with 4 rows it reports 0,
				// 0.25, 0.5, 0.75.
				progress = (float)i / totalCount;

				// null 체크.
				if (readData[i] == null)
				{
					continue;
				}

				// 레벨과 직업 설정.
				var job = Constants.ToEnum<BaseJob.E_Job>(readData[i].job);
				// When two rows share a job and a level, the first one read is kept and each later
				// one only logs an error.
				var level = readData[i].level;

				// 만약 해당 직업이 없다면 추가 해준다.
				if (!statusDataDic.ContainsKey(job))
				{
					statusDataDic.Add(job, new Dictionary<int, CharacterStatusData>());
				}

				// 해당 레벨의 스탯이 존재한다면.
				if (statusDataDic[job].ContainsKey(level))
				{
					// 오류 출력.
					UnityEngine.Debug.LogError("겹치는 데이터가 존재합니다 level = " + level);
				}
				else
				{
					// 스탯 저장.
					statusDataDic[job].Add(level, new CharacterStatusData(readData[i]));
				}
			}
		}

		private void readMonsterStat(ref float progress)
		{
			var readData = SQLiteManager.Instance.GameDatabase.ReadTable<EnemyStatusDataHelper>();

			if (readData == null)
			{
				return;
			}

			var totalCount = readData.Count;
			var enemyCount = System.Enum.GetNames(typeof(E_Monster)).Length - 1;

			if (monsterStatusDataDic == null)
				monsterStatusDataDic = new Dictionary<E_Monster, Dictionary<int, EnemyStatusData>>(enemyCount);

			// This reader does not clear the dictionary, so entries left from an earlier load
			// remain unless clearData ran first.
			for (int i = 0; i < readData.Count; i++)
			{
				progress = (float)i / totalCount;

				// null 체크.
				if (readData[i] == null)
				{
					continue;
				}

				// 레벨과 등급 설정.
				var monsterGrade = Constants.ToEnum<E_Monster>(readData[i].monster_grade);
				var level = readData[i].level;

				// 만약 해당 등급이 없다면 추가 해준다.
				if (!monsterStatusDataDic.ContainsKey(monsterGrade))
				{
					monsterStatusDataDic.Add(monsterGrade, new Dictionary<int, EnemyStatusData>());
				}

				// 해당 레벨의 스탯이 존재한다면.
				if (monsterStatusDataDic[monsterGrade].ContainsKey(level))
				{
					UnityEngine.Debug.LogError("겹치는 데이터가 존재합니다 level = " + level);
				}
				else
				{
					// 스탯 저장.
					monsterStatusDataDic[monsterGrade].Add(level, new EnemyStatusData(readData[i]));
				}
			}
		}

		/// <summary>
		/// Returns null without logging when the job or the level is missing, while
		/// GetStatusMonster logs in that case.
		/// </summary>
		public CharacterStatusData GetStatusPlayer(int level, BaseJob.E_Job e_Job)
		{
			if (statusDataDic.ContainsKey(e_Job) == true &&
				statusDataDic[e_Job].ContainsKey(level) == true)
			{
				return statusDataDic[e_Job][level];
			}

			return null;
		}

		/// <summary>
		/// Returns three times the current character's Exp at this level, e.g. Exp 200 gives 600,
		/// or -1 when there is no character manager or no row.
		/// </summary>
		public int GetPetNeedExp(int level)
		{
			if (CharacterManager.Instance == null)
			{
				return -1;
			}

			var data = GetStatusPlayer(level, CharacterManager.Instance.CharacterJob.e_Job);
			if (data == null)
			{
				Constants.LogError("CharacterStatusData is null : petMaxLevel = ", level, ", job = " + CharacterManager.Instance.CharacterJob.e_Job);
				return -1;
			}
			return data.Exp * 3;
		}

		public EnemyStatusData GetStatusMonster(int level, E_Monster e_monster)
		{
			if (monsterStatusDataDic.ContainsKey(e_monster) == true &&
				monsterStatusDataDic[e_monster].ContainsKey(level) == true)
			{
				return monsterStatusDataDic[e_monster][level];
			}

			Constants.LogError("해당하는 스테이터스 레벨이 없습니다. Grade: ", e_monster, ", level: ", level);

			return null;
		}

		/// <summary>
		/// Counts experience gained between two (level, exp) states. Within one level it is exp -
		/// preExp. Across levels it adds the need of every level from preLevel to level - 1: going
		/// from 3/50 to 5/20 with needs 100 and 150 gives 20 + 100 + 150 - 50 = 220. Without a
		/// character manager the ROGUE_WOMEN job is used, and if level is below preLevel the loop
		/// adds nothing.
		/// </summary>
		public int GetAccumulateExp(int preLevel, int preExp, int level, int exp)
		{
			if (preLevel == level)
			{
				return exp - preExp;
			}
			else
			{
				var job = CharacterManager.Instance == null ? BaseJob.E_Job.ROGUE_WOMEN : CharacterManager.Instance.CharacterJob.e_Job;
				var totalExp = exp;
				for (int i = preLevel; i < level; i++)
				{
					totalExp += GetNeedExp(i, job);
				}
				return totalExp - preExp;
			}
		}

		/// <summary>
		/// A missing row counts as 0, so gaps in the table add nothing to accumulated experience.
		/// </summary>
		public int GetNeedExp(int level, BaseJob.E_Job job)
		{
			var data = GetStatusPlayer(level, job);
			return data == null ? 0 : data.Exp;
		}
		#endregion
	}
}
