/*
 * Button that makes the player dash on press-down and ignores release.
 */
using UnityEngine;

namespace Script.UI.Control
{
	public class ControlUIBtnD : ControlUIBtnBase
	{
		protected override void OnPress(bool isPress)
		{
			if (!isPress) return;
			if (_playerInput == null) return;
			_playerInput.Dash();
		}
	}
}
