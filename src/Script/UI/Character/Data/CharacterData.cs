/*
 * Holds scene references for the character UI: change and main-slot effects, a fading foreground,
 * the slot data list, and a main slot whose rotation can be reset to a fixed value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.Character.Data
{
	public class CharacterData : MonoBehaviour
	{
		public GameObject ChangeEffect;

		public GameObject MainSlotEffect;

		public TweenAlpha Forground;

		[SerializeField]
		private Transform mainSlot;

		public List<SlotData> slotDataList = new List<SlotData>();

		public CharacterData()
		{
		}

		public void MainSlotRatatInit()
		{
			this.mainSlot.rotation = new Quaternion(0f, 180f, 0f, 0f);
		}
	}
}
