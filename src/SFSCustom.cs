/*
 * Nested classes hold only constants: string keys for connection results, short login error codes,
 * and the keys naming a login error's code and message fields.
 */
using System.Runtime.CompilerServices;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;

public class SFSCustom
{
	public class CONNECTION
	{
		public class Key
		{
			public const string SUCCESS = "success";

			public const string ERROR = "error";
		}
	}

	public class LoginError
	{
		public const short LOGIN_BAD_USER_NAME = 2;

		public const short ZONE_IS_FULL = 5;

		public const short DUPLICATION_LOGIN_ERROR = 6;

		public const short SERVER_IS_FULL = 7;

		public class Key
		{
			public const string CODE = "errorCode";

			public const string MESSAGE = "errorMessage";
		}
	}
}
