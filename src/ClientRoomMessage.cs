/// <summary>
/// Kind of a message one town client sends the others through the town room broadcast
/// (REQUEST_TOWN_ROOM_ALLSEND). The value goes on the wire as a byte under key "2" and comes back
/// unchanged, so senders and receivers only need the same numbering.
/// </summary>
public enum ClientRoomMessage : byte
{
	CLIENT2CLIENT_DASH,
	CLIENT2CLIENT_CHARACTER_ENTERTYPE_INFO,
	CLIENT2CLIENT_SPECIAL_ACTION_SEQUENCCE_ATK,
	CLIENT2CLIENT_SPECIAL_ACTION_SKILL_ATK,
	CLIENT2CLIENT_SPECIAL_ACTION_DASH_ATK,
	CLIENT2CLIENT_CHARACTER_EMOTICON_INFO,
}
