/*
 * Notice panel with a title label and a description label, filled together by SetData and toggled
 * by its owner.
 */
using UnityEngine;

namespace Script.UI.TouchNotice
{
	public class TitleNoticeInfo : MonoBehaviour 
	{
		public UILabel LabelTitle;
		public UILabel LabelDescription;

		public void SetActive(bool active)
		{
			this.gameObject.SetActive(active);
		}

		public void SetData(string title, string description)
		{
			LabelTitle.text = title;
			LabelDescription.text = description;
		}
	}
}
