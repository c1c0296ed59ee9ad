/*
 * Shows a countdown to the end timestamp set through SetEndTime, rewriting a label once per second
 * while the window is visible. Showing the window starts the checkTime coroutine by name and
 * hiding it stops it, so every reshow restarts the countdown. When the countdown helper reports
 * that no time is left, the window shows an OK message and destroys the whole InfinityForest UI.
 */
using Script.Data.Enum;
using Script.Data.Manager;
using System.Collections;
using UnityEngine;

namespace Script.UI.InfinityForest
{
	public class InfinityForestRewardWindow : Base.WindowObject
	{
		private UILabel labelUIName;
		private UILabel labelDescrption;
		private UILabel labelInitTime;

		private long endDT;

		public InfinityForestRewardWindow()
		{
		}

		protected override void init()
		{
			labelUIName = GetUIContainer.Get<UILabel>("labelUIName");
			labelDescrption = GetUIContainer.Get<UILabel>("labelDescrption");
			labelInitTime = GetUIContainer.Get<UILabel>("labelInitTime");
			// Cleared so no stale text shows before the coroutine writes its first value.
			labelInitTime.text = null;
		}


		protected override void destroy()
		{
		}


		protected override void onLocalize()
		{
			labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A615);
			labelDescrption.text = LocalUtil.ToText(E_LocalizeKey.A1156);
			GetUIContainer.Get<UILabel>("labelRank").text = LocalUtil.ToText(E_LocalizeKey.A1169);
			GetUIContainer.Get<UILabel>("labelReward").text = LocalUtil.ToText(E_LocalizeKey.A615);
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				// Started by name so that StopCoroutine with the same name can stop it on hide;
				// Unity only stops string-started coroutines that way.
				StartCoroutine("checkTime");
			}
			else
			{
				StopCoroutine("checkTime");
			}
		}

		public void SetEndTime(long endDT)
		{
			this.endDT = endDT;
		}

		private void InitReward()
		{
		}

		private IEnumerator checkTime()
		{
			var ws = new WaitForSeconds(1);
			// The network delay is passed to the countdown helper and falls back to 0 when no
			// NetworkManager instance exists.
			var delayTime = NetworkManager.Instance == null ? 0 : NetworkManager.Instance.DelayTime;
			string format = LocalUtil.ToText(E_LocalizeKey.A1171);

			// Loops while the helper returns true, and endDT is re-read on each pass, so a later
			// SetEndTime call takes effect on the next tick.
			while (Constants.TimeStampLeftUtcToString(endDT, delayTime, out string outText, false, format, 10000, 0))
			{
				labelInitTime.text = outText;
				yield return ws;
			}

			// Reached only once the helper returns false.
			MessageBox.MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A1170));
			Base.UIManagerSingleton<InfinityForestUIManager>.DestroyUI();
		}
	}
}
