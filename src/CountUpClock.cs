/*
 * Nothing counts until StartClock supplies a tick callback. From then on, Update adds scaled frame
 * time unless the clock is paused and reports each new whole second. GetFinalPauseTime formats the
 * elapsed time for the end of a match. The static Format is shared with CountDownClock.
 */
using System;
using UnityEngine;

/// <summary>
/// Counts the game time up in scaled time, so a frozen game stops it, and ticks it as "mm:ss".
/// </summary>
public class CountUpClock : MonoBehaviour
{
    private Action<string> onTick;
    private float elapsed;
    private bool paused;
    private int lastSecond = -1;

    public static CountUpClock CreateClockInstance()
    {
        return new GameObject("[CountUpClock]").AddComponent<CountUpClock>();
    }

    public void StartClock(Action<string> onTick)
    {
        this.onTick = onTick;
        elapsed = 0;
        paused = false;
        lastSecond = -1;
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public string GetFinalPauseTime()
    {
        return Format(elapsed);
    }

    private void Update()
    {
        if (onTick == null || paused)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if ((int)elapsed != lastSecond)
        {
            lastSecond = (int)elapsed;
            onTick(Format(elapsed));
        }
    }

    public static string Format(float seconds)
    {
        // Fractions are dropped before the value is split into minutes and seconds: 125.7 gives
        // 125, shown as 02:05.
        int whole = (int)seconds;
        return string.Format("{0:D2}:{1:D2}", whole / 60, whole % 60);
    }
}
