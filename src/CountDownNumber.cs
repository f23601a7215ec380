using UnityEngine;

public delegate void CountDownEvent(int value);

/// <summary>
/// Calls back count-1, count-2 ... 0, one value every interval. A clock made with ignoreTimeScale
/// keeps counting while Time.timeScale is 0, as the start and save-me countdowns need.
/// </summary>
public class CountDownNumber : MonoBehaviour
{
    private bool ignoreTimeScale;
    private bool counting;
    private bool paused;
    private float interval;
    private float elapsed;
    private int remaining;
    private CountDownEvent callback;

    public static CountDownNumber CreateClockInstance(bool ignoreTimeScale)
    {
        CountDownNumber clock = new GameObject("[CountDownNumber]").AddComponent<CountDownNumber>();
        clock.ignoreTimeScale = ignoreTimeScale;
        return clock;
    }

    public void StartCount(float interval, int count, CountDownEvent callback)
    {
        this.interval = interval;
        this.callback = callback;
        remaining = count;
        elapsed = 0;
        paused = false;
        counting = count > 0;
    }

    public void StopCount()
    {
        counting = false;
    }

    public void PauseCount()
    {
        paused = true;
    }

    public void ResumeCount()
    {
        paused = false;
    }

    public bool IsCounting
    {
        get { return counting; }
    }

    private void Update()
    {
        if (!counting || paused)
        {
            return;
        }
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (elapsed < interval)
        {
            return;
        }
        elapsed -= interval;
        remaining--;
        // Cleared before the callback, which may start a new count on this clock.
        if (remaining <= 0)
        {
            counting = false;
        }
        callback(remaining);
    }
}
