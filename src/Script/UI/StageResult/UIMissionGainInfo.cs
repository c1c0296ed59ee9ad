/*
 * Displays gained exp, gold and item counts; each setter also makes the panel visible.
 */
using UnityEngine;

namespace Script.UI.StageResult
{
	public class UIMissionGainInfo : FindComponent
	{
		GameObject myGameObject;
		[SerializeField]
		UILabel labelExp;
		[SerializeField]
		UILabel labelGold;
		[SerializeField]
		UILabel labelItem;

		void Awake()
		{
			// Caches the GameObject that SetActive toggles.
			myGameObject = gameObject;
		}

		public void SetExp( int exp )
		{
			SetActive( true );
			labelExp.text = exp.ToString();
		}

		public void SetGold( int gold )
		{
			SetActive( true );
			labelGold.text = gold.ToString();
		}

		public void SetItem( int item )
		{
			SetActive( true );
			labelItem.text = item.ToString();
		}

		public void SetActive(bool isEnable)
		{
			CustomUtils.SetActive(myGameObject, isEnable);
		}

		public override void Find()
		{
			base.Find();

			FindComponentUtil.FindField<UILabel>(this);
		}
	}
}
