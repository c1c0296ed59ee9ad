/*
 * Plays and caches the game's audio through one looping background-music AudioSource and one
 * AudioSource shared by voice lines and one-shot effects, plus extra looping sources and
 * per-GameObject ManagedEffectSound components. Clips are loaded by name through
 * BundlePatchManager the first time they are used and kept in dictionaries, so later plays reuse
 * them. The volume setters clamp their value, push it to every live source and switch into the
 * muted state at zero. Leaving BGM mute replays the last requested track, using the remembered
 * name and loader kind. On scene load, town scenes drop the effect and voice caches and a
 * scene-name switch picks the BGM, while static methods play built-in Resources clips on the main
 * camera without an instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.GameSystem.Manager;
using Script.Data.Enum;

public class SoundManager : MonoBehaviour {
	#region Singleton
	
	private static SoundManager instance;
	
	/// <summary>
	/// The instance.
	/// </summary>
    public static SoundManager Instance
    {
		 get
		{
			
			// Looks up an existing SoundManager in the scene only when none is cached; it never
			// creates one, so it yields null when the scene has none.
			if(instance == null) 
			{ 
				instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;

			} 
			return instance; 
		}
	}



    /// <summary>
    /// Raises the application quit event.
    /// </summary>
    void OnApplicationQuit()
	{
		// Clears the cached reference so a later getter call searches the scene again instead of
		// returning this instance.
		instance = null;
	}
	
	
	#endregion
	
	
	/// <summary>
	/// Created in Awake, so BGMVolume, the BGM play methods and muting need Awake to have run
	/// first.
	/// </summary>
	private AudioSource bgmAudioSource;
	/// <summary>
	/// Carries both voice clips (as its clip) and delayed effects (through PlayOneShot), and its
	/// volume is what EffectVolume reports.
	/// </summary>
	private AudioSource voiceAudioSource;
	
    // 몬스터 사운드 데이터
    [System.Serializable]
    public class MonsterSoundData
    {
        [TooltipCustomAttribute("몬스터 그룹 이름", "몬스터 그룹 이름입니다.")]
        public string MonsterGroupName;

        /// <summary>
        /// One serialized entry per monster group; each EffectType pairs a sound kind with a list
        /// of clip paths.
        /// </summary>
        [System.Serializable]
        public class EffectType
        {
            [TooltipCustomAttribute("사운드 타입", "사운드 타입입니다.", typeof(SoundManager.MonsterSoundData.EffectType.E_SoundType))]
            public E_SoundType SoundType;

            public enum E_SoundType
            {
                NONE,
                Atk,
                Dmg,
                Die,
                Down,
                AtkReady,
            }
            public List<string> SoundPathList;
        }

        public List<EffectType> EffectTypeList;
    }

    public List<MonsterSoundData> MonsterSoundDataList = new List<MonsterSoundData>();

    private bool isMuteBGM;
	private bool isMuteEffect;
	
	/// <summary>
	/// Keyed by the path relative to Public/Sound/; shared by PlayEffect, PlayEffectLoop, managed
	/// effects and the BGM lookup in addBGM.
	/// </summary>
	private Dictionary< string , AudioClip >		effectSoundDic = new Dictionary<string , AudioClip>();
	/// <summary>
	/// A name can loop on several sources at once; the list acts first-in first-out, since
	/// StopEffectLoop removes index 0.
	/// </summary>
	private Dictionary< string , List< AudioSource > > 	effectSoundLoopSourceDic = new Dictionary<string , List< AudioSource >>();
	
	/// <summary>
	/// Keyed by the path relative to Public/Sound/Voice/.
	/// </summary>
	private Dictionary< string , AudioClip >		voiceDic = new Dictionary<string , AudioClip>();

    // 오브젝트타입사운드
    private Dictionary<GameObject, ManagedEffectSound> manageSoundDic = new Dictionary< GameObject, ManagedEffectSound>();


    /// <summary>
    /// Gets or sets the BGM volume.
    /// </summary>
    /// <value>The bg m volume.</value>
    public float BGMVolume
    {
        get
        {
            return bgmAudioSource.volume;
        }

        set
        {
            // Clamps into 0..1, e.g. 1.4 becomes 1 and -0.2 becomes 0.
            value = Mathf.Clamp01(value);
            bgmAudioSource.volume = value;

            // Zero stops the BGM and clears its clip; any nonzero value while muted unmutes, which
            // restarts the remembered track from the start.
            if (value == 0)
                MuteBGM(true);
            else if (isMuteBGM)
                MuteBGM(false);

        }
    }

    /// <summary>
    /// Gets or sets the effect volume.
    /// </summary>
    /// <value>The effect volume.</value>
    public float EffectVolume
    {
        get
        {
            return voiceAudioSource.volume;
        }

        set
        {
            value = Mathf.Clamp01(value);
            voiceAudioSource.volume = value;

            // Destroyed sources compare equal to null under Unity's overloaded operator; they are
            // gathered here and removed after the inner loop, because a list cannot be changed
            // while it is being enumerated.
            List<AudioSource> saveList = new List<AudioSource>();

            // 루프 사운드 볼륨 세팅
            foreach (KeyValuePair<string, List<AudioSource>> pair in effectSoundLoopSourceDic)
            {
                foreach (AudioSource audioSource in pair.Value)
                {
                    if (audioSource != null)
                        audioSource.volume = value;
                    else
                        saveList.Add(audioSource);
                }

                foreach (AudioSource saveSource in saveList)
                {
                    pair.Value.Remove(saveSource);
                }

                // The same scratch list is reused for each key.
                saveList.Clear();
            }

            // 오브젝트타입사운드 볼륨 세팅
            foreach (KeyValuePair<GameObject, ManagedEffectSound> pair in manageSoundDic)
            {
                // Managed components get the same volume as the loop sources.
                pair.Value.Volume = value;
            }

            // Zero calls MuteEffect(true), which destroys loop sources and managed components, so
            // raising the volume again does not bring those sounds back.
            if (value == 0)
                MuteEffect(true);
            else if (isMuteEffect)
                MuteEffect(false);

        }
    }


    /// <summary>
    /// Awake this instance.
    /// </summary>
	void Awake()
	{
		// The first instance claims the static slot; a later one destroys its whole root hierarchy
		// and returns before adding any AudioSource.
		if(instance == null) 
		{	
			instance = this;		
		}
		else if( instance != this )
		{
			Destroy(transform.root.gameObject);
			return ;
		}

        // BGM용 AudioSource
		this.bgmAudioSource = this.gameObject.AddComponent<AudioSource>();
		// BGM is started explicitly and repeats until stopped or muted.
		this.bgmAudioSource.playOnAwake = false;
		this.bgmAudioSource.loop = true;
		
		// 일반 SE용 AudioSource
		this.voiceAudioSource = this.gameObject.AddComponent<AudioSource>();
		this.voiceAudioSource.playOnAwake = false;
		this.voiceAudioSource.loop = false;
		
		// These setters dereference both sources, so they must run after both AddComponent calls.
		BGMVolume = NonCreateSingleton<OptionManager>.Instance.BGMVolume; 
		EffectVolume = NonCreateSingleton<OptionManager>.Instance.EffectVolume; 
	}
	
	#region PlayVoice

    /// <summary>
    /// 보이스 재생.
    /// </summary>
    /// <param name="soundName">Sound name.</param>
	public void PlayVoice(string soundName)
	{
		// While muted, nothing is loaded or played and no error is logged.
		if(isMuteEffect)
			return;
		
		bool success = true;
		
		// The first request loads and caches the clip; later requests use the cache.
		if(voiceDic.ContainsKey(soundName) == false)
		{
			success = addVoice(soundName);
		}

		if(success == true)
		{
			// A single source means a new voice line cuts off the one already playing.
			voiceAudioSource.clip = voiceDic[soundName];
			voiceAudioSource.Play();
		}
		else
		{
			Constants.LogError( "파일이 존재하지 않습니다: ", soundName );
		}
	}

    #endregion



    #region PlayBgm

    /// <summary>
    /// BGM 재생.
    /// </summary>
    /// <param name="soundName">Sound name.</param>
    public void PlayBgm(string soundName)
    {
        // Name and loader kind are stored even when muted so MuteBGM(false) can start this track
        // later.
        playedBGMName = soundName;
        playedBGMNative = false;

        if (isMuteBGM) 
		    return;
		
		bool success = true;

        // Each call runs the loader again; addBGM reuses an already cached effect clip but does
        // not cache what it loads.
        success = addBGM(soundName);
		
		if(success == true)
		{
			bgmAudioSource.Play();
            Constants.Log(soundName);
        }
		else
		{
			Constants.LogError( "파일이 존재하지 않습니다: ", soundName );
		}
	}


    /// <summary>
    /// Same flow as PlayBgm, but the clip comes from Resources under Inside/Sound/BGM/.
    /// </summary>
    public void PlayBgmNative(string soundName)
    {
        playedBGMName = soundName;
        playedBGMNative = true;

        if (isMuteBGM)
            return;

        bool success = true;


        success = addNativeBGM_(soundName);

        if (success == true)
        {
            bgmAudioSource.Play();
        }
        else
        {
            Constants.LogError("파일이 존재하지 않습니다: ", soundName);
        }
    }

    #endregion

    #region PlayEffect

    /// <summary>
    /// Sfx 재생.
    /// </summary>
    /// <param name="soundName">Sound name.</param>
    public void PlayEffect(string soundName, float delayTime = 0)
    {
        if (isMuteEffect)
            return;

        bool success = true;

        if (effectSoundDic.ContainsKey(soundName) == false)
        {
            success = addEffect(soundName);
        }

        if (success == true)
        {
            // The clip is captured now, so clearing the cache before the delay ends does not
            // cancel it; overlapping calls each play.
            StartCoroutine(playDealyEffect(delayTime, effectSoundDic[soundName]));
        }
        else
        {
            Constants.LogError("파일이 존재하지 않습니다: ", soundName);
        }
    }


	public void PlayEffect( E_SoundPath soundPath, float delayTime = 0 )
	{
		if(isMuteEffect)
			return;
		
		// The enum is turned into a path, after which the flow matches the string overload.
		string path = SoundPath.GetPath( soundPath );
		
		bool success = true;
		
		if(effectSoundDic.ContainsKey(path) == false)
		{
			success = addEffect(path);
		}
		
		if(success == true)
		{
			StartCoroutine(playDealyEffect(delayTime, effectSoundDic[path]));
		}
		else
		{
			Constants.LogError( "파일이 존재하지 않습니다: ", path );
		}
	}

	
	public void PlayEffectLoop(string soundName)
	{
		if(isMuteEffect)
		    return;
		
		bool success = true;
		
		if(effectSoundDic.ContainsKey(soundName) == false)
		{
			success = addEffect(soundName);
		}
		
		if(success == true)
		{
			// Every call adds another looping source, so calling twice for one name gives two
			// sources; the newest is the last in the list and is the one started.
			addEffectLoop(soundName);
			effectSoundLoopSourceDic[soundName][effectSoundLoopSourceDic[soundName].Count - 1].Play();
		}
		else
		{
			Constants.LogError( "파일이 존재하지 않습니다: ", soundName );
		}
	}
	
	public void StopEffectLoop(string soundName)
	{
		// An unknown name does nothing.
		if(effectSoundLoopSourceDic.ContainsKey(soundName))
		{
			if(effectSoundLoopSourceDic[soundName].Count > 0)
			{
				// Stops and destroys the oldest source for this name; the key is dropped once its
				// list is empty.
				effectSoundLoopSourceDic[soundName][0].Stop();
				Destroy(effectSoundLoopSourceDic[soundName][0]);
				
				effectSoundLoopSourceDic[soundName].RemoveAt(0);
			}
			
			if(effectSoundLoopSourceDic[soundName].Count == 0)
			{
				effectSoundLoopSourceDic.Remove(soundName);
			}
		}
	}

    #endregion

    /// <summary>
    /// Stops the bgm.
    /// </summary>
	public void StopBgm()
	{
        // After Stop, a later Play starts the clip from its beginning, unlike PauseBGM.
        bgmAudioSource.Stop();
	}
	
	
	/// <summary>
    /// Pauses the BGM.
    /// </summary>
    /// <param name="isPause">If set to <c>true</c> is pause.</param>
	public void PauseBGM(bool isPause)
	{
		if(isPause)
		{
			bgmAudioSource.Pause();
		}
		else
		{
			// Play resumes a paused clip from where it stopped, or starts it if it was not paused.
			bgmAudioSource.Play();
		}
	}
	
	
	/// <summary>
	/// Mutes the BGM.
	/// </summary>
	/// <param name="isMute">If set to <c>true</c> is mute.</param>
	public void MuteBGM(bool isMute)
	{
		this.isMuteBGM = isMute;
		
		if(isMuteBGM)
		{
			muteBGM();
		}
		else
		{
			// Picks the loader that matches how the track was last requested, so native tracks
			// come back from Resources.
			if (playedBGMNative)
				PlayBgmNative(playedBGMName);
			else
				PlayBgm(playedBGMName);
		}
	}
	
	/// <summary>
	/// Mutes the effect.
	/// </summary>
	/// <param name="isMute">If set to <c>true</c> is mute.</param>
	public void MuteEffect(bool isMute)
	{
		this.isMuteEffect = isMute;
		
		if(isMuteEffect)
		{
			// Muting empties the caches, so the next play of each sound loads it again; unmuting
			// only clears the flag.
			resetEffectSound();
			resetVoiceSound();
		}
	}

    public void AddManagedEffect(GameObject go, string soundName)
    {
        if (go == null || string.IsNullOrEmpty(soundName))
            return;

        AudioClip clip = null;

        // 사운드 로드
        // 이미 불러왔다면 그 사운드 재활용
        if (effectSoundDic.ContainsKey(soundName) == false)
        {
            if (addEffect(soundName))
            {
                clip = effectSoundDic[soundName];
            }
        }
        else
        {
            clip = effectSoundDic[soundName];
        }

        // A GameObject gets one ManagedEffectSound, registered on its first sound; later sounds
        // are added to that same component.
        if (manageSoundDic.ContainsKey(go) == false)
        {
            ManagedEffectSound managedSound = go.GetComponent<ManagedEffectSound>();

            managedSound = go.AddComponent<ManagedEffectSound>();
            manageSoundDic.Add(go, managedSound);
        }

        // The current EffectVolume is passed so new sounds match the other effect sources.
        manageSoundDic[go].AddSound(soundName, clip, EffectVolume);
    }

    public void RemoveManagedEffect(GameObject go)
    {
        if (go == null)
            return;

        if (manageSoundDic.ContainsKey(go))
        {
            // Only the dictionary entry is removed; the component stays on the GameObject.
            manageSoundDic.Remove(go);
        }
    }

    /// <summary>
    /// 인스턴스매니지드 타입 사운드를 플레이 합니다.
    /// </summary>
    public void PlayManagedEffect(GameObject go, string soundName, bool loop = false)
    {
        if (go == null || string.IsNullOrEmpty(soundName))
            return;

        if (manageSoundDic.ContainsKey(go) == false)
        {
            // 사운드를 그때 그때 등록시키면 로드타임에 딜레이 발생할 가능성이 있습니다
            AddManagedEffect(go, soundName);
        }

        // Registration happens even while muted; only playback is skipped.
        if (isMuteEffect)
            return;

        manageSoundDic[go].Play(soundName, loop);
    }

    public void StopManagedEffect(GameObject go, string soundName)
    {
        if (go == null || string.IsNullOrEmpty(soundName))
            return;

        if (manageSoundDic.ContainsKey(go))
        {
            manageSoundDic[go].Stop(soundName);
        }
    }

    public void StopAllManagedEffect(GameObject go)
    {
        if (go == null)
            return;

        if (manageSoundDic.ContainsKey(go))
        {
            manageSoundDic[go].StopAll();
        }
    }

    #region private
    public void PlayTownBGM()
	{
		PlayBgm("BGM/BGM_Town_01");
	}
	void muteBGM()
	{
        StopBgm();
        bgmAudioSource.clip = null;
    }
    
    bool addEffect(string soundName)
	{
		// Only a successful load is cached; Dictionary.Add throws on a duplicate key, so callers
		// check ContainsKey first.
		AudioClip clip = Singleton<BundlePatchManager>.Instance.ResourcesLoad<AudioClip>( "Public/Sound/" + soundName );
		
		if(clip != null)
		{
			effectSoundDic.Add(soundName, clip);
			return true;
		}
		else
		{
			return false;
		}
	}

	void addEffectLoop(string soundName)
	{
		if(effectSoundLoopSourceDic.ContainsKey(soundName) == false)
		{
			effectSoundLoopSourceDic.Add(soundName, new List< AudioSource >());
		}
		
		// Loop sources live on this GameObject and repeat until StopEffectLoop or resetEffectSound
		// removes them.
		AudioSource addAudioSource = this.gameObject.AddComponent<AudioSource>();
		addAudioSource.loop = true;
		addAudioSource.playOnAwake = false;
		addAudioSource.clip = effectSoundDic[soundName];
			
		effectSoundLoopSourceDic[soundName].Add(addAudioSource);
    }
    
    bool addBGM(string soundName)
	{
		AudioClip clip = null;
		
		// Reuses a clip already cached as an effect under the same name, otherwise loads it
		// without caching.
		if(effectSoundDic.ContainsKey(soundName))
		{
			clip = effectSoundDic[soundName];
		}
		else
		{
			clip = Singleton<BundlePatchManager>.Instance.ResourcesLoad<AudioClip>( "Public/Sound/" + soundName );
		}
		
		if(clip != null)
		{
			bgmAudioSource.clip = clip;
			return true;
		}
		else
		{
			return false;
		}
	}

    bool addNativeBGM_(string soundName)
    {
        AudioClip clip = addNativeBGM(soundName);

        if (clip != null)
        {
            bgmAudioSource.clip = clip;
            return true;
        }
        else
        {
            return false;
        }
    }

    bool addVoice(string soundName)
	{
        AudioClip voiceClip = Singleton<BundlePatchManager>.Instance.ResourcesLoad<AudioClip>( "Public/Sound/Voice/" + soundName );
		
		if(voiceClip != null)
		{
			// PlayVoice checks the key first, since Add would throw on a duplicate.
			voiceDic.Add(soundName, voiceClip);
			voiceAudioSource.clip = voiceClip;
			return true;
		}
		else
		{
			return false;
		}
	}
	
	
	void resetEffectSound()
	{
		// Only the AudioSource components are destroyed; the dictionary is cleared below.
		foreach(KeyValuePair<string, List< AudioSource > > pair in effectSoundLoopSourceDic)
		{
			foreach(AudioSource audioSource in pair.Value)
			{
				if(audioSource != null)
					Destroy(audioSource);
			}
		}
		
        // Destroying the component leaves its GameObject in place.
        foreach(KeyValuePair<GameObject, ManagedEffectSound> pair in manageSoundDic)
        {
            Destroy(pair.Value);
        }

        manageSoundDic.Clear();
		
		effectSoundLoopSourceDic.Clear();
		effectSoundDic.Clear();
	}
	
	void resetVoiceSound()
	{
		voiceAudioSource.Stop();
		voiceAudioSource.clip = null;
		
		voiceDic.Clear();
	}
	#endregion
	
	
	void OnLevelWasLoaded(int level)
	{	
		// Town scenes drop the effect and voice caches before the BGM is chosen.
		if( LoadingManager.LevelIsTown )
		{
			resetEffectSound();
			resetVoiceSound();
		}

        // A scene name not listed here keeps whatever BGM is already playing.
        switch (LoadingManager.loadedLevelName)
        {
            case "Town_Destroyed":
            case "Town":
                {
                    PlayTownBGM();
                    break;
                }
            case "Char_Create":
                {
                    PlayBgm( "BGM/BGM_Char_Create_01" );
                    break;
                }
            case "Ch01_S00":
                {
                    PlayBgm("BGMChapter/Ch01/BGM_Ch01_01");
                    break;
                }
                case "league_set":
                {
                    PlayBgm("BGM/BGM_League_01");
                    break;
                }
        }
    }


    /// <summary>
    /// Written by PlayBgm and PlayBgmNative and read when BGM mute is turned off.
    /// </summary>
    string playedBGMName = string.Empty;
    bool playedBGMNative = false;
    
    IEnumerator playDealyEffect( float time, AudioClip clip )
	{
		// Even with time 0 the clip plays only after the coroutine resumes, not within the calling
		// statement.
		yield return new WaitForSeconds( time );
		voiceAudioSource.PlayOneShot( clip );
	}
	
	/// <summary>
	/// Plays the bg m native.
	/// </summary>
	/// <returns>The bg m native.</returns>
	/// <param name="soundName">Sound name.</param>
	public static void PlayBgmNativeS( string soundName )
    {

		AudioSource source;
		
		// Needs no instance; the source is attached to the object tagged MainCamera, and a
		// destroyed source compares equal to null, so a new one is attached after it is gone.
		if( bgmSource == null )
		{
			source = UnityEngine.GameObject.FindWithTag("MainCamera").AddComponent< AudioSource >();
			bgmSource = source;
		}

        if (bgmSource == null)
        {
            return;
        }
		
	    AudioClip clip = addNativeBGM(soundName);
		
		if(clip == null)
		{
			return;
		}
		
		// Volume is read from PlayerPrefs under the enum member's name, defaulting to 1 when the
		// key is missing.
		bgmSource.volume = PlayerPrefs.GetFloat( OptionManager.Mode.BGMVolume.ToString(), 1.0f );
		
		bgmSource.clip = clip;
		bgmSource.Play();
		// Loop set after Play still applies to the clip now playing.
		bgmSource.loop = true;
	}
	
	
	/// <summary>
	/// Plays the effect native.
	/// </summary>
	/// <returns>The effect native.</returns>
	/// <param name="soundName">Sound name.</param>
	public static void PlayEffectNativeS( string soundName )
    {

        // Same lazy attachment as PlayBgmNativeS, kept in a separate static field.
        if (effectSource == null)
        {
            effectSource = UnityEngine.GameObject.FindWithTag("MainCamera").AddComponent<AudioSource>();
        }

		if(effectSource == null)
			return ;

		AudioClip clip = addNativeEffect( soundName );
        if (clip == null)
        {
            return;
        }

        // One-shots on this source can overlap, each at the volume set here.
        effectSource.volume = PlayerPrefs.GetFloat( OptionManager.Mode.EffectVolume.ToString(), 1.0f );
		effectSource.PlayOneShot( clip );
	}
	
	
	/// <summary>
	/// Adds the native effect.
	/// </summary>
	/// <returns>The native effect.</returns>
	/// <param name="soundName">Sound name.</param>
	static AudioClip addNativeEffect( string soundName )
	{
		// Resources.Load returns null for a missing asset, and the as cast also yields null when
		// the asset is not an AudioClip.
		AudioClip effectClip = Resources.Load( "Inside/Sound/Effect/" + soundName, typeof(AudioClip) ) as AudioClip;
		
		return effectClip;
	}
	
	
	/// <summary>
	/// Adds the native BG.
	/// </summary>
	/// <returns>The native BG.</returns>
	/// <param name="soundName">Sound name.</param>
	static AudioClip addNativeBGM( string soundName )
	{
		AudioClip effectClip = Resources.Load( "Inside/Sound/BGM/" + soundName, typeof(AudioClip) ) as AudioClip;
		
		return effectClip;
	}
	
	
	/// <summary>
	/// The bgm source.
	/// </summary>
	static AudioSource bgmSource;
	
	/// <summary>
	/// The effect source.
	/// </summary>
	static AudioSource effectSource;
}
