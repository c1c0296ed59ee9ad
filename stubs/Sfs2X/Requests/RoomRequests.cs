// Replacement for the SmartFox client's room requests: JoinRoomRequest, LeaveRoomRequest and
// PublicMessageRequest.
using System;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public class JoinRoomRequest : BaseRequest
	{
		private readonly object id;
		private readonly string pass;
		private readonly int? roomIdToLeave;
		private readonly bool asSpectator;

		/// <param name="id">the room's name (string), id (int) or the Room itself</param>
		/// <param name="roomIdToLeave">a room to leave on joining; null leaves the last joined room, a negative id leaves none</param>
		public JoinRoomRequest(object id, string pass = null, int? roomIdToLeave = null, bool asSpect = false)
		{
			this.id = id;
			this.pass = pass;
			this.roomIdToLeave = roomIdToLeave;
			this.asSpectator = asSpect;
		}

		internal override short Action
		{
			get { return SFSWire.JOIN_ROOM; }
		}

		internal override ISFSObject BuildParams(SmartFox sfs)
		{
			SFSObject p = SFSObject.NewInstance();
			if (id is string)
			{
				p.PutUtfString(SFSWire.KEY_ROOM_NAME, (string)id);
			}
			else if (id is int)
			{
				p.PutInt(SFSWire.KEY_ROOM_ID, (int)id);
			}
			else if (id is Room)
			{
				p.PutInt(SFSWire.KEY_ROOM_ID, ((Room)id).Id);
			}
			else
			{
				throw new ArgumentException("JoinRoomRequest takes a room name, a room id or a Room");
			}
			p.PutUtfString(SFSWire.KEY_PASSWORD, pass ?? string.Empty);
			int leave = -1;
			if (roomIdToLeave.HasValue)
			{
				leave = roomIdToLeave.Value;
			}
			else if (sfs.LastJoinedRoom != null)
			{
				leave = sfs.LastJoinedRoom.Id;
			}
			p.PutInt(SFSWire.KEY_ROOM_TO_LEAVE, leave);
			p.PutBool(SFSWire.KEY_SPECTATOR, asSpectator);
			return p;
		}
	}

	public class LeaveRoomRequest : BaseRequest
	{
		private readonly Room room;

		/// <param name="theRoom">the room to leave; null leaves the last joined room</param>
		public LeaveRoomRequest(Room theRoom = null)
		{
			this.room = theRoom;
		}

		internal override short Action
		{
			get { return SFSWire.LEAVE_ROOM; }
		}

		internal override ISFSObject BuildParams(SmartFox sfs)
		{
			Room target = room ?? sfs.LastJoinedRoom;
			if (target == null || !sfs.JoinedRooms.Exists(r => r.Id == target.Id))
			{
				throw new ArgumentException("You are not joined in the room to leave");
			}
			SFSObject p = SFSObject.NewInstance();
			p.PutInt(SFSWire.KEY_ROOM, target.Id);
			return p;
		}
	}

	public class PublicMessageRequest : BaseRequest
	{
		private readonly string message;
		private readonly ISFSObject parameters;
		private readonly Room targetRoom;

		/// <param name="targetRoom">the room to speak in; null speaks in the last joined room</param>
		public PublicMessageRequest(string message, ISFSObject parameters = null, Room targetRoom = null)
		{
			this.message = message;
			this.parameters = parameters;
			this.targetRoom = targetRoom;
		}

		internal override short Action
		{
			get { return SFSWire.PUBLIC_MESSAGE; }
		}

		internal override ISFSObject BuildParams(SmartFox sfs)
		{
			if (string.IsNullOrEmpty(message))
			{
				throw new ArgumentException("A public message cannot be empty");
			}
			Room target = targetRoom ?? sfs.LastJoinedRoom;
			if (target == null)
			{
				throw new ArgumentException("No room to send the public message to");
			}
			SFSObject p = SFSObject.NewInstance();
			p.PutInt(SFSWire.KEY_ROOM, target.Id);
			p.PutUtfString(SFSWire.KEY_MESSAGE, message);
			if (parameters != null)
			{
				p.PutSFSObject(SFSWire.KEY_PARAMS, parameters);
			}
			return p;
		}
	}
}
