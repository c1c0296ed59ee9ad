/*
 * Loads every skill row once into a dictionary keyed by skill id, then builds on first access the
 * active and passive lists for the current character's job. The loader registered in setLoadEvent
 * fills the dictionary; ActiveList and PassiveList call initSkill lazily, which filters by job. A
 * level change reported by SaveDataManager drops the cached lists so they are rebuilt on the next
 * access, while clearData drops the dictionary. GetSkill answers null until loading has run.
 */
using System.Collections.Generic;
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager.Base;
using Script.Data.Skill;
using Script.GameSystem.Job;

namespace Script.Data.Manager
{
	public class SkillDataManager : BaseDataManager<SkillDataManager>
	{
		/// <summary>
		/// 스킬 목록
		/// Key : 스킬NUM, Value : 스킬 데이터
		/// </summary>
		private Dictionary<int, Skill.Skill> skillListDic;

		/// <summary>
		/// 녹색 스킬 목록
		/// </summary>
		private List<Skill.Skill> activeList;

		/// <summary>
		/// 회색 스킬 목록
		/// </summary>
		private List<Skill.Skill> passiveList;
		
		private int playerLevel
		{
			get { return SaveDataManager.IsPlayerData ? SaveDataManager.Instance.m_PlayerLevel : 0; }
		}

		private BaseJob.E_Job job
		{
			// Returns None when no CharacterManager exists, so initSkill then filters against
			// None.
			get { return CharacterManager.Instance != null ? CharacterManager.Instance.CharacterJob.e_Job : BaseJob.E_Job.None; }
		}

		public List<Skill.Skill> ActiveList
		{
			get
			{
				// Null means the list was never built or was dropped by a level change; it is
				// rebuilt on demand.
				if( activeList == null )
					initSkill();

				return activeList;
			}
		}

		public List<Skill.Skill> PassiveList
		{
			get
			{
				if( passiveList == null )
					initSkill();

				return passiveList;
			}
		}

		#region 초기화하기
		protected override void setLoadEvent()
		{
			_setLoadEvent( readSkillData, 0 );
		}

		protected override void preLoad()
		{
		}

		protected override void addEvent()
		{
			if( SaveDataManager.IsManager ){
				// Level changes invalidate the cached lists; removeEvent must detach the same
				// handler.
				SaveDataManager.Instance.OnUpdateLevel += setLevel;
			}
		}

		protected override void removeEvent()
		{
			if( SaveDataManager.IsManager ){
				SaveDataManager.Instance.OnUpdateLevel -= setLevel;
			}
		}

		protected override void clearData()
		{
			if( skillListDic != null )
			{
				skillListDic.Clear();
				skillListDic = null;
			}
		}

		protected override void clearCachedData()
		{
			// Drops only the lists; the skill dictionary stays loaded.
			activeList = null;
			passiveList = null;
		}
		#endregion 로딩
		
		#region Get
		/// <summary>
		/// 스킬 읽기
		/// </summary>
		private void readSkillData( ref float progress )
		{
			List<SkillDataHelper> rows = SQLiteManager.Instance.GameDatabase.ReadTable<SkillDataHelper>();

			// A null read leaves any previous dictionary untouched.
			if( rows == null)
				return;

			if( skillListDic == null)
				skillListDic = new Dictionary<int, Skill.Skill>( rows.Count );

			// Clearing makes a repeated load start from an empty dictionary when one already
			// exists.
			skillListDic.Clear();
			
			for( int i = 0; i < rows.Count; i++ )
			{
				if( rows[i] == null )
					continue;

				// The first row wins for a duplicate skill_id.
				if( skillListDic.ContainsKey( rows[i].skill_id ) )
					continue;

				E_SkillType type = Constants.ToEnum<E_SkillType>( rows[i].skill_type );
				// Types other than Active and Passive fall through the switch and are not stored.
				switch( type )
				{
					#region 스킬
					#region 액티브
					case E_SkillType.Active:
						skillListDic.Add( rows[i].skill_id, new Skill.Active( rows[i] ) );
						break;
					#endregion 액티브

					#region 패시브
					case E_SkillType.Passive:
						skillListDic.Add( rows[i].skill_id, new Skill.Passive( rows[i] ) );
						break;
					#endregion 패시브
					#endregion 스킬
				}
			}
		}

		#region 이벤트
		/// <summary>
		/// 레벨이 변경 되었을 경우 스킬 정보 변경
		/// </summary>
		/// <param name="level"></param>
		private void setLevel( int level )
		{
			clearCachedData();
		}
		#endregion 이벤트

		/// <summary>
		/// 스킬 정보 받아오기
		/// </summary>
		/// <param name="num">스킬 정보 인덱스</param>
		public Skill.Skill GetSkill( int num )
		{
			if( skillListDic == null )
				return null;

			return skillListDic.ContainsKey( num ) ? skillListDic[num] : null;
		}

		/// <summary>
		/// 스킬 정보 형변환
		/// </summary>
		public T GetSkill<T>( int num ) where T : Skill.Skill
		{
			Skill.Skill data = GetSkill( num );

			if( data == null )
				return null;

			// Returns null both for a missing id and for a skill of another subtype, e.g. asking
			// for Passive on an Active id.
			return data is T ? data as T : null;
		}

		/// <summary>
		/// 목록 엑티브, 패시브, 현재 레벨 개방 기준으로 정리
		/// </summary>
		private void initSkill()
		{
			// Lists are created before the dictionary check, so the accessors return empty lists,
			// not null, when nothing is loaded; since they then stay non-null, they are not
			// rebuilt until clearCachedData runs.
			if( activeList == null )
				activeList = new List<Skill.Skill>();

			if( passiveList == null )
				passiveList = new List<Skill.Skill>();

			if( skillListDic == null )
				return;

			foreach( KeyValuePair<int, Skill.Skill> iter in skillListDic )
			{
				// Only skills whose class matches the current job are listed.
				if( BaseJob.Compare( iter.Value.E_Class, job ) )
				{
					if( iter.Value.E_type == E_SkillType.Active )
					{
						activeList.Add( iter.Value );
					}
					else if( iter.Value.E_type == E_SkillType.Passive )
					{
						passiveList.Add( iter.Value );
					}
				}
			}
		}
		#endregion Get
	}
}
