using System.Collections;
using UnityEngine;

/// <summary>
/// A piece of a blocking wall: it plays its appear clip when shown and its disappear clip before
/// it goes away.
/// </summary>
public class BlockWallAni : MonoBehaviour
{
    [SerializeField]
    private string appearClip = "Appear";
    [SerializeField]
    private string disappearClip = "Disappear";

    public void SetActive(bool isActive)
    {
        StopAllCoroutines();
        gameObject.SetActive(isActive);
        if (isActive)
            play(appearClip);
    }

    /// <summary>
    /// Hides the wall once its disappear clip has played (at once without one).
    /// </summary>
    public void Disapper()
    {
        if (gameObject.activeInHierarchy == false)
            return;

        if (play(disappearClip))
            StartCoroutine(hideAfterClip());
        else
            gameObject.SetActive(false);
    }

    private bool play(string clip)
    {
        Animation ani = GetComponent<Animation>();
        if (ani == null || ani[clip] == null)
            return false;
        ani.Play(clip);
        return true;
    }

    private IEnumerator hideAfterClip()
    {
        Animation ani = GetComponent<Animation>();
        while (ani != null && ani.IsPlaying(disappearClip))
            yield return null;
        gameObject.SetActive(false);
    }
}
