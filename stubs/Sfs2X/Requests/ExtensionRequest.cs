// Replacement for the SmartFox client's ExtensionRequest: a command string and its parameters for
// the server's extension, optionally in the context of a room.
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public class ExtensionRequest : BaseRequest
	{
		private readonly string extCmd;
		private readonly ISFSObject parameters;
		private readonly Room room;

		public ExtensionRequest(string extCmd, ISFSObject parameters) : this(extCmd, parameters, null)
		{
		}

		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room)
		{
			this.extCmd = extCmd;
			this.parameters = parameters;
			this.room = room;
		}

		internal override short Action
		{
			get { return SFSWire.EXTENSION; }
		}

		internal override ISFSObject BuildParams(SmartFox sfs)
		{
			if (string.IsNullOrEmpty(extCmd))
			{
				throw new System.ArgumentException("Missing extension command");
			}
			SFSObject p = SFSObject.NewInstance();
			p.PutUtfString(SFSWire.KEY_CMD, extCmd);
			p.PutInt(SFSWire.KEY_ROOM, room == null ? -1 : room.Id);
			p.PutSFSObject(SFSWire.KEY_PARAMS, parameters ?? SFSObject.NewInstance());
			return p;
		}
	}
}
