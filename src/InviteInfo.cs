/// <summary>
/// Pairs one friend's info with an invite flag that defaults to false.
/// </summary>
public class InviteInfo
{
    public DFriendInfo FriendInfo;
    public bool IsInvite;

    public InviteInfo(DFriendInfo info, bool isInvite = false)
    {
        FriendInfo = info;
        IsInvite = isInvite;
    }
}
