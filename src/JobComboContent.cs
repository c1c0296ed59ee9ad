/*
 * Groups one job's combos under a name; the constructor leaves ComboList null until something
 * assigns it.
 */
using System;
using System.Collections.Generic;
using Script.GameSystem.Job;

[Serializable]
public class JobComboContent
{
    public string JobName;
    public BaseJob.E_Job Job;
    public List<ComboContent> ComboList;

    public JobComboContent(string jobName, BaseJob.E_Job job)
    {
        JobName = jobName;
        Job = job;
    }
}
