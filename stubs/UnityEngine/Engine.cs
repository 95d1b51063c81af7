// Stand-in for the Unity player loop (headless .NET build). The host drives it: Engine.Step
// advances one frame with a fixed step, in Unity's order: Start, Update, Invoke timers,
// coroutines, tweens, LateUpdate, end-of-frame coroutines, then destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase
        {
            Idle,
            Update,
            LateUpdate,
            EndOfFrame
        }

        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static readonly List<GameObject> s_unborn = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<Timer> s_timers = new List<Timer>();
        internal static int s_suspend;
        internal static Phase s_phase;
        static bool s_booted;

        // Called each frame before Update, for physics and mouse events, and after the
        // coroutines, for the tween engine.
        internal static event Action s_beforeUpdate;
        internal static event Action s_afterCoroutines;

        class Timer
        {
            internal float m_time;
            internal float m_repeat = -1f;
            internal MonoBehaviour m_owner;
            internal string m_method;
            internal Action m_action;
        }

        // Clears every object, timer and coroutine, rewinds time and input, and runs the
        // [RuntimeInitializeOnLoadMethod] methods of the loaded assemblies once.
        public static void Reset()
        {
            foreach (GameObject root in s_roots.ToArray())
            {
                root.DestroyNow();
            }
            s_roots.Clear();
            s_unborn.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_pendingDestroy.Clear();
            s_timers.Clear();
            s_suspend = 0;
            s_phase = Phase.Idle;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            ResetHook?.Invoke();
            if (!s_booted)
            {
                s_booted = true;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    RunInitializers(a);
                }
                AppDomain.CurrentDomain.AssemblyLoad += (sender, args) => RunInitializers(args.LoadedAssembly);
            }
        }

        // Lets the other stand-ins (tweens) clear their state on Reset.
        internal static event Action ResetHook;

        static void RunInitializers(Assembly a)
        {
            if (a.IsDynamic || a.GetName().Name.StartsWith("System") || a.GetName().Name.StartsWith("Microsoft"))
            {
                return;
            }
            Type[] types;
            try
            {
                types = a.GetTypes();
            }
            catch (ReflectionTypeLoadException)
            {
                return;
            }
            foreach (Type t in types)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every static method marked with this attribute runs here, either at the
                    // first Reset or when its assembly loads later, whatever
                    // RuntimeInitializeLoadType the attribute names. Unity instead runs each one
                    // at the startup stage its load type picks, which is after the first scene
                    // loads when none is given.
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                    {
                        m.Invoke(null, null);
                    }
                }
            }
        }

        // Runs build with no messages sent, then makes the roots it made live: their scripts get
        // Awake and OnEnable only once the whole set is built, as a loaded scene's do.
        public static void Build(Action build)
        {
            List<GameObject> made = Construct(build);
            foreach (GameObject go in made)
            {
                if (go && go.transform.m_parent == null && !go.m_rootLive)
                {
                    go.MakeLiveRoot();
                }
            }
        }

        // Runs build with no messages sent and leaves what it made out of the scene (a prefab).
        internal static List<GameObject> Construct(Action build)
        {
            List<GameObject> outer = new List<GameObject>(s_unborn);
            s_unborn.Clear();
            s_suspend++;
            try
            {
                build();
            }
            finally
            {
                s_suspend--;
            }
            List<GameObject> made = new List<GameObject>(s_unborn);
            s_unborn.Clear();
            s_unborn.AddRange(outer);
            return made;
        }

        // Advances one frame of deltaTime seconds (before timeScale).
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            s_phase = Phase.Update;
            MonoBehaviour[] behaviours = s_behaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_enabledState && !b.m_started && !b.m_destroyed)
                {
                    b.m_started = true;
                    Messages.Call(b, "Start");
                }
            }
            s_beforeUpdate?.Invoke();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_enabledState && b.m_started && !b.m_destroyed)
                {
                    Messages.Call(b, "Update");
                }
            }
            RunTimers();
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                c.Poll(false);
            }
            s_afterCoroutines?.Invoke();
            s_phase = Phase.LateUpdate;
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_enabledState && b.m_started && !b.m_destroyed)
                {
                    Messages.Call(b, "LateUpdate");
                }
            }
            s_phase = Phase.EndOfFrame;
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                c.Poll(true);
            }
            while (s_pendingDestroy.Count > 0)
            {
                Object[] dying = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (Object o in dying)
                {
                    o.DestroyNow();
                }
            }
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_coroutines.RemoveAll(c => c.m_done);
            SceneManager.ProcessLoads();
            Input.EndFrame();
            s_phase = Phase.Idle;
        }

        // Runs frames of step seconds until seconds of unscaled time have gone by.
        public static void Run(float seconds, float step)
        {
            int frames = Mathf.CeilToInt(seconds / step - 0.0001f);
            for (int i = 0; i < frames; i++)
            {
                Step(step);
            }
        }

        internal static IEnumerable<Object> AllLiveObjects(Type type)
        {
            foreach (GameObject root in s_roots.ToArray())
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    if (type.IsInstanceOfType(t.gameObject))
                    {
                        yield return t.gameObject;
                    }
                    foreach (Component c in t.gameObject.m_components)
                    {
                        if (type.IsInstanceOfType(c))
                        {
                            yield return c;
                        }
                    }
                }
            }
        }

        internal static void AddTimer(float time, Action action)
        {
            s_timers.Add(new Timer { m_time = time, m_action = action });
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_timers.Add(new Timer { m_time = Time.time + delay, m_repeat = repeat, m_owner = owner, m_method = method });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            s_timers.RemoveAll(t => t.m_owner == (object)owner);
        }

        static void RunTimers()
        {
            foreach (Timer t in s_timers.ToArray())
            {
                if (t.m_time > Time.time || !s_timers.Contains(t))
                {
                    continue;
                }
                if (t.m_repeat > 0f)
                {
                    t.m_time += t.m_repeat;
                }
                else
                {
                    s_timers.Remove(t);
                }
                if (t.m_action != null)
                {
                    t.m_action();
                }
                else if (t.m_owner)
                {
                    if (!Messages.Call(t.m_owner, t.m_method))
                    {
                        Debug.LogError("Trying to Invoke method: " + t.m_owner.GetType().Name + "." + t.m_method + " couldn't be called.");
                    }
                }
                else
                {
                    s_timers.Remove(t);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_owner == (object)owner && (method == null || c.m_method == method))
                {
                    c.Stop();
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    // A running coroutine: a stack of nested iterators and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly string m_method;
        internal bool m_done;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        float m_waitUntil;
        int m_waitFrame;
        bool m_waitSameFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            m_owner = owner;
            m_method = method;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
            m_stack.Clear();
        }

        // Resumes the coroutine if what it waits for has come; endOfFrame is the phase polled.
        internal void Poll(bool endOfFrame)
        {
            if (m_done)
            {
                return;
            }
            if (!m_owner)
            {
                Stop();
                return;
            }
            if (m_wait is WaitForEndOfFrame)
            {
                if (endOfFrame && (m_waitSameFrame || Time.frameCount > m_waitFrame))
                {
                    Advance();
                }
                return;
            }
            if (endOfFrame)
            {
                return;
            }
            bool ready;
            if (m_wait is WaitForSeconds)
            {
                ready = Time.time >= m_waitUntil;
            }
            else if (m_wait is Coroutine c)
            {
                ready = c.m_done;
            }
            else if (m_wait is AsyncOperation op)
            {
                ready = op.isDone;
            }
            else if (m_wait is CustomYieldInstruction custom)
            {
                ready = !custom.keepWaiting;
            }
            else
            {
                ready = Time.frameCount > m_waitFrame;
            }
            if (ready)
            {
                Advance();
            }
        }

        // Runs the iterators until one yields something to wait for.
        internal void Advance()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_done)
                {
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0)
                    {
                        m_done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_wait = y;
                m_waitFrame = Time.frameCount;
                m_waitSameFrame = Engine.s_phase != Engine.Phase.EndOfFrame;
                if (y is WaitForSeconds w)
                {
                    m_waitUntil = Time.time + w.m_seconds;
                }
                if (y is CustomYieldInstruction custom && !custom.keepWaiting)
                {
                    continue;
                }
                return;
            }
        }
    }
}
