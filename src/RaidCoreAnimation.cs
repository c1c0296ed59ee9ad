/*
 * Drives the Animation component of a raid core monster. Awake starts Idle on layer -1.
 * AnimationPlay puts any requested clip on layer 0, so that clip takes precedence over Idle. Die
 * and Hide stop all clips, play their own clip and start aniEndCheck, which destroys the game
 * object once that clip is no longer playing. Both also ask RaidManager to remove this core's buff
 * when CoreBuffType is not None. RaidManager sets CoreBuffType when it spawns the core.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaidCoreAnimation : MonoBehaviour
{
    public enum E_CoreBuffType : byte
    {
        None = 0,
        Invincible,
        Healing
    }

    /// <summary>
    /// Read by Die and Hide to decide which buff RaidManager removes; None removes nothing.
    /// </summary>
    public E_CoreBuffType CoreBuffType;

    private Transform myTransform;
    private GameObject myGameObject;
    private Animation bossAni;
    private List<Material> matList = new List<Material>();

    private void Awake()
    {
        myTransform = transform;
        myGameObject = gameObject;
        bossAni = myGameObject.animation;

        bossAni["Idle"].layer = -1;
        bossAni.Play("Idle");
    }

    public void Dmg(FriendData fd) // 피격
    {
        AnimationPlay("Dmg");
    }

    /// <summary>
    /// 애니메이션 플레이(특정한 이름의 애니메이션만 돈다)
    /// </summary>
    public void AnimationPlay(string aniName)
    {
        // An unknown clip name is logged instead of throwing, so callers can pass any pattern's
        // clip name.
        if (bossAni[aniName] != null)
        {
            bossAni[aniName].layer = 0;
            bossAni.Play(aniName);
        }
        else
        {
            Constants.Log("해당하는 애니메이션이 없음: ", aniName);
        }
    }

    public void Die()
    {
        StopAnimation();
        AnimationPlay("Die");
        // Started by name with one string argument, which is the form StartCoroutine(string,
        // object) accepts.
        StartCoroutine("aniEndCheck", "Die");

        if (CoreBuffType != E_CoreBuffType.None)
        {
            RaidManager.Instance.RemoveCoreBuff(CoreBuffType);
        }
    }

    public void Hide()
    {
        StopAnimation();
        AnimationPlay("Hide");
        StartCoroutine("aniEndCheck", "Hide");

        if (CoreBuffType != E_CoreBuffType.None)
        {
            RaidManager.Instance.RemoveCoreBuff(CoreBuffType);
        }
    }

    public void Appear()
    {
        AnimationPlay("Appear");
    }

    public void StopAnimation()
    {
        bossAni.Stop();
    }

    private IEnumerator aniEndCheck(string aniName)
    {
        // Polls once per frame; the object is destroyed on the first frame the clip is not
        // playing.
        while (bossAni.IsPlaying(aniName))
        {
            yield return null;
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Flashes every material in matList. The colour rises from 0 at 15 units per second until it
    /// passes 1, then falls until it goes below 0, and is then reset to black. Each half takes
    /// about 1/15 s.
    /// </summary>
    private IEnumerator DmgBlink()
    {
        foreach (Material mat in matList)
        {
            mat.SetColor("_Color", Color.black);
        }

        float color = 0.0f;
        int phase = 0;
        while (true)
        {
            switch (phase)
            {
                case 0:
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
                            mat.SetColor("_Color", Color.black);
                        }
                        yield break;
                    }
                    break;
            }
            foreach (Material mat in matList)
            {
                mat.SetColor("_Color", new Color(color, color, color));
            }

            yield return null;
        }
    }
}
