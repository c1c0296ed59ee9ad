/*
 * Spawns the configured effect prefabs each time a linked animation clip starts playing on this
 * object's Animation component. Awake builds a lookup from clip name to effect list, plus a
 * parallel per-clip flag list, and then throws away the inspector list. Update polls every linked
 * clip each frame. A clip's flag stays true while the clip is not playing, so its effects spawn
 * only on the first frame the clip is seen playing, and then the flag stays false until the clip
 * stops. Stop re-arms one clip's flag and destroys the effect object that was spawned last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaidBossSkill : MonoBehaviour
{
    public List<RaidBossSkillSettingData> SkillSettingData;

    /// <summary>
    /// Keys are link animation names. linkAniNameList and linkAniNameIsPlayingList are parallel
    /// lists, filled in the same order, so one index refers to the same clip in both.
    /// </summary>
    private Dictionary<string, List<EffectSettingData>> dic;
    private List<string> linkAniNameList;
    /// <summary>
    /// True means armed: the clip has not been seen playing since it last stopped, so the next
    /// frame it plays will spawn its effects.
    /// </summary>
    private List<bool> linkAniNameIsPlayingList;

    private Animation ani;
    /// <summary>
    /// Only the most recently instantiated effect is kept here, overwritten on every spawn; Stop
    /// destroys just this one object.
    /// </summary>
    private GameObject effectObject;

    private void Init(bool isClear)
    {
        ani = animation;

        dic = new Dictionary<string, List<EffectSettingData>>(SkillSettingData.Count);
        linkAniNameList = new List<string>(SkillSettingData.Count);
        linkAniNameIsPlayingList = new List<bool>(SkillSettingData.Count);

        for (int i = 0; i < SkillSettingData.Count; i++)
        {
            // For duplicate link names, the first entry wins and later ones are logged and
            // ignored. For example, with two entries named "Skill01", only the first entry's
            // effect list ever spawns.
            if (!dic.ContainsKey(SkillSettingData[i].LinkAniName))
            {
                dic.Add(SkillSettingData[i].LinkAniName, SkillSettingData[i].SettingData);

                linkAniNameList.Add(SkillSettingData[i].LinkAniName);
                linkAniNameIsPlayingList.Add(true);
            }
            else
            {
                Constants.LogError("같은 링크 애니이름이 존재합니다 확인해주세요");
            }
        }

        // Once this runs, SkillSettingData is null, so Init cannot be run again; it reads
        // SkillSettingData.Count.
        if (isClear)
        {
            SkillSettingData.Clear();
            SkillSettingData = null;
        }
    }

    private void Awake()
    {
        Init(true);
    }

    private void Update()
    {
        for (int i = 0; i < linkAniNameList.Count; i++)
        {
            if (ani.IsPlaying(linkAniNameList[i]))
            {
                // Edge detection: clearing the flag here means a clip that keeps playing for many
                // frames spawns its effects only once.
                if (linkAniNameIsPlayingList[i])
                {
                    linkAniNameIsPlayingList[i] = false;

                    for (int j = 0; j < dic[linkAniNameList[i]].Count; j++)
                    {
                        string path;
                        EffectSettingData settingData = dic[linkAniNameList[i]][j];

                        path = "Public/Effect/" + settingData.EffectName;
                        // Effects are loaded by name from under Public/Effect/ and instantiated
                        // through the bundle manager. A missing effect is logged and skipped, and
                        // the rest of the list still spawns.
                        effectObject = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>(path);

                        if (effectObject == null)
                        {
                            Constants.LogError("이펙트를 찾을 수 없습니다: ", path);
                        }
                        else
                        {
                            Transform effectTransform = effectObject.transform;

                            // Parenting and then resetting the local transform puts the effect at
                            // the link transform's pivot, with its rotation and scale.
                            effectTransform.parent = settingData.EffectLinkTransform;
                            effectTransform.localPosition = Vector3.zero;
                            effectTransform.localRotation = Quaternion.identity;
                            effectTransform.localScale = Vector3.one;
                        }
                    }
                }
            }
            else
            {
                // Re-arms the clip as soon as it is no longer playing, so the next time it plays
                // its effects spawn again.
                linkAniNameIsPlayingList[i] = true;
            }
        }
    }

    public void Stop(string aniName)
    {
        int index = linkAniNameList.FindIndex((string a) => { return a == aniName; });

        if (index > -1)
        {
            // Re-arming while the clip is still playing makes Update spawn its effects again on
            // the next frame.
            linkAniNameIsPlayingList[index] = true;

            if (effectObject != null)
            {
                Destroy(effectObject);
            }
        }
    }

    [Serializable]
    public class RaidBossSkillSettingData
    {
        public string LinkAniName;
        public List<EffectSettingData> SettingData;
    }

    [Serializable]
    public class EffectSettingData
    {
        public string EffectName;
        public Transform EffectLinkTransform;
    }
}
