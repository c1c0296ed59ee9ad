using Script.Data.Enum;
using Script.GameSystem.Job;

/// <summary>
/// Job lookups by value: the job object and the localized job name.
/// </summary>
static class JobUtil
{
    public static BaseJob GetJob(BaseJob.E_Job job)
    {
        return BaseJob.GetJob(job);
    }

    /// <summary>
    /// The localized name between the two strings; NONE gives only the two strings.
    /// </summary>
    public static string GetJobName(BaseJob.E_Job job, string frontCat = "", string backCat = "")
    {
        switch (job)
        {
            case BaseJob.E_Job.Knight: return frontCat + E_LocalizeKey.A99.ToText() + backCat;
            case BaseJob.E_Job.Warrior: return frontCat + E_LocalizeKey.A100.ToText() + backCat;
            case BaseJob.E_Job.Mage: return frontCat + E_LocalizeKey.A101.ToText() + backCat;
            case BaseJob.E_Job.BattleMage: return frontCat + E_LocalizeKey.A102.ToText() + backCat;
            case BaseJob.E_Job.Rogue: return frontCat + E_LocalizeKey.A103.ToText() + backCat;
            case BaseJob.E_Job.Assassin: return frontCat + E_LocalizeKey.A104.ToText() + backCat;
        }
        return frontCat + backCat;
    }
}
