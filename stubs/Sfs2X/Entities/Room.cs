// Replacement for the SmartFox client's Room and SFSRoom: a room as the client sees it (id, name,
// group, its user list, whether this client is in it).
using System.Collections.Generic;

namespace Sfs2X.Entities
{
	public interface Room
	{
		int Id { get; }
		string Name { get; }
		string GroupId { get; }
		bool IsGame { get; }
		int MaxUsers { get; }
		List<User> UserList { get; }
	}

	public class SFSRoom : Room
	{
		private readonly int id;
		private readonly string name;
		private readonly string groupId;
		private readonly List<User> users = new List<User>();

		public SFSRoom(int id, string name) : this(id, name, "default")
		{
		}

		public SFSRoom(int id, string name, string groupId)
		{
			this.id = id;
			this.name = name;
			this.groupId = groupId;
		}

		public int Id
		{
			get { return id; }
		}

		public string Name
		{
			get { return name; }
		}

		public string GroupId
		{
			get { return groupId; }
		}

		public bool IsGame { get; set; }

		public int MaxUsers { get; set; }

		/// <summary>A copy of the users in the room.</summary>
		public List<User> UserList
		{
			get { return new List<User>(users); }
		}

		public User GetUserById(int id)
		{
			return users.Find(u => u.Id == id);
		}

		public bool ContainsUser(User user)
		{
			return user != null && GetUserById(user.Id) != null;
		}

		public void AddUser(User user)
		{
			if (!ContainsUser(user))
			{
				users.Add(user);
			}
		}

		public void RemoveUser(User user)
		{
			users.RemoveAll(u => u.Id == user.Id);
		}

		public override string ToString()
		{
			return "[Room: " + name + ", Id: " + id + ", GroupId: " + groupId + "]";
		}
	}
}
