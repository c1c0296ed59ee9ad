/*
 * Four friend list views numbered 0 to 3 in declared order.
 */
namespace Script.Data.Enum
{
	public enum E_FriendListType
	{
		MyFriend,
		Request,
		Recommand,
		Search
	}
}
