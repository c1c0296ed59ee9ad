using Script.UI.Base;

namespace Script.UI.Chat
{
	/// <summary>
	/// Chat screen: made once in the character scene and kept for the town, hidden until a tab or
	/// a whisper opens it.
	/// </summary>
	public class ChatUIManager : UIManagerSingleton<ChatUIManager>
	{
		protected override void init()
		{
			SetVisible(false);
		}

		protected override void destroy()
		{
		}

		/// <summary>
		/// On show the list follows the newest line and the friend list is taken again.
		/// </summary>
		protected override void __setVisible(bool visible)
		{
			if (visible)
			{
				base.GetWindow<ChatContentWindow>().AutoScroll(true);
				base.GetWindow<ChatFriendWindow>().SendFriendList();
			}
		}
	}
}
