// Stand-in for UnityEngine's object model (headless .NET build): Object, Component, Behaviour
// and MonoBehaviour, with Unity's lifetime rules: destroyed objects compare equal to null,
// Destroy takes effect at the end of the frame, Instantiate clones serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;

        [NonSerialized] internal int m_instanceId = ++s_nextId;
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] internal bool m_destroyPending;
        [NonSerialized] string m_name = "";

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && o == null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_destroyed;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!obj || obj.m_destroyPending)
            {
                return;
            }
            if (t > 0f)
            {
                Engine.AddTimer(Time.time + t, () => Destroy(obj));
                return;
            }
            obj.m_destroyPending = true;
            Engine.s_pendingDestroy.Add(obj);
        }

        internal virtual void DestroyNow()
        {
            m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity accepts only a root GameObject, or a component on one, and warns otherwise;
            // this stub marks the root of whatever hierarchy the target is in, so passing a child
            // keeps its whole hierarchy alive.
            if (go)
            {
                go.transform.root.gameObject.m_dontDestroy = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.AllLiveObjects(typeof(T)))
            {
                return (T)o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.AllLiveObjects(typeof(T)))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, t => { t.position = position; t.rotation = rotation; });
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null);
        }

        static Object Clone(Object original, Action<Transform> place)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone;
            Engine.s_suspend++;
            try
            {
                clone = source.CloneTree(map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component c)
                    {
                        FieldCopy.CopyFields(c, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                Engine.s_suspend--;
            }
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            Engine.s_suspend++;
            try
            {
                // The clone keeps the local places copied with its hierarchy and, as a root, stands
                // where the original stands unless it is placed.
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
                if (place != null)
                {
                    place(t);
                }
            }
            finally
            {
                Engine.s_suspend--;
            }
            if (Engine.s_suspend == 0)
            {
                clone.MakeLiveRoot();
            }
            else
            {
                clone.Propagate();
            }
            return original is GameObject ? (Object)clone : map[original];
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value)
        {
            m_gameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        // Brings the component's messages in line with its object's state (Awake, OnEnable,
        // OnDisable); only scripts have messages.
        internal virtual void UpdateState()
        {
        }

        internal override void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            if (this is Transform)
            {
                // Unity refuses to destroy a Transform by logging this error at the Destroy call
                // and carrying on; this stub throws it later, when the pending destruction is
                // carried out at the end of the frame.
                throw new InvalidOperationException("Destroying the transform component is not permitted.");
            }
            m_gameObject.m_components.Remove(this);
            OnRemoved();
            m_destroyed = true;
        }

        internal virtual void OnRemoved()
        {
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    UpdateState();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_gameObject.activeInHierarchy; }
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;
        [NonSerialized] internal bool m_enabledState;

        internal override void UpdateState()
        {
            if (m_destroyed || m_gameObject == null)
            {
                return;
            }
            bool live = m_gameObject.IsLive && m_gameObject.activeInHierarchy;
            if (live && !m_awoken)
            {
                m_awoken = true;
                Engine.s_behaviours.Add(this);
                Messages.Call(this, "Awake");
                if (m_destroyed)
                {
                    return;
                }
                live = m_gameObject.IsLive && m_gameObject.activeInHierarchy;
            }
            bool on = live && enabled;
            if (on && !m_enabledState)
            {
                m_enabledState = true;
                Messages.Call(this, "OnEnable");
            }
            else if (!on && m_enabledState)
            {
                m_enabledState = false;
                Messages.Call(this, "OnDisable");
            }
            if (!live)
            {
                Engine.StopCoroutines(this, null);
            }
        }

        internal override void OnRemoved()
        {
            if (m_enabledState)
            {
                m_enabledState = false;
                Messages.Call(this, "OnDisable");
            }
            Engine.StopCoroutines(this, null);
            Engine.CancelInvokes(this);
            if (m_awoken)
            {
                Messages.Call(this, "OnDestroy");
            }
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, null);
            return StartCoroutine(routine, methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            Engine.s_coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, null);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Engine.CancelInvokes(this);
        }
    }

    // Finds and calls the messages that the engine sends to scripts by name.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (s_cache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_cache[key] = found;
            return found;
        }

        // Calls a parameterless message; one that returns IEnumerator runs as a coroutine.
        internal static bool Call(MonoBehaviour target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m == null)
            {
                return false;
            }
            object result = Invoke(target, m, null);
            if (result is IEnumerator routine && target.m_gameObject.activeInHierarchy)
            {
                target.StartCoroutine(routine);
            }
            return true;
        }

        // Calls a message with or without its one argument, as SendMessage does.
        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0);
            if (m == null)
            {
                return false;
            }
            object result = Invoke(target, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            if (result is IEnumerator routine)
            {
                target.StartCoroutine(routine);
            }
            return true;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
