/*
 * Friend bar variants, 0 to 3: None, then delete, accept/reject, and request.
 */
namespace Script.Data.Enum
{
	public enum E_FriendUIBarType
	{
		None,
		Delete,
		Accept_Reject,
		Request
	}
}
