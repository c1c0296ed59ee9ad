/*
 * Acts as a decompose slot that plays a finish particle effect over its item. PlayAni switches the
 * effect on only when the slot holds an item. LateUpdate checks the cached particles each frame
 * and hides the effect once none of them is still playing.
 */
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.GoldShop
{
	/// <summary>
	/// 해체창 아이템
	/// </summary>
	public class UIDecomposeItem : UIItemSlot
	{
		// Field
		[SerializeField]
		private GameObject EF_Finish;

		private ParticleSystem[] paticles;
		private bool isAniPlay;

		public UIDecomposeItem()
		{
		}

		// Function

		protected override void Awake()
		{
			base.Awake();
			// The particle systems are collected once from the effect's children, and the effect
			// starts out hidden.
			paticles = EF_Finish.GetComponentsInChildren<ParticleSystem>();
			CustomUtils.SetActive(EF_Finish, false);
		}

		private void LateUpdate()
		{
			if (paticles == null) return;
			if (!isAniPlay) return;
			// The effect stays on while any particle is still playing; only when none is playing
			// is it switched off.
			for (int n = 0; n < paticles.Length; n++) {
				if (paticles[n].isPlaying) {
					return;
				}
			}

			stopFinishAni();
		}

		/// <summary>
		/// 애니 처리
		/// </summary>
		public void PlayAni()
		{
			if (ItemInfo == null) return;

			playFinishAni();
		}

		private void playFinishAni()
		{
			CustomUtils.SetActive(EF_Finish, true);
			isAniPlay = true;
		}

		private void stopFinishAni()
		{
			isAniPlay = false;
			CustomUtils.SetActive(EF_Finish, false);
		}

		public override void Find()
		{
			base.Find();
			// Rebinds the effect by its child name, which replaces any value set in the inspector.
			EF_Finish = FindByName("EF_IconFlare01");
		}
	}
}
