/*
 * StartCountdown arms the clock and ticks once straight away. Each frame, Update then subtracts
 * unscaled time, so the countdown keeps running while the game is frozen. Tick reports only when
 * the rounded-up second changes, using CountUpClock.Format. At zero, Update clamps the time,
 * stops, ticks "00:00" and calls onTimeout once.
 */
using System;
using UnityEngine;

/// <summary>
/// Counts minutes and seconds down in real time, ticking "mm:ss" each second and calling onTimeout at
/// zero. Pause keeps the time left.
/// </summary>
public class CountDownClock : MonoBehaviour
{
    private Action<string> onTick;
    private Action onTimeout;
    private float remaining;
    private bool running;
    private int lastSecond = -1;

    public static CountDownClock CreateClockInstance()
    {
        return new GameObject("[CountDownClock]").AddComponent<CountDownClock>();
    }

    public void StartCountdown(int minutes, int seconds, Action<string> onTick, Action onTimeout)
    {
        this.onTick = onTick;
        this.onTimeout = onTimeout;
        remaining = minutes * 60 + seconds;
        running = true;
        lastSecond = -1;
        Tick();
    }

    public void Pause()
    {
        running = false;
    }

    public void Resume()
    {
        // A countdown that has already finished stays stopped, so onTimeout cannot fire a second
        // time.
        running = remaining > 0;
    }

    private void Update()
    {
        if (!running)
        {
            return;
        }
        remaining -= Time.unscaledDeltaTime;
        if (remaining <= 0)
        {
            remaining = 0;
            running = false;
            Tick();
            onTimeout();
            return;
        }
        Tick();
    }

    private void Tick()
    {
        // Rounding up keeps 00:01 on screen until the last fraction runs out: 0.3 s left gives 1.
        int second = Mathf.CeilToInt(remaining);
        if (second != lastSecond)
        {
            lastSecond = second;
            onTick(CountUpClock.Format(second));
        }
    }
}
