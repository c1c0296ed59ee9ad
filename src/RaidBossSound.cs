/*
 * Plays timed sound effects during a named animation clip. PlaySound is a coroutine: it finds the
 * entry whose AniName matches and walks its sections in list order, starting each sound PlayTime
 * seconds after the coroutine began. Find rebuilds the list with one empty entry for each clip on
 * this object's Animation component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaidBossSound : FindComponent
{
    public string SoundPath = "Monster/Raid/";
    public List<SoundData> SoundDataList = new List<SoundData>();

    public IEnumerator PlaySound(string name)
    {
        SoundData PlayData = SoundDataList.Find((SoundData data) => { return data.AniName == name; });

        if (PlayData != null)
        {
            List<SoundSection> SectionList = PlayData.SoundSectionList;

            for (int i = 0; i < SectionList.Count; i++)
            {
                if (i > 0)
                {
                    // PlayTime is measured from the start of the coroutine, so only the gap to the
                    // previous section is waited. For example, times 0.5 and 1.2 give waits of 0.5
                    // s and then 0.7 s. This expects sections in ascending PlayTime order.
                    yield return new WaitForSeconds(SectionList[i].PlayTime - SectionList[i - 1].PlayTime);
                }
                else
                {
                    yield return new WaitForSeconds(SectionList[i].PlayTime);
                }

                // The file path is SoundPath plus the section's SoundName.
                SoundManager.Instance.PlayEffect(this.SoundPath + SectionList[i].SoundName, 0.0f);
            }
        }
    }

    public override void Find()
    {
        // Clears every configured section, leaving one entry per clip with an empty section list.
        SoundDataList.Clear();

        foreach (AnimationState state in gameObject.animation)
        {
            SoundData newData = new SoundData();
            newData.AniName = state.name;
            newData.SoundSectionList = new List<SoundSection>();

            SoundDataList.Add(newData);
        }
    }

    [Serializable]
    public class SoundData
    {
        public string AniName;
        public List<SoundSection> SoundSectionList;
    }

    [Serializable]
    public class SoundSection
    {
        public float PlayTime;
        public string SoundName;
    }
}
