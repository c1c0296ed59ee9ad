using Script.GameSystem.Job;
using UnityEngine;

namespace Script.UI.Character.Data
{
	/// <summary>
	/// The class a toggle of the create screen stands for: the job, its description and the stat
	/// ratings ClassInfo shows.
	/// </summary>
	public class ClassData : MonoBehaviour
	{
		/// <summary>
		/// Stat ratings from 0 to 5: strength, dexterity, intelligence and constitution.
		/// </summary>
		public class Status
		{
			public readonly int Str;
			public readonly int Dex;
			public readonly int Int;
			public readonly int Cob;

			public Status(int str, int dex, int intelligence, int cob)
			{
				Str = str;
				Dex = dex;
				Int = intelligence;
				Cob = cob;
			}
		}

		public BaseJob.E_Job characterJob;

		public string description;

		public Status status;

		public void SetData(BaseJob.E_Job job, string description, Status status)
		{
			this.characterJob = job;
			this.description = description;
			this.status = status;
		}
	}
}
