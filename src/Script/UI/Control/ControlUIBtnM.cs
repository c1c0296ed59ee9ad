/*
 * Second-attack button: press-down calls Attack2 with false, and UpdateWindow sets its sprite from
 * the job's class rule under the M key.
 */
using UnityEngine;
using Script.GameSystem.Job;

namespace Script.UI.Control
{
	public class ControlUIBtnM : ControlUIBtnBase
	{
		[SerializeField]
		UISprite sprite;

		void Start()
		{
		}
		protected override void OnPress(bool isPress)
		{
			if (!isPress) return;
			if (_playerInput == null) return;
			_playerInput.Attack2(false);
		}

		public void UpdateWindow(BaseJob.E_Job e_class)
		{
			BaseJob job = JobUtil.GetJob(e_class);
			sprite.spriteName = job.GetClassRule("Key", "M");
		}
	}
}
