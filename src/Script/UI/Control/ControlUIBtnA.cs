/*
 * Attack button that fires the primary attack on press-down and shows a key sprite named by the
 * current job's class rule.
 */
using UnityEngine;
using Script.GameSystem.Job;

namespace Script.UI.Control
{
	public class ControlUIBtnA : ControlUIBtnBase
	{
		[SerializeField]
		UISprite sprite;

		protected override void OnPress(bool isPress)
		{
			if (!isPress) return;
			if (_playerInput == null) return;
			_playerInput.Attack(false);
		}

		public void UpdateWindow(BaseJob.E_Job e_class)
		{
			BaseJob job = JobUtil.GetJob(e_class);
			sprite.spriteName = job.GetClassRule("Key", "A");
		}
	}
}
