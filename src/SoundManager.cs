using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects and music by clip name. The clips are blank placeholders, so playing keeps
/// only the state: which music runs, which effects loop, and whether everything is muted.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager mInstance;
    private static bool isMuteAll;
    private readonly HashSet<string> loopingSfx = new HashSet<string>();

    public string CurrentMusic { get; private set; }

    public IEnumerable<string> LoopingSfx
    {
        get { return loopingSfx; }
    }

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
        if (loop)
        {
            loopingSfx.Add(clipName);
        }
    }

    public void StopSfx(string clipName)
    {
        loopingSfx.Remove(clipName);
    }

    public void PlayMusic(string clipName)
    {
        CurrentMusic = clipName;
    }

    public void StopMusic()
    {
        CurrentMusic = null;
    }
}
