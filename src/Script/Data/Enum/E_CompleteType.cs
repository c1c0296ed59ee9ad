/*
 * Byte-backed completion state: 0 progressing, 1 reward on standby, 2 reward received.
 */
namespace Script.Data.Enum
{
	public enum E_CompleteType : byte
	{
		Progressing,
		StandByReward,
		ReceivedReward
	}
}
