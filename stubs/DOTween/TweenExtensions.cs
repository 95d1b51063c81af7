// Stand-in for DOTween's tween settings and controls (headless .NET build): the chained Set*/On*
// settings, Sequence building, and Kill/Play/WaitForCompletion. A new tween starts playing on the
// next frame, so settings chained onto it when it is made are in place before it starts.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.m_active)
            {
                t.m_ease = ease;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, t == null ? LoopType.Restart : t.m_loopType);
        }

        // loops -1 plays forever. Not for a tween already nested in a Sequence.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.m_active && t.m_parent == null && !t.m_started)
            {
                t.m_loops = loops == 0 ? 1 : loops;
                t.m_loopType = loopType;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.m_active && t.m_parent == null && !t.m_started)
            {
                t.m_delay = delay;
            }
            return t;
        }

        // An id (a string, an int or any object) for DOTween.Kill and DOTween.Pause.
        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null && t.m_active)
            {
                t.m_id = id;
            }
            return t;
        }

        // The end value is taken as an offset from the start value.
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null && t.m_active && !t.m_started)
            {
                t.m_isRelative = true;
            }
            return t;
        }

        internal static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.m_target = target;
            return t;
        }

        // Called once, when the tween first starts playing (after its delay).
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_active)
            {
                t.m_onStart = action;
            }
            return t;
        }

        // Called each time the tween moves.
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_active)
            {
                t.m_onUpdate = action;
            }
            return t;
        }

        // Called when the tween reaches its end (all loops played).
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_active)
            {
                t.m_onComplete = action;
            }
            return t;
        }

        // Adds t at the end of the Sequence.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.m_active && !s.m_started)
            {
                s.DoInsert(s.m_duration, t);
            }
            return s;
        }

        // Adds t at the same time as the tween added last.
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.m_active && !s.m_started)
            {
                s.DoJoin(t);
            }
            return s;
        }

        // Adds t at atPosition seconds.
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.m_active && !s.m_started)
            {
                s.DoInsert(atPosition, t);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.m_active && !s.m_started)
            {
                s.DoAppendInterval(interval);
            }
            return s;
        }

        // Adds a callback at the end of the Sequence.
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.m_active && !s.m_started && callback != null)
            {
                s.DoAppendCallback(callback);
            }
            return s;
        }

        // Moves everything in the Sequence interval seconds later.
        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s != null && s.m_active && !s.m_started)
            {
                s.DoPrependInterval(interval);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Kills the tween, jumping to its end first (OnComplete included) if complete is set. A
        // tween nested in a Sequence is controlled by the Sequence only.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.m_active || t.m_parent != null)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.DoKill();
        }

        // Resumes a paused tween.
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.m_active && t.m_parent == null && !t.m_complete)
            {
                t.m_playing = true;
            }
            return t;
        }

        // For a coroutine: waits until the tween has completed or was killed.
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenWait(t);
        }

        sealed class TweenWait : CustomYieldInstruction
        {
            readonly Tween m_tween;

            internal TweenWait(Tween tween)
            {
                m_tween = tween;
            }

            public override bool keepWaiting
            {
                get { return m_tween != null && m_tween.m_active && !m_tween.m_complete; }
            }
        }
    }
}
