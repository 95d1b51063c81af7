// Stand-in for DOTween (headless .NET build): the DOTween entry point and its enums. Tweens play
// on the frame loop: each frame, after the coroutines, every playing tween advances by
// Time.deltaTime; Engine.Reset clears them all.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        // The shortest way to the end rotation (each Euler axis turns at most 180 degrees).
        Fast,
        // From the start Euler angles to the end ones, turning more than 360 degrees if asked.
        FastBeyond360,
        // Adds the given Euler angles to the start rotation, in local axes.
        LocalAxisAdd
    }

    // Which axis a vector tween moves; the others are left as the target has them.
    public enum AxisConstraint
    {
        None,
        X,
        Y,
        Z
    }

    public static class DOTween
    {
        // Playing or paused tweens that are not nested in a Sequence, in creation order.
        static readonly List<Tween> s_tweens = new List<Tween>();

        static DOTween()
        {
            Engine.s_afterCoroutines += Update;
            Engine.ResetHook += Clear;
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        // Tweens a Vector2 through a getter and a setter.
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return ApplyTo(Vector3Plugin.s_instance, () => getter(), x => setter(x), (Vector3)endValue, duration, new VectorOptions());
        }

        // Kills the tweens whose id or target is targetOrId, completing them first if complete is set.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in Filter(targetOrId))
            {
                t.Kill(complete);
                count++;
            }
            return count;
        }

        // Pauses the playing tweens whose id or target is targetOrId.
        public static int Pause(object targetOrId)
        {
            int count = 0;
            foreach (Tween t in Filter(targetOrId))
            {
                if (t.m_playing)
                {
                    t.m_playing = false;
                    count++;
                }
            }
            return count;
        }

        // Sends the tweens whose id or target is targetOrId back to their start, paused.
        public static int Rewind(object targetOrId)
        {
            int count = 0;
            foreach (Tween t in Filter(targetOrId))
            {
                t.Rewind();
                count++;
            }
            return count;
        }

        internal static TweenerCore<T1, T2, TPlugOptions> ApplyTo<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, TPlugOptions options) where TPlugOptions : struct
        {
            TweenerCore<T1, T2, TPlugOptions> t = new TweenerCore<T1, T2, TPlugOptions>();
            t.m_plugin = plugin;
            t.m_getter = getter;
            t.m_setter = setter;
            t.m_endValue = endValue;
            t.m_duration = duration;
            t.m_options = options;
            return Register(t);
        }

        static T Register<T>(T t) where T : Tween
        {
            s_tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            s_tweens.Remove(t);
        }

        static List<Tween> Filter(object targetOrId)
        {
            List<Tween> found = new List<Tween>();
            foreach (Tween t in s_tweens)
            {
                if (t.m_active && targetOrId != null && (ReferenceEquals(t.m_target, targetOrId) || t.HasId(targetOrId)))
                {
                    found.Add(t);
                }
            }
            return found;
        }

        static void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.m_active && t.m_playing)
                {
                    t.Advance(deltaTime);
                }
            }
        }

        // Drops every tween without a callback (Engine.Reset).
        static void Clear()
        {
            foreach (Tween t in s_tweens)
            {
                t.Deactivate();
            }
            s_tweens.Clear();
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Core.Enums
{
    // How a tween is moved to a position: Update plays it (callbacks fire), Goto jumps silently
    // (a Sequence rewinding its nested tweens for a new loop, or a tween completed by Kill).
    public enum UpdateMode
    {
        Update,
        Goto
    }
}
