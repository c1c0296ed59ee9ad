using UnityEngine;

namespace Script.UI.Chat
{
	/// <summary>
	/// The pop-up over the chat's friend list; it starts hidden.
	/// </summary>
	public class ChatUserPopup : MonoBehaviour
	{
		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
