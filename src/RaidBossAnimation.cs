/*
 * Drives a raid boss's legacy Animation clips and its hit flash. Awake gathers each child
 * renderer's material and starts Idle on a low layer. AnimationPlay stops the previous clip and
 * its skill, plays the new clip on layer 0, starts its sound and, for clips other than Die, a
 * camera event. Dmg restarts DmgBlink, which ramps each material's _Damage_Color up and back to
 * black.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaidBossAnimation : MonoBehaviour
{
    private Transform myTransform;
    private GameObject myGameObject;

    private Animation bossAni;

    List<Material> matList = new List<Material>();

    private RaidBossSound raidBossSound;
    private RaidBossSkill raidBossSkill;

    string preAniName = string.Empty;
    // Use this for initialization
    void Awake()
    {
        foreach (Renderer render in GetComponentsInChildren<Renderer>())
        {
            matList.Add(render.material);
        }

        foreach (Material mat in matList)
        {
            mat.SetColor("_Damage_Color", Color.black);
        }

        myTransform = transform;
        myGameObject = gameObject;
        raidBossSound = GetComponent<RaidBossSound>();
        raidBossSkill = GetComponent<RaidBossSkill>();

        bossAni = myGameObject.animation;
        // Idle sits on layer -1, so any clip that AnimationPlay puts on layer 0 takes precedence
        // over it.
        bossAni["Idle"].layer = -1;
        bossAni.Play("Idle");
    }

    public void Dmg(FriendData fd)
    {
        // Stopping by name first makes a rapid second hit restart the flash from black.
        StopCoroutine("DmgBlink");
        StartCoroutine("DmgBlink");
    }

    IEnumerator DmgBlink()
    {
        foreach (Material mat in matList)
        {
            mat.SetColor("_Damage_Color", Color.black);
        }

        float color = 0f;
        int phase = 0;

        while (true)
        {
            switch (phase)
            {
                case 0:
                    // At 15 units per second, a 60 fps frame moves the color by about 0.25. It
                    // passes 1 after five frames and drops below 0 six frames later.
                    color += 15.0f * Time.deltaTime;
                    if (color > 1.0f)
                    {
                        phase = 1;
                    }
                    break;
                case 1:
                    color -= 15.0f * Time.deltaTime;
                    if (color < 0.0f)
                    {
                        foreach (Material mat in matList)
                        {
                            mat.SetColor("_Damage_Color", Color.black);
                        }

                        yield break;
                    }
                    break;
            }

            foreach (Material mat in matList)
            {
                mat.SetColor("_Damage_Color", new Color(color, color, color));
            }

            yield return null;
        }
    }

    public void AnimationPlay(string aniName)
    {
        if (!aniName.Equals("Die") && bossAni[aniName] != null)
        {
            float length = bossAni[aniName].length;
            // The camera event runs for one second less than the clip.
            CameraEffect.PlayRaidCameraEvent(new Vector3(10, 180, 0), 12, length - 1f);
        }

        if (bossAni[aniName] != null)
        {
            // The previous clip and the skill tied to it are stopped before the new one starts.
            // preAniName changes only when the requested clip exists.
            if (preAniName != string.Empty)
            {
                bossAni.Stop(preAniName);

                if (raidBossSkill != null)
                {
                    raidBossSkill.Stop(preAniName);
                }
            }

            preAniName = aniName;

            bossAni[aniName].layer = 0;
            bossAni.Play(aniName);

            StartCoroutine(raidBossSound.PlaySound(aniName));
        }
        else
        {
            Constants.Log("해당하는 애니메이션이 없음: ", aniName);
        }
    }

    public void Die()
    {
        StopAnimation();
        // Die is excluded from the camera event, and all clips are stopped first so it plays
        // alone.
        AnimationPlay("Die");
    }

    public void Appear()
    {
        AnimationPlay("Appear");
    }

    public void StopAnimation()
    {
        bossAni.Stop();
    }
}
