// Plain stand-in for the game's SmartFox server: the story stages' handlers.
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string QUEST_START = "65";

		private void registerStage()
		{
			Set(QUEST_START, QuestStart);
		}

		public ISFSObject QuestStart(Session session, ISFSObject request)
		{
			SFSObject reply = Success();
			reply.PutInt("1", 500);
			reply.PutByte("2", 1);
			reply.PutByte("3", 0);
			return reply;
		}
	}
}
