using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects and music by clip name, loading the clips from Resources. Music loops on a
/// source of its own, a one-shot effect plays on the effects source, and a looping effect gets a
/// source that StopSfx stops. While everything is muted, no effect starts.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager mInstance;
    private static bool isMuteAll;
    private AudioSource musicSource;
    private AudioSource sfxSource;
    private readonly Dictionary<string, AudioSource> loopingSources = new Dictionary<string, AudioSource>();

    public static SoundManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("[SoundManager]");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<SoundManager>();
            }
            return mInstance;
        }
    }

    public static bool IsMuteAll
    {
        get { return isMuteAll; }
    }

    public static void ToggleAll()
    {
        isMuteAll = !isMuteAll;
    }

    private void Awake()
    {
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        sfxSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySfx(string clipName)
    {
        PlaySfx(clipName, false);
    }

    public void PlaySfx(string clipName, bool loop)
    {
        if (isMuteAll)
        {
            return;
        }
        if (!loop)
        {
            sfxSource.PlayOneShot(Resources.Load<AudioClip>(clipName));
            return;
        }
        AudioSource source;
        if (!loopingSources.TryGetValue(clipName, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>(clipName);
            source.loop = true;
            loopingSources[clipName] = source;
        }
        if (!source.isPlaying)
        {
            source.Play();
        }
    }

    public void StopSfx(string clipName)
    {
        AudioSource source;
        if (loopingSources.TryGetValue(clipName, out source))
        {
            source.Stop();
        }
    }

    public void PlayMusic(string clipName)
    {
        musicSource.clip = Resources.Load<AudioClip>(clipName);
        musicSource.Play();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }
}
