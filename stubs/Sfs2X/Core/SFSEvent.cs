// Replacement for the SmartFox client's events: BaseEvent (a type and a Params dictionary),
// SFSEvent with the event names the client fires, and the listener delegate.
using System.Collections.Generic;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		protected string type;
		protected Dictionary<string, object> arguments;
		protected object target;

		public BaseEvent(string type) : this(type, null)
		{
		}

		public BaseEvent(string type, Dictionary<string, object> args)
		{
			this.type = type;
			this.arguments = args ?? new Dictionary<string, object>();
		}

		public Dictionary<string, object> Params
		{
			get { return arguments; }
			set { arguments = value; }
		}

		public object Target
		{
			get { return target; }
			set { target = value; }
		}

		public override string ToString()
		{
			return type + " [" + (target == null ? "null" : target.ToString()) + "]";
		}
	}

	/// <summary>
	/// The events the client fires, and the keys of their Params:
	/// CONNECTION: "success" (bool), "error" (string, on failure);
	/// CONNECTION_LOST: "reason" (string: ClientDisconnectionReason);
	/// LOGIN: "user" (User), "data" (ISFSObject, the server's login data), "zone" (string);
	/// LOGIN_ERROR, ROOM_JOIN_ERROR: "errorMessage" (string), "errorCode" (short);
	/// LOGOUT: "zoneName" (string);
	/// ROOM_JOIN: "room" (Room);
	/// USER_ENTER_ROOM, USER_EXIT_ROOM: "user" (User), "room" (Room);
	/// PUBLIC_MESSAGE: "room" (Room), "sender" (User), "message" (string), "data" (ISFSObject);
	/// EXTENSION_RESPONSE: "cmd" (string), "params" (ISFSObject), "sourceRoom" (int, -1 for none), "room" (Room or null).
	/// </summary>
	public class SFSEvent : BaseEvent
	{
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string LOGOUT = "logout";
		public const string ROOM_JOIN = "roomJoin";
		public const string ROOM_JOIN_ERROR = "roomJoinError";
		public const string USER_ENTER_ROOM = "userEnterRoom";
		public const string USER_EXIT_ROOM = "userExitRoom";
		public const string PUBLIC_MESSAGE = "publicMessage";
		public const string EXTENSION_RESPONSE = "extensionResponse";

		public SFSEvent(string type) : base(type)
		{
		}

		public SFSEvent(string type, Dictionary<string, object> args) : base(type, args)
		{
		}
	}

	/// <summary>The "reason" of CONNECTION_LOST.</summary>
	public static class ClientDisconnectionReason
	{
		public const string MANUAL = "manual";
		public const string UNKNOWN = "unknown";
	}
}
