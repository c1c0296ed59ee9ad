/*
 * Shows one story book's pages one at a time, with a row of subtitle tabs, a row of page numbers
 * and left/right arrow buttons. When the window opens it asks StoryBookManager for the list, and
 * the manager's onUpdateList hands back the owned book numbers. updateStroyBook then loads the
 * pages for a title tab, finds where each subtitle begins and labels the subtitle tabs. Subtitle
 * tab changes and the arrow buttons all end in SetData, which fills the labels, hides the text of
 * pages not owned and updates the arrows and page numbers. storyBookList, subTitleStartPageList
 * and nowStoryBookData are the state these steps share.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Script.Data.StoryBook;
using Script.GameSystem.Manager;
using Script.UI.Common;
using Script.Data.Manager;
using Script.UI.StoryBook.Data;
using Script.Data.Enum;

namespace Script.UI.StoryBook
{
	public class StoryBookContentWindow : Script.UI.Base.WindowObject
	{
		/// <summary>
		/// PageOff colours every page number label and PageOn colours the label of the current
		/// page.
		/// </summary>
		readonly Color32 PageOff = new Color32(205, 174, 127, 255);
		readonly Color32 PageOn = new Color32(54, 29, 10, 255);

		//necessary
		TabHelper<E_SubTitleTab> subTitleTabHelper;							//sub title tab helper

		/// <summary>
		/// Book numbers the player owns, as last passed to onUpdateList; it is null until then,
		/// which SetData treats as owning nothing.
		/// </summary>
		List<int> haveBookNoList;											//List of have book no
		/// <summary>
		/// Pages of the current title tab, reloaded by updateStroyBook; the methods below expect
		/// page N to sit at index N - 1.
		/// </summary>
		List<StoryBookData> storyBookList;									//List of storybook data
		/// <summary>
		/// Page number where each subtitle begins, indexed by the subtitle tab's integer value; the
		/// first entry is always 1.
		/// </summary>
		List<int> subTitleStartPageList = new List<int>();					//Subtitle start page list
		/// <summary>
		/// One label per child of the page list grid, filled once in init in child order.
		/// </summary>
		List<UILabel> pageNumberList = new List<UILabel>();					//Numbers of page

		UILabel labelTitleName;
		UILabel labelSubTitleName;
		UILabel labelPageName;
		UILabel labelDescription;
		UILabel labelNoPage;
		UIButtonHelper btnLeft;
		UIButtonHelper btnRight;
		UISprite iconLeft;
		UISprite iconRight;
		UIGrid pageNumberGrid;												//page number grid
		UIScrollView descriptionScroll;										//scroll bar

		/// <summary>
		/// The page currently displayed; both arrow buttons step from its Page value.
		/// </summary>
		StoryBookData nowStoryBookData;										//Conduct current storybook data

		protected override void init()
		{
			subTitleTabHelper = new TabHelper<E_SubTitleTab>(GetUIContainer.Get<Transform>("subTitleList").gameObject);
			subTitleTabHelper.FindChildsInToggleHelper();
			// A subtitle tab change loads the first page of the chosen subtitle.
			subTitleTabHelper.onChangedTab+= onChangeSubTitleTab;

			pageNumberGrid = GetUIContainer.Get<UIGrid>("pageList");
			Transform pageListTran = pageNumberGrid.transform;
			for (int i = 0; i < pageListTran.childCount; i++)
			{
				pageNumberList.Add(pageListTran.GetChild(i).GetComponent<UILabel>());
			}

			descriptionScroll = GetUIContainer.Get<UIScrollView>("DescriptionScroll");
			labelTitleName = GetUIContainer.Get<UILabel>("labelTitleName");
			labelSubTitleName = GetUIContainer.Get<UILabel>("labelSubTitleName");
			labelPageName = GetUIContainer.Get<UILabel>("labelPageName");
			labelDescription = GetUIContainer.Get<UILabel>("labelDescription");
			labelNoPage = GetUIContainer.Get<UILabel>("labelNoPage");
			btnLeft = GetUIContainer.Get<UIButtonHelper>("btnLeft");
			btnRight = GetUIContainer.Get<UIButtonHelper>("btnRight");
			// The arrow icons are the sprites on the buttons' parents; SetData dims them at the
			// first and last page.
			iconLeft = btnLeft.transform.parent.GetComponent<UISprite>();
			iconRight = btnRight.transform.parent.GetComponent<UISprite>();
			EventDelegate.Add(btnLeft.onClick, onClickLeft);
			EventDelegate.Add(btnRight.onClick, onClickRight);
			// The handler is added only if the manager exists at init, and destroy removes the
			// same handler so the manager keeps no reference to a destroyed window.
			if (NonCreateSingleton<StoryBookManager>.Instance != null)
				NonCreateSingleton<StoryBookManager>.Instance.onUpdateList += onUpdateList;

		}

		protected override void destroy()
		{
			if(NonCreateSingleton<StoryBookManager>.Instance != null)
				NonCreateSingleton<StoryBookManager>.Instance.onUpdateList -= onUpdateList;
        }

		protected override void overrideShowWindow(bool show)
		{
		    if (show && NonCreateSingleton<StoryBookManager>.Instance != null) {
		        // The list is requested each time the window opens, so owned pages are refreshed
		        // through onUpdateList.
		        NonCreateSingleton<StoryBookManager>.Instance.SendStoryBookList();
            }
		}

		protected override void onLocalize()
		{
			labelNoPage.text = LocalUtil.ToText(E_LocalizeKey.A1139);
		}

		// SubTitle updata and setup.
		private void SetData(StoryBookData data)
		{
			if (data == null)
			{
				Constants.LogError("StoryBookData is null");
				return;
			}
			nowStoryBookData = data;

			labelTitleName.text = data.TitleName;
			labelSubTitleName.text = data.SubTitleName;
			labelDescription.text = data.Contents;
			// With a chapter number the heading is localized from chapter, title and subtitle;
			// chapter 0 falls back to "Title - SubTitle".
			labelPageName.text = data.Chapter != 0 ?
				LocalUtil.ToText(E_LocalizeKey.A1138, data.Chapter, data.TitleName, data.SubTitleName) :
				data.TitleName + " - " + data.SubTitleName;

			// A null owned list counts as not owned, so the page shows the no-page label in place
			// of its subtitle and text.
			bool isHave = haveBookNoList?.Exists(no => no == data.BookNo) ?? false;

			CustomUtils.SetActive(labelDescription.gameObject, isHave);
			CustomUtils.SetActive(labelSubTitleName.gameObject, isHave);
			CustomUtils.SetActive(labelNoPage.gameObject, !isHave);

			// The arrows are enabled only between page 1 and the last page; e.g. with 12 pages,
			// page 12 disables the right arrow and dims its icon to 0.7.
			btnLeft.isEnabled = data.Page > 1;
			btnRight.isEnabled = data.Page < storyBookList.Count;

			iconLeft.alpha = data.Page <= 1 ? 0.7f : 1f;
			iconRight.alpha = data.Page >= storyBookList.Count ? 0.7f : 1f;

			UpdatePageNumber(data.Page);

			// Scroll back to the top so a new page does not open at the previous page's scroll
			// offset.
			descriptionScroll.ResetPosition();
		}


		#region Event

		//--------------------------------------------------- On Event ---------------------------------------------------
		// title tab event
		public void onChangeTitleTab(E_TitleTab tab)
		{
			// UIToggle.current.value filters out the toggle being switched off, so only the newly
			// selected title reloads.
			if (UIToggle.current.value)
			{
				updateStroyBook(tab);
			}
		}

		private void onChangeSubTitleTab(E_SubTitleTab tab)
		{
			// Finds the subtitle's first page by its Page number; if none matches, SetData gets
			// null and only logs an error.
			nowStoryBookData = storyBookList.Find(data => data.Page == subTitleStartPageList[(int)tab]);
			SetData(nowStoryBookData);
		}

		private void UpdatePageNumber(int page)
		{
			foreach (UILabel i in pageNumberList)
			{
				i.color = PageOff;
			}
			// Pages are 1-based, so page N highlights label N - 1; page must lie between 1 and the
			// number of labels.
			pageNumberList[page - 1].color = PageOn;

			int count = storyBookList.Count;
			for (int i = 0; i < pageNumberList.Count; i++)
			{
				pageNumberList[i].gameObject.SetActive(i < count);
				// Labels are shown ten at a time: pages 1-10 show labels 0-9, later pages show
				// labels from 10 up. E.g. page 12 of 15 shows labels 10-14 with label 11
				// highlighted; labels past the page count stay hidden.
				if ((page <= 10 && i > 9) || (page > 10 && i < 10))
				{
					pageNumberList[i].gameObject.SetActive(false);
				}
			}
			// Reposition the grid so the visible labels close up after others were hidden.
			pageNumberGrid.Reposition();
		}

		private void onClickLeft()
		{
			StoryBookData beforeData = storyBookList.Find(data => data.Page == nowStoryBookData.Page - 1);
			if (beforeData == null)
			{
				Constants.LogError("beforeData is null");
				return;
			}
			// Leaving a subtitle's first page moves back to the previous subtitle's tab;
			// SetData(beforeData) is passed to SelectTab as a callback, so the page shown is the
			// one just before, the previous subtitle's last page.
			bool isPageChange = subTitleStartPageList.Exists(page => page == nowStoryBookData.Page);
			if (isPageChange)
			{
				subTitleTabHelper.SelectTab((E_SubTitleTab)subTitleTabHelper.SelectedTab - 1, () =>
				{
					SetData(beforeData);
				});
				return;
			}
			SetData(beforeData);
		}

		private void onClickRight()
		{
			StoryBookData nextData = storyBookList.Find(data => data.Page == nowStoryBookData.Page + 1);
			if (nextData == null)
			{
				Constants.LogError("nextData is null");
				return;
			}
			// Reaching the next subtitle's first page only selects the next tab;
			// onChangeSubTitleTab then shows that subtitle's start page, which is nextData.
			bool isPageChange = subTitleStartPageList.Exists(page => page == nextData.Page);
			if (isPageChange)
			{
				subTitleTabHelper.SelectTab((E_SubTitleTab)subTitleTabHelper.SelectedTab + 1);
				return;
			}
			SetData(nextData);
		}

		/// <summary>
		/// StoryBook List event
		/// </summary>
		/// <param name="haveBookNoList"></param>
		private void onUpdateList(List<int> haveBookNoList)
		{
			// A new owned list always resets the view to the first title tab.
			this.haveBookNoList = haveBookNoList;
			updateStroyBook(E_TitleTab.Tab00);
		}

		//All storybook update call
		private void updateStroyBook(E_TitleTab tab)
		{
			storyBookList = NonCreateSingleton<StoryBookDataManager>.Instance.GetStoryBookList((int)tab);
			// An empty title logs and returns, leaving the tabs and the current page as they were.
			if (storyBookList.Count == 0)
			{
				Constants.LogError("StoryBookList is Zero");
				return;
			}

			string nowTitleName = storyBookList[0].SubTitleName;
			subTitleStartPageList.Clear();
			// Walk the pages in order and record a start page each time the subtitle name changes;
			// e.g. subtitles A, A, B, B, B, C give 1, 3, 6.
			subTitleStartPageList.Add(1);
			foreach (StoryBookData data in storyBookList)
			{
				if (data.SubTitleName != nowTitleName)
				{
					nowTitleName = data.SubTitleName;
					subTitleStartPageList.Add((int)data.Page);
				}
			}

			//subTltle tab default seting
			for (E_SubTitleTab i = E_SubTitleTab.Tab01; i <= E_SubTitleTab.Tab08; i++)
			{
				// One tab is shown per subtitle and the rest are hidden; each label reads the
				// tab's value + 1 and the name taken from that subtitle's start page at index
				// start - 1.
				if ((int)i < subTitleStartPageList.Count)
				{
					subTitleTabHelper.GetToggle(i).DefaultText = $"{(int)i + 1}. {storyBookList[subTitleStartPageList[(int)i] - 1].SubTitleName}";
					subTitleTabHelper.GetToggle(i).ToggleedText = $"{(int)i + 1}. {storyBookList[subTitleStartPageList[(int)i] - 1].SubTitleName}";
					subTitleTabHelper.GetToggle(i).SetVisible(true);
				}
				else
				{
					subTitleTabHelper.GetToggle(i).SetVisible(false);
				}
			}

			// The first subtitle tab is selected one frame later in InitSubTitleTab.
			StartCoroutine("InitSubTitleTab");
		}

		private IEnumerator InitSubTitleTab()
		{
			yield return null;

			// After one frame: if another tab is selected, selecting Tab01 reaches
			// onChangeSubTitleTab through the tab event; if Tab01 is already selected the handler
			// is called directly so its first page still loads.
			if (subTitleTabHelper.SelectedTab != E_SubTitleTab.Tab01)
			{
				subTitleTabHelper.SelectTab(E_SubTitleTab.Tab01);
				yield break;
			}
			onChangeSubTitleTab(E_SubTitleTab.Tab01);
		}

		#endregion

	}
}
