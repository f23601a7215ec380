// Stand-in for DOTween (DG.Tweening): a small real tween runner on scaled time, stepped once a frame
// by the engine loop. Sequences (Append, AppendInterval, AppendCallback, SetLoops, OnComplete, Kill),
// DOTween.To and Transform.DOLocalMoveY. Not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal int loops = 1;
        internal TweenCallback onComplete;
        internal bool killed;
        internal bool nested;
        private float position;
        private int completedLoops;

        internal abstract float Duration { get; }

        /// <summary>
        /// Kill(true) here only calls onComplete and leaves the target where it is, unlike DOTween,
        /// which first moves the tween to its end values.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (killed) return;
            killed = true;
            if (complete) onComplete?.Invoke();
        }

        // Moves the tween on by dt seconds; false once it has finished or been killed.
        internal bool Advance(float dt)
        {
            while (!killed)
            {
                float duration = Duration;
                float end = position + dt;
                if (end < duration)
                {
                    Render(position, end);
                    position = end;
                    return true;
                }
                Render(position, duration);
                dt = end - duration;
                position = 0f;
                completedLoops++;
                if (killed) return false;
                if (loops >= 0 && completedLoops >= loops)
                {
                    killed = true;
                    onComplete?.Invoke();
                    return false;
                }
                if (duration <= 0f) return true;
            }
            return false;
        }

        // Plays the part of one loop between from and to.
        internal abstract void Render(float from, float to);
    }

    public class Tweener : Tween
    {
        private readonly float duration;
        private readonly Action start;
        private readonly Action<float> apply;
        private bool started;

        internal Tweener(float duration, Action start, Action<float> apply)
        {
            this.duration = duration;
            this.start = start;
            this.apply = apply;
        }

        internal override float Duration => duration;

        internal override void Render(float from, float to)
        {
            if (!started)
            {
                started = true;
                start();
            }
            float t = duration <= 0f ? 1f : to / duration;
            apply(1f - (1f - t) * (1f - t));
        }
    }

    public class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, object>> items = new List<KeyValuePair<float, object>>();
        private float duration;

        internal override float Duration => duration;

        /// <summary>
        /// A tween appended here plays a single loop and never calls its own OnComplete, unlike
        /// DOTween, where a nested tween's loops and callbacks still run.
        /// </summary>
        public Sequence Append(Tween t)
        {
            t.nested = true;
            items.Add(new KeyValuePair<float, object>(duration, t));
            duration += t.Duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new KeyValuePair<float, object>(duration, callback));
            return this;
        }

        internal override void Render(float from, float to)
        {
            foreach (KeyValuePair<float, object> item in items.ToArray())
            {
                if (killed) return;
                float at = item.Key;
                if (item.Value is TweenCallback callback)
                {
                    if ((at > from || (from == 0f && at == 0f)) && at <= to) callback();
                }
                else if (item.Value is Tween t && to >= at && from <= at + t.Duration)
                {
                    t.Render(Math.Max(0f, from - at), Math.Min(t.Duration, to - at));
                }
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> running = new List<Tween>();

        static DOTween()
        {
            EngineLoop.Frame += Update;
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static int KillAll(bool complete = false)
        {
            int count = running.Count;
            foreach (Tween t in running.ToArray()) t.Kill(complete);
            running.Clear();
            return count;
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color from = default(Color);
            return Add(new Tweener(duration, () => from = getter(), t => setter(Color.Lerp(from, endValue, t))));
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            running.Add(tween);
            return tween;
        }

        private static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in running.ToArray())
            {
                if (t.nested || t.killed)
                {
                    continue;
                }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogWarning("DOTween: a tween stopped: " + e.Message);
                }
            }
            running.RemoveAll(t => t.nested || t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(duration, () => from = target.localPosition.y, t =>
            {
                Vector3 p = target.localPosition;
                p.y = Mathf.Lerp(from, endValue, t);
                target.localPosition = p;
            }));
        }
    }
}
