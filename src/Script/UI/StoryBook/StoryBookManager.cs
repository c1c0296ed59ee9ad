using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Script.UI.MessageBox;

namespace Script.UI.StoryBook
{
	/// <summary>
	/// The story books the character owns. The list is asked for each time the book opens
	/// (STORY_BOOK_LIST, reply key "1": the owned book numbers), and the server's open notice
	/// (RESULT_STORY_BOOK_OPEN) marks a new story until the player looks at the book.
	/// </summary>
	public class StoryBookManager : NonCreateSingleton<StoryBookManager>
	{
		public Action<bool> onUpdateNewStory;
		public Action<List<int>> onUpdateList;

		private bool isNewStory;

		/// <summary>
		/// Listeners are told on every change.
		/// </summary>
		public bool IsNewStory
		{
			get { return isNewStory; }
			set
			{
				if (isNewStory == value)
					return;
				isNewStory = value;
				CustomUtils.Execute(onUpdateNewStory, isNewStory);
			}
		}

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		void Start()
		{
			Protocol.RESULT_STORY_BOOK_OPEN.AddEvent(onStoryBookOpen);
		}

		void OnDestroy()
		{
			Protocol.RESULT_STORY_BOOK_OPEN.RemoveEvent(onStoryBookOpen);
		}

		public void SendStoryBookList()
		{
			Protocol.STORY_BOOK_LIST.Send(onStoryBookList);
		}

		private void onStoryBookList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (!isSuccess)
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
				return;
			}

			List<int> haveBookNoList = new List<int>();
			if (sfsObject.ContainsKey("1"))
				haveBookNoList.AddRange(sfsObject.GetIntArray("1"));

			CustomUtils.Execute(onUpdateList, haveBookNoList);
		}

		private void onStoryBookOpen(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
				IsNewStory = true;
		}
	}
}
