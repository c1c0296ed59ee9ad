/*
 * Records one league battle for a character against battle_cid: whether this side attacked or
 * defended, the state of three games, and an unlock time.
 */
using Sfs2X.Entities.Data;


using static Constants;

public class DLeagueBattleHistory
{
    public enum E_GameState : byte
    {
        None    = 0,
        Win     = 1,
        Lose   = 2,
    }

    public enum E_PlayType : byte
    {
        Attack  = 1,
        Defence = 2,
    }

    public readonly int cid;
    public readonly int battle_cid;
    public readonly E_PlayType play_type;
    /// <summary>
    /// Fixed at three slots, filled from keys "4", "5" and "6"; None is the value 0.
    /// </summary>
    public readonly E_GameState[] game_state = new E_GameState[3];
    public readonly long battle_unlock_dt;

    public DLeagueBattleHistory(ISFSObject obj)
    {
        // Values are read with the object's own getters, not the SFSObjectUtil helpers used by the
        // other data classes.
        cid = obj.GetInt("1");
        battle_cid = obj.GetInt("2");
        play_type = Constants.ToEnum<E_PlayType >(obj.GetByte("3"));
        game_state[0] = Constants.ToEnum<E_GameState>(obj.GetByte("4"));
        game_state[1] = Constants.ToEnum<E_GameState>(obj.GetByte("5"));
        game_state[2] = Constants.ToEnum<E_GameState >(obj.GetByte("6"));
        battle_unlock_dt = obj.GetLong("7");
    }
}
