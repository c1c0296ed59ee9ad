/*
 * Keeps one AudioSource per sound name on this GameObject, all sharing one volume setting. For an
 * unknown name, Play asks SoundManager through AddManagedEffect and plays the sound only if it is
 * registered afterward. OnDestroy unregisters from SoundManager and destroys the sources.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.GameSystem.Manager;

public class ManagedEffectSound : MonoBehaviour
{
    GameObject myGameObject;
    private Dictionary<string, AudioSource> audioDic = new Dictionary<string, AudioSource>();

    private float volume = 1f;

    public float Volume
    {
        get
        {
            return volume;
        }

        set
        {
            volume = value;
            // Pushes the new volume to every existing source; sources added later keep the volume
            // passed to AddSound instead.
            foreach (KeyValuePair<string, AudioSource> audioSource in audioDic)
            {
                audioSource.Value.volume = value;
            }
        }
    }

    void Awake()
    {
        myGameObject = gameObject;
    }

    void OnDestroy()
    {
        if (SoundManager.Instance != null)
            SoundManager.Instance.RemoveManagedEffect(myGameObject);
        removeAll();
    }

    public void AddSound(string soundName, AudioClip clip, float volume)
    {        
            // A name already present is ignored, so the first clip registered under it wins.
            if (!audioDic.ContainsKey(soundName))
            {
                AudioSource addSource = myGameObject.AddComponent<AudioSource>();

                // 3D falloff: full level within 1 unit, logarithmic rolloff out to 5.
                addSource.maxDistance = 5;
                addSource.minDistance = 1;
                addSource.rolloffMode = AudioRolloffMode.Logarithmic;

                addSource.clip = clip;
                
                addSource.volume = volume;

                addSource.playOnAwake = false;

                audioDic.Add(soundName, addSource);
            }
        
    }

    /// <param name="loop"> 반복 재생할 건지 설정</param>
    public void Play(string soundName, bool loop)
    {
        if (!audioDic.ContainsKey(soundName))
        {
            SoundManager.Instance.AddManagedEffect(myGameObject, soundName);
        }

        // Checked again because the entry may have been added during the AddManagedEffect call; if
        // it was not, an error is logged.
        if (audioDic.ContainsKey(soundName))
        {
            audioDic[soundName].loop = loop;
            audioDic[soundName].Play();
        }
        else
        {
            Constants.LogError("사운드를 찾을 수 없습니다: ", soundName);
        }
    }

    public void Stop(string soundName)
    {
        if (audioDic.ContainsKey(soundName))
        {
            audioDic[soundName].Stop();
        }
    }

    /// <summary>
    /// Stops every source but keeps them for reuse, unlike removeAll.
    /// </summary>
    public void StopAll()
    {
        foreach (KeyValuePair<string, AudioSource> audioSource in audioDic)
        {
            audioSource.Value.Stop();
        }
    }

    private void removeAll()
    {
        foreach (KeyValuePair<string, AudioSource> audioSource in audioDic)
        {
            Destroy(audioSource.Value);
        }
    }
}
