/*
 * Notice panel with one description label, toggled on and off by its owner.
 */
using UnityEngine;

namespace Script.UI.TouchNotice
{
	public class DescriptionNoticeInfo : MonoBehaviour
	{
		public UILabel LabelDescription;

		public void SetActive(bool active)
		{
			this.gameObject.SetActive(active);
		}

		public void SetData(string description)
		{
			LabelDescription.text = description;
		}
	}
}
