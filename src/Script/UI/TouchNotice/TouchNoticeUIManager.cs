/*
 * Shows a touch-to-close notice in one of three layouts: title, description, or image/item. Each
 * static Show method creates the manager, plays the same sound effect, switches the layout through
 * noticeType, stores the end callback and fills the matching panel. A click either advances to the
 * next queued reward when a gift list is pending, or runs the end callback once and destroys the
 * UI.
 */
using System.Collections.Generic;
using Script.Data.Enum;
using Script.Data.Item;
using Script.UI.Common;
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.TouchNotice 
{
    using Script.GameSystem.Manager;
    public class TouchNoticeUIManager : UIManagerBase<TouchNoticeUIManager>
    {
		// 각 타입에 따른 출력
		private enum E_NoticeType
		{
			Title = 0,
			Description,
			Image,
		}

		// 타입에 따른 각 창 관리
		private TitleNoticeInfo titleNotice;
		private DescriptionNoticeInfo descriptionNotice;
		private ImageNoticeInfo imageNotice;

		// 타입 변환
		private E_NoticeType noticeType  {	
											set 
											{ 
												titleNotice.SetActive(value == E_NoticeType.Title);
												descriptionNotice.SetActive(value == E_NoticeType.Description);
												imageNotice.SetActive(value == E_NoticeType.Image);
											}
										}
		
		// 클릭에 따른 외부 기능 실행
		private System.Action endAction;

		/// <summary>
		/// Rewards still waiting to be shown. The list passed by the caller is held and emptied in
		/// place, one entry per display.
		/// </summary>
		private List<DGiftObject> giftList;

		#region 창 Open
		public static void ShowTitleNotice(string title, string description, System.Action endAction = null)
		{
			CreateUI(instance => 
			{
				SoundManager.Instance.PlayEffect(E_SoundPath.S1, 0f);
				instance.noticeType = E_NoticeType.Title;
				instance.endAction = endAction;
				instance.titleNotice.SetData(title, description);
			});
		}

		public static void ShowDescriptionNotice(string description, System.Action endAction = null)
		{
			CreateUI(instance => 
			{
				SoundManager.Instance.PlayEffect(E_SoundPath.S1, 0f);
				instance.noticeType = E_NoticeType.Description;
				instance.endAction = endAction;
				instance.descriptionNotice.SetData(description);
			});
		}

		public static void ShowImageNotice(string texturePath, string description, System.Action endAction = null)
		{
			CreateUI(instance => 
			{
				SoundManager.Instance.PlayEffect(E_SoundPath.S1, 0f);
				instance.noticeType = E_NoticeType.Image;
				instance.endAction = endAction;
				instance.imageNotice.SetData(texturePath, description);
			});
		}

		public static void ShowImageNotice(DCharItem charItem, string description, System.Action endAction = null)
		{
			CreateUI(instance => 
			{
				SoundManager.Instance.PlayEffect(E_SoundPath.S1, 0f);
				instance.noticeType = E_NoticeType.Image;
				instance.endAction = endAction;
				instance.imageNotice.SetData(charItem, description);
			});
		}

		public static void ShowImageNotice(DGiftObject giftObject, string description, System.Action endAction = null)
		{
			CreateUI(instance => 
			{
				SoundManager.Instance.PlayEffect(E_SoundPath.S1, 0f);
				instance.noticeType = E_NoticeType.Image;
				instance.endAction = endAction;
				instance.imageNotice.SetData(giftObject, description);
			});
		}

		public static void ShowImageNotice(List<DGiftObject> giftObjectList, System.Action endAction = null)
		{
			// An empty list opens nothing and never calls endAction. With a single reward, the
			// list is empty right after opening, so the first click closes the notice.
			if(giftObjectList.Count <= 0)
				return;

			CreateUI(instance => 
			{
				instance.giftList = giftObjectList;

				SoundManager.Instance.PlayEffect(E_SoundPath.S1, 0f);
				instance.noticeType = E_NoticeType.Image;
				instance.endAction = endAction;
				instance.imageNotice.SetData(instance.giftList[0], CustomUtils.TakeGiftDescription(instance.giftList[0], true, true));
				instance.giftList.RemoveAt(0);
			});
		}

		public static void ShowImageNotice(ShopItem shopItem, string description, System.Action endAction = null)
		{
			CreateUI(instance => 
			{
				SoundManager.Instance.PlayEffect(E_SoundPath.S1, 0f);
				instance.noticeType = E_NoticeType.Image;
				instance.endAction = endAction;
				instance.imageNotice.SetData(shopItem, description);
			});
		}
		#endregion

		protected override void init()
		{
			titleNotice = GetUIContainer.Get<TitleNoticeInfo>("TitleNotice");
			descriptionNotice = GetUIContainer.Get<DescriptionNoticeInfo>("DescriptionNotice");
			imageNotice = GetUIContainer.Get<ImageNoticeInfo>("ImageNotice");
		}

		protected override void destroy()
		{
		}

		/// <summary>
		/// With three rewards, opening shows the first. The next two clicks show the second and the
		/// third, and the third also sets giftList to null. The fourth click runs endAction and
		/// destroys the UI. endAction is cleared before DestroyUI, so this path runs it at most
		/// once.
		/// </summary>
		private void OnClick()
		{
			if(giftList != null && giftList.Count > 0)
			{
				imageNotice.SetData(giftList[0], CustomUtils.TakeGiftDescription(giftList[0], true, true));
				giftList.RemoveAt(0);

				if(giftList.Count == 0)
					giftList = null;
			}
			else
			{
				if(endAction != null)
				{
					endAction();
					endAction = null;
				}
				
				DestroyUI();
			}
		}
    }
}
