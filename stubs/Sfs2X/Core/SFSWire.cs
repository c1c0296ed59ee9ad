// Part of the SmartFox client replacement, shared with the server stand-in (stubs/GameServer):
// the wire form. Each message is a frame: a 4-byte big-endian length, then the binary form of an
// SFSObject { "a": (short) action, "p": (sfs_object) parameters }. Users and rooms travel as
// small SFSObjects.
using System;
using System.IO;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Sfs2X.Core
{
	public static class SFSWire
	{
		// Actions: the same number for a request and for its answer.
		// LOGIN      c->s { zn, un, pw, p? }            s->c { zn, u, p } or { ec, em }
		// LOGOUT     c->s { }                           s->c { zn }
		// JOIN_ROOM  c->s { n | i, pw, l, s }           s->c { r } or { ec, em }
		// LEAVE_ROOM c->s { r }                         (answered by USER_EXIT_ROOM)
		// PUBLIC_MESSAGE c->s { r, m, p? }              s->c { r, u, m, p? }
		// EXTENSION  c->s { c, r, p }                   s->c { c, r, p }
		// USER_ENTER_ROOM                               s->c { r, u }
		// USER_EXIT_ROOM                                s->c { r, u (int id) }
		public const short LOGIN = 1;
		public const short LOGOUT = 2;
		public const short JOIN_ROOM = 4;
		public const short LEAVE_ROOM = 5;
		public const short PUBLIC_MESSAGE = 7;
		public const short EXTENSION = 13;
		public const short USER_ENTER_ROOM = 1000;
		public const short USER_EXIT_ROOM = 1001;

		public const string KEY_ACTION = "a";
		public const string KEY_PARAMS = "p";

		public const string KEY_ZONE = "zn";
		public const string KEY_USER_NAME = "un";
		public const string KEY_PASSWORD = "pw";
		public const string KEY_USER = "u";
		public const string KEY_ROOM = "r";
		public const string KEY_ROOM_NAME = "n";
		public const string KEY_ROOM_ID = "i";
		public const string KEY_ROOM_TO_LEAVE = "l";
		public const string KEY_MESSAGE = "m";
		public const string KEY_CMD = "c";
		public const string KEY_ERROR_CODE = "ec";
		public const string KEY_ERROR_MESSAGE = "em";

		/// <summary>Frames above this size are refused as corrupt.</summary>
		public const int MAX_FRAME = 16 * 1024 * 1024;

		public static SFSObject NewMessage(short action, ISFSObject parameters)
		{
			SFSObject msg = SFSObject.NewInstance();
			msg.PutShort(KEY_ACTION, action);
			msg.PutSFSObject(KEY_PARAMS, parameters ?? SFSObject.NewInstance());
			return msg;
		}

		public static short GetAction(ISFSObject msg)
		{
			return msg.GetShort(KEY_ACTION);
		}

		public static ISFSObject GetParams(ISFSObject msg)
		{
			return msg.GetSFSObject(KEY_PARAMS) ?? SFSObject.NewInstance();
		}

		public static byte[] Encode(ISFSObject msg)
		{
			byte[] body = msg.ToBinary().Bytes;
			byte[] frame = new byte[4 + body.Length];
			frame[0] = (byte)(body.Length >> 24);
			frame[1] = (byte)(body.Length >> 16);
			frame[2] = (byte)(body.Length >> 8);
			frame[3] = (byte)body.Length;
			Buffer.BlockCopy(body, 0, frame, 4, body.Length);
			return frame;
		}

		/// <summary>Writes one frame; the caller serialises writes to one stream.</summary>
		public static void WriteFrame(Stream stream, ISFSObject msg)
		{
			byte[] frame = Encode(msg);
			stream.Write(frame, 0, frame.Length);
			stream.Flush();
		}

		/// <summary>Reads one frame; null when the stream ends cleanly before a frame starts.</summary>
		public static ISFSObject ReadFrame(Stream stream)
		{
			byte[] head = new byte[4];
			if (!readFully(stream, head, true))
			{
				return null;
			}
			int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
			if (length <= 0 || length > MAX_FRAME)
			{
				throw new IOException("Bad frame length " + length);
			}
			byte[] body = new byte[length];
			readFully(stream, body, false);
			return SFSObject.NewFromBinaryData(new ByteArray(body));
		}

		private static bool readFully(Stream stream, byte[] buffer, bool endAllowed)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int n = stream.Read(buffer, read, buffer.Length - read);
				if (n <= 0)
				{
					if (read == 0 && endAllowed) return false;
					throw new EndOfStreamException("Connection closed inside a frame");
				}
				read += n;
			}
			return true;
		}

		// ---- users and rooms ----

		public static SFSObject UserToSFSObject(User user)
		{
			SFSObject obj = SFSObject.NewInstance();
			obj.PutInt("i", user.Id);
			obj.PutUtfString("n", user.Name);
			obj.PutShort("pv", (short)user.PrivilegeId);
			return obj;
		}

		public static SFSUser UserFromSFSObject(ISFSObject obj, bool isItMe)
		{
			SFSUser user = new SFSUser(obj.GetInt("i"), obj.GetUtfString("n"), isItMe);
			user.PrivilegeId = obj.GetShort("pv");
			return user;
		}

		/// <summary>The room with its user list ("ul").</summary>
		public static SFSObject RoomToSFSObject(Room room)
		{
			SFSObject obj = SFSObject.NewInstance();
			obj.PutInt("i", room.Id);
			obj.PutUtfString("n", room.Name);
			obj.PutUtfString("g", room.GroupId);
			obj.PutBool("gm", room.IsGame);
			obj.PutInt("mu", room.MaxUsers);
			SFSArray users = SFSArray.NewInstance();
			foreach (User user in room.UserList)
			{
				users.AddSFSObject(UserToSFSObject(user));
			}
			obj.PutSFSArray("ul", users);
			return obj;
		}

		/// <summary>A room without its users; the caller adds them (RoomUsersFromSFSObject).</summary>
		public static SFSRoom RoomFromSFSObject(ISFSObject obj)
		{
			SFSRoom room = new SFSRoom(obj.GetInt("i"), obj.GetUtfString("n"), obj.GetUtfString("g"));
			room.IsGame = obj.GetBool("gm");
			room.MaxUsers = obj.GetInt("mu");
			return room;
		}

		public static ISFSArray RoomUsersFromSFSObject(ISFSObject obj)
		{
			return obj.GetSFSArray("ul") ?? SFSArray.NewInstance();
		}
	}
}
