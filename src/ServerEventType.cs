/// <summary>
/// Kind of an event one dungeon client broadcasts to the others through
/// REQUEST_DUNGEONROOM_ALLSEND. It is written as a byte after the sender's cid and comes back
/// unchanged, so senders and receivers only need the same numbering.
/// </summary>
public enum ServerEventType : byte
{
	ChannelRoom_Dash,
	SkillAttack,
	ChainComboAttack,
	BreakFall,
	DUNGEONROOM_CHAT,
}
