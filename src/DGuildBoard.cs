/*
 * Holds one guild board post: its sequence number, the writer's image URL, job and name, and the
 * message text, read from keys "1" to "5".
 */
using Sfs2X.Entities.Data;

public class DGuildBoard
{
    public int    seq         ;  
    public string img_url     ;  
    public byte   job         ;  
    public string name        ;  
    public string message     ;

    public DGuildBoard(ISFSObject obj)
    {
        seq         = SFSObjectUtil.GetInt   (obj, "1");  
        img_url     = SFSObjectUtil.GetString(obj, "2");  
        job         = SFSObjectUtil.GetByte  (obj, "3");  
        name        = SFSObjectUtil.GetString(obj, "4");  
        message     = SFSObjectUtil.GetString(obj, "5"); 
    }
}
