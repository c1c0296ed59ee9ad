// Plain stand-in for the game's SmartFox server: the story book's handler. A page of the story book
// table is the character's once its opening is met (open type 1: its quest cleared; 0: from the start).
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string STORY_BOOK_LIST = "96";
		public const string RESULT_STORY_BOOK_OPEN = "97";

		private void registerStoryBook()
		{
			Set(STORY_BOOK_LIST, StoryBookList);
		}

		/// <summary>"1": the book numbers of the pages the playing character has. FAIL with no character playing.</summary>
		public ISFSObject StoryBookList(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			if (character == null)
			{
				return Fail();
			}
			SFSObject reply = Success();
			reply.PutIntArray("1", ownedBooks(character).ToArray());
			return reply;
		}

		private static List<int> ownedBooks(ServerCharacter character)
		{
			var books = new List<int>();
			foreach (Dictionary<string, string> page in Tables.Rows("StoryBookData"))
			{
				int type = page.Int("open_type");
				if (type == 0 || (type == 1 && character.QuestClears.ContainsKey(page.Int("open_comp")))) books.Add(page.Int("book_no"));
			}
			return books;
		}
	}
}
