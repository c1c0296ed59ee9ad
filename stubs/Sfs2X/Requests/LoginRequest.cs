// Replacement for the SmartFox client's LoginRequest and LogoutRequest.
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public class LoginRequest : BaseRequest
	{
		private readonly string userName;
		private readonly string password;
		private readonly string zoneName;
		private readonly ISFSObject parameters;

		public LoginRequest(string userName) : this(userName, null, null, null)
		{
		}

		public LoginRequest(string userName, string password) : this(userName, password, null, null)
		{
		}

		public LoginRequest(string userName, string password, string zoneName) : this(userName, password, zoneName, null)
		{
		}

		public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
		{
			this.userName = userName;
			this.password = password;
			this.zoneName = zoneName;
			this.parameters = parameters;
		}

		internal override short Action
		{
			get { return SFSWire.LOGIN; }
		}

		internal override ISFSObject BuildParams(SmartFox sfs)
		{
			if (sfs.MySelf != null)
			{
				// SmartFox's LoginRequest raises an SFSValidationError in this case, but this stub
				// throws ArgumentException.
				throw new System.ArgumentException("You are already logged in. Log out first.");
			}
			SFSObject p = SFSObject.NewInstance();
			p.PutUtfString(SFSWire.KEY_ZONE, zoneName ?? string.Empty);
			p.PutUtfString(SFSWire.KEY_USER_NAME, userName ?? string.Empty);
			p.PutUtfString(SFSWire.KEY_PASSWORD, password ?? string.Empty);
			if (parameters != null)
			{
				p.PutSFSObject(SFSWire.KEY_PARAMS, parameters);
			}
			return p;
		}
	}

	public class LogoutRequest : BaseRequest
	{
		internal override short Action
		{
			get { return SFSWire.LOGOUT; }
		}

		internal override ISFSObject BuildParams(SmartFox sfs)
		{
			if (sfs.MySelf == null)
			{
				throw new System.ArgumentException("You are not logged in.");
			}
			return SFSObject.NewInstance();
		}
	}
}
