/*
 * Touch trigger that opens SampleUIManager once. eventStart blocks repeated touches until Update
 * sees that the UI is gone and re-arms the trigger.
 */
using Script.UI.Base;
using Script.UI.Event;
using UnityEngine;

namespace Script.UI.Sample
{
	public class SampleEvent : UIShowEventBase
	{
		protected override void Awake()
		{
			this.onTouched = new TouchEventManager.OnTouched(this.OnTouched);
		}

		protected override void OnDestroy()
		{
		}

		private void OnTouched()
		{
			if (this.eventStart)
			{
				return;
			}
			this.eventStart = true;
			UIManagerBase<SampleUIManager>.CreateUI(null);
		}

		protected override void Update()
		{
			// Checked every frame, so the trigger resets no matter how the sample UI was closed.
			if (!UIManagerSingleton<SampleUIManager>.IsCreated)
			{
				this.eventStart = false;
			}
		}
	}
}
