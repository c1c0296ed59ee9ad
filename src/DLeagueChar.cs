/*
 * Holds one league participant: grade, user and character ids, name, job, gender, level and score,
 * read with the object's own getters from keys "1" to "8". The grade, job and gender bytes are
 * converted to enums.
 */
using static Constants;

using Script.Data.Enum;
using Script.GameSystem.Job;
using Script.UI.Title;

using Sfs2X.Entities.Data;


public class DLeagueChar
{
    public readonly E_LeagueGradeType league_grade      ;        
    public readonly int uid                             ;        
    public readonly int cid                             ;
    public readonly string name                         ;   
    public readonly BaseJob.E_Job job                   ;           
    public readonly BaseJob.E_Gender gender             ;           
    public readonly short level                         ;               
    public readonly int score                           ;        


    /// <summary>
    /// Not filled by the constructor, so it stays null until set from outside.
    /// </summary>
    public string ProfileURL;

    public DLeagueChar(ISFSObject obj)
    {
        league_grade = Constants.ToEnum<E_LeagueGradeType>(obj.GetByte("1"));
        uid = obj.GetInt("2");
        cid = obj.GetInt("3");
        name = obj.GetUtfString("4");
        job = Constants.ToEnum<BaseJob.E_Job>(obj.GetByte("5"));
        gender = Constants.ToEnum<BaseJob.E_Gender>(obj.GetByte("6"));
        level = obj.GetShort("7");
        score = obj.GetInt("8");
    }
}
