using Script.GameSystem.Manager;
using Script.UI.Character;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The debug buttons of the town (test, by its E_TestButton value), clicked as a user does.</summary>
	public class DebugButtonTests : GameTest
	{
		const string Buttons = "TestButtons/";

		[Fact]
		public void TheTownsDebugButtonsSendTheirRequestsAndLeadToTheCharacterScreen()
		{
			toTown("debugger", "Dex");
			Assert.Equal("EXP", label(Buttons + "EXP/Label"));
			MultiDungeonManager dungeon = MultiDungeonManager.Instance;
			ResultCode matched = null;
			bool? cancelled = null;
			dungeon.OnMatchDungeonDailyEvent += (code, queue) => matched = code;
			dungeon.OnMatchCancelEvent += ok => cancelled = ok;

			// EXP: 100 experience on the client, and the mission match of quest 1035, which the quest
			// table does not hold: refused, the dungeon state goes back to none.
			long exp = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp;
			click(Buttons + "EXP");
			Assert.Equal(exp + 100, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp);
			Assert.True(waitUntil(() => matched != null));
			Assert.Equal(ResultCode.FAIL, matched);
			Assert.Equal(MultiDungeonManager.DungeonType.None, dungeon.DGType);

			// Empty2: vSync switched, the matching cancel answered.
			int vSync = QualitySettings.vSyncCount;
			click(Buttons + "Empty2");
			Assert.Equal(vSync == 0 ? 1 : 0, QualitySettings.vSyncCount);
			Assert.True(waitUntil(() => cancelled == true));

			// 챕터: the chat invitation of quest 3085 is refused with the game's message.
			click(Buttons + "챕터");
			Assert.True(waitUntil(() => active(MessageBoxPath)));
			Assert.Equal(ResultCode.FAIL.Message, label(MessageBoxPath + "/LabelDesc"));
			click(MessageBoxPath + "/BtnOK");

			// CharCreate: the character screen, without the town screen over it.
			click(Buttons + "CharCreate");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Char_Create" && !LoadingManager.IsVisible && CharacterSelectUIManager.IsCreated));
			Assert.False(Script.UI.Town.TownUIManager.IsCreated);
		}
	}
}
