/*
 * Base for on-screen buttons: subclasses handle presses through a player input that is looked up
 * lazily from the character manager once a player exists.
 */
using UnityEngine;

namespace Script.UI.Control
{
	public abstract class ControlUIBtnBase : MonoBehaviour
	{
		private PlayerInput playerInput;
		protected PlayerInput _playerInput
		{
			get
			{
				if (playerInput == null && CharacterManager.Instance != null && CharacterManager.Instance.Player != null)
				{
					playerInput = CharacterManager.Instance.playerInput;
				}
				return playerInput;
			}
		}

		protected abstract void OnPress(bool isPress);
	}
}
