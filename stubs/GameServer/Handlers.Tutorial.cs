// Plain stand-in for the game's SmartFox server: the tutorial's handler. The character keeps the
// tutorials it finished, which JOIN_GAME_MAP hands back, so a character that finished the intro
// starts in the town.
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string TUTORIAL_FINISH = "61";

		private void registerTutorial()
		{
			Set(TUTORIAL_FINISH, TutorialFinish);
		}

		/// <summary>Request "1": every tutorial the playing character has finished (bit flags). FAIL with no character playing.</summary>
		public ISFSObject TutorialFinish(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			if (character == null || !request.ContainsKey("1"))
			{
				return Fail();
			}
			character.Tutorial = request.GetInt("1");
			return Success();
		}
	}
}
