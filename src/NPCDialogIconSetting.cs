/*
 * Plays the icon's disappear animation, waits each frame until it stops playing, then deactivates
 * the object.
 */
using UnityEngine;
using System.Collections;

public class NPCDialogIconSetting : MonoBehaviour
{
    public IEnumerator EndDialogIcon()
    {
        gameObject.animation.Play("Npc Dialog Icon Disappear");
        while (gameObject.animation.isPlaying)
            yield return null;

        gameObject.SetActive(false);
    }
}
