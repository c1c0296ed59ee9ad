/*
 * Opens the character-select UI on start, creates the chat UI only when it does not already exist,
 * and removes character select once a loading fade-in ends.
 */
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Character;
using Script.UI.Chat;
using System;
using UnityEngine;

public class CreateScene : MonoBehaviour
{
	public CreateScene()
	{
	}

	private void destroyUI()
	{
		UIManagerSingleton<CharacterSelectUIManager>.DestroyUI(null);
	}

	private void Start()
	{
		UIManagerBase<CharacterSelectUIManager>.CreateUI(null);
		if (!UIManagerSingleton<ChatUIManager>.IsCreated)
		{
			UIManagerBase<ChatUIManager>.CreateUI(null);
		}
		LoadingManager.OnFadeInEnd += new Action(this.destroyUI);
	}
}
