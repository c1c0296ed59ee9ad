// Plain stand-in for the game's SmartFox server: the network mission's requests that the debug
// button sends from the town. A mission match and an invitation posted to the chat are answered for
// a quest of the quest table (QuestData); any other quest is refused with FAIL, whose message the
// client shows. The stand-in matches nobody: a mission match waits first in the queue until it is
// cancelled (REQUEST_CANCEL_MATCHING, with the raid's handlers).
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string REQUEST_INVITEROOM_BYCHATTING = "183";
		public const string REQUEST_MATCH_DUNGEON_MISSION = "184";

		private void registerMission()
		{
			Set(REQUEST_MATCH_DUNGEON_MISSION, MatchMission);
			Set(REQUEST_INVITEROOM_BYCHATTING, InviteRoomByChatting);
		}

		/// <summary>Request "1" quest (short), "2" difficulty, "3" VIP flag. Reply "1" the place in the queue.</summary>
		public ISFSObject MatchMission(Session session, ISFSObject request)
		{
			if (!isMissionQuest(session, request.GetShort("1")))
			{
				return Fail();
			}
			SFSObject reply = Success();
			reply.PutInt("1", 1);
			return reply;
		}

		/// <summary>Request "1" quest (int). No fields in the reply.</summary>
		public ISFSObject InviteRoomByChatting(Session session, ISFSObject request)
		{
			return isMissionQuest(session, request.GetInt("1")) ? Success() : Fail();
		}

		/// <summary>Whether a character is playing and the quest is in the quest table.</summary>
		private static bool isMissionQuest(Session session, int questId)
		{
			Dictionary<string, string> quest = Tables.Find("QuestData", "quest_id", questId);
			return session.Account.Playing != null && quest != null;
		}
	}
}
