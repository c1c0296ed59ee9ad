using System.Collections;
using UnityEngine;

namespace Script.UI.Character
{
	/// <summary>
	/// The server's event buff (extra exp and gold rates) for the character that entered the game.
	/// The buff counts from its start time to its end time and then stops by itself.
	/// </summary>
	public class BuffManager : NonCreateSingleton<BuffManager>
	{
		private DEventBuff eventBuff;

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		public void StartEventBuff(DEventBuff info)
		{
			StopEventBuff();

			if (info == null)
				return;

			eventBuff = info;
			Constants.Log("Event buff: exp ", info.exp_rate, ", gold ", info.gold_rate);
			StartCoroutine("eventBuffTime");
		}

		public void StopEventBuff()
		{
			StopCoroutine("eventBuffTime");
			eventBuff = null;
		}

		/// <summary>
		/// Waits until the end time (a UTC timestamp in milliseconds) has passed, then stops the buff.
		/// </summary>
		private IEnumerator eventBuffTime()
		{
			System.TimeSpan left;
			while (eventBuff != null && Constants.TimeStampLeftUtc(eventBuff.end_dt, 0, out left))
				yield return new WaitForSeconds(1f);

			eventBuff = null;
		}
	}
}
