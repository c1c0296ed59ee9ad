/*
 * Notice panel that shows either a texture or an item icon, with a description. The texture
 * overload hides the item icon. The item overloads pass their object to UIItem and do not touch
 * the texture.
 */
using Script.Data.Item;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.TouchNotice 
{
	public class ImageNoticeInfo : MonoBehaviour 
	{
		public UITexture Texture;
		public UIItem Item;
		public UILabel LabelDescription;

		public void SetActive(bool active)
		{
			this.gameObject.SetActive(active);
		}
		
		public void SetData(string texturePath, string description)
		{
			UICustomUtils.SetTexture(Texture, texturePath, true);
			LabelDescription.text = description;
			Item.SetActive(false);
		}

		public void SetData(DCharItem charItem, string description)
		{
			Item.SetData(charItem);
			LabelDescription.text = description;
		}

		public void SetData(DGiftObject giftObject, string description)
		{
			Item.SetData(giftObject);
			LabelDescription.text = description;
		}

		public void SetData(ShopItem shpoItem, string description)
		{
			Item.SetData(shpoItem);
			LabelDescription.text = description;
		}
	}
}
