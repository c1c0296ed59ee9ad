// Replacement for the SmartFox client's User and SFSUser: a user as the client sees it (id, name,
// privilege, whether it is this client's own user).
namespace Sfs2X.Entities
{
	public interface User
	{
		int Id { get; }
		string Name { get; }
		int PrivilegeId { get; }
		bool IsItMe { get; }
	}

	public class SFSUser : User
	{
		private readonly int id;
		private readonly string name;
		private readonly bool isItMe;
		private int privilegeId;

		public SFSUser(int id, string name) : this(id, name, false)
		{
		}

		public SFSUser(int id, string name, bool isItMe)
		{
			this.id = id;
			this.name = name;
			this.isItMe = isItMe;
		}

		public int Id
		{
			get { return id; }
		}

		public string Name
		{
			get { return name; }
		}

		public int PrivilegeId
		{
			get { return privilegeId; }
			set { privilegeId = value; }
		}

		public bool IsItMe
		{
			get { return isItMe; }
		}

		public override string ToString()
		{
			return "[User: " + name + ", Id: " + id + ", isMe: " + isItMe + "]";
		}
	}
}
