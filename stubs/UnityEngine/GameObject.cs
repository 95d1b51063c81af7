// Stand-in for UnityEngine.GameObject (headless .NET build): components, activation cascading
// to children with Awake/OnEnable/OnDisable, Find by name and path, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_activeSelf = true;
        // Set on a root that belongs to the running scene; prefabs and objects under construction
        // are not live and get no messages.
        [NonSerialized] internal bool m_rootLive;
        [NonSerialized] internal bool m_dontDestroy;
        [NonSerialized] string m_tag = "Untagged";

        /// <summary>
        /// Any int is kept here, while Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            AttachComponent(new Transform());
            if (Engine.s_suspend == 0)
            {
                MakeLiveRoot();
            }
            else
            {
                Engine.s_unborn.Add(this);
            }
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_tag; }
            // Any string is stored here, unlike Unity, which throws for a tag that is not defined
            // in its tag list.
            set { m_tag = value; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool IsLive
        {
            get { return transform.root.m_gameObject.m_rootLive && !m_destroyed; }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            m_activeSelf = value;
            Propagate();
        }

        public bool CompareTag(string tag)
        {
            return m_tag == tag;
        }

        // Makes this root part of the running scene and sends its scripts their messages.
        internal void MakeLiveRoot()
        {
            m_rootLive = true;
            Engine.s_roots.Add(this);
            Propagate();
        }

        // Sends each script in this hierarchy the messages its new state calls for, parents first.
        internal void Propagate()
        {
            if (Engine.s_suspend > 0)
            {
                return;
            }
            foreach (Component c in m_components.ToArray())
            {
                c.UpdateState();
            }
            foreach (Transform child in transform.m_children.ToArray())
            {
                child.m_gameObject.Propagate();
            }
        }

        internal void AttachComponent(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return transform.GetType() == componentType ? transform : ReplaceTransform(componentType);
            }
            // Only the requested type is created here. Unity also adds the components named by a
            // [RequireComponent] on that type, and it refuses a second instance of a
            // [DisallowMultipleComponent] type.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            c.UpdateState();
            return c;
        }

        // A RectTransform takes the place of the plain Transform, as it does in Unity.
        Transform ReplaceTransform(Type componentType)
        {
            Transform old = transform;
            Transform t = (Transform)Activator.CreateInstance(componentType, true);
            t.m_gameObject = this;
            t.m_localPosition = old.m_localPosition;
            t.m_localRotation = old.m_localRotation;
            t.m_localScale = old.m_localScale;
            t.m_parent = old.m_parent;
            t.m_children = old.m_children;
            foreach (Transform child in t.m_children)
            {
                child.m_parent = t;
            }
            if (t.m_parent != null)
            {
                t.m_parent.m_children[t.m_parent.m_children.IndexOf(old)] = t;
            }
            m_components[0] = t;
            old.m_destroyed = true;
            return t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T found)
                {
                    list.Add(found);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (c is T found)
                {
                    list.Add(found);
                }
            }
            foreach (Transform child in transform.m_children)
            {
                child.m_gameObject.CollectInChildren(list, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_parent)
            {
                T found = t.m_gameObject.GetComponent<T>();
                if (found != null && !(found is Object o && !o))
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb && Messages.Send(mb, methodName, value))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Finds an active object by name, or by path ("a/b", "/root/child") from the roots.
        public static GameObject Find(string name)
        {
            List<GameObject> roots = new List<GameObject>(Engine.s_roots);
            if (name.Contains("/"))
            {
                bool rootOnly = name.StartsWith("/");
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in roots)
                {
                    foreach (Transform start in rootOnly ? new[] { root.transform } : root.GetComponentsInChildren<Transform>())
                    {
                        if (start.name != first || !root.activeInHierarchy)
                        {
                            continue;
                        }
                        Transform found = slash < 0 ? start : start.Find(path.Substring(slash + 1));
                        if (found != null && found.gameObject.activeInHierarchy)
                        {
                            return found.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject root in roots)
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    if (t.name == name)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        // Copies this hierarchy's objects and components, without their fields, into new objects
        // that are not yet live; map pairs each original with its copy.
        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name);
            copy.m_activeSelf = m_activeSelf;
            copy.m_tag = m_tag;
            copy.layer = layer;
            map[this] = copy;
            Transform t = copy.transform;
            if (transform.GetType() != typeof(Transform))
            {
                t = (Transform)copy.AddComponent(transform.GetType());
            }
            map[transform] = t;
            for (int i = 1; i < m_components.Count; i++)
            {
                Component c = (Component)Activator.CreateInstance(m_components[i].GetType(), true);
                copy.AttachComponent(c);
                map[m_components[i]] = c;
            }
            foreach (Transform child in transform.m_children)
            {
                GameObject childCopy = child.m_gameObject.CloneTree(map);
                childCopy.transform.m_parent = t;
                t.m_children.Add(childCopy.transform);
            }
            return copy;
        }

        internal override void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            bool wasActive = m_activeSelf;
            // OnDisable for the whole hierarchy first, then OnDestroy, as Unity does.
            m_activeSelf = false;
            Propagate();
            m_activeSelf = wasActive;
            foreach (Transform child in transform.m_children.ToArray())
            {
                child.m_gameObject.DestroyNow();
            }
            foreach (Component c in m_components.ToArray())
            {
                if (!(c is Transform))
                {
                    c.DestroyNow();
                }
            }
            Transform tr = transform;
            if (tr.m_parent != null)
            {
                tr.m_parent.m_children.Remove(tr);
                tr.m_parent = null;
            }
            Engine.s_roots.Remove(this);
            tr.m_destroyed = true;
            m_destroyed = true;
        }
    }
}
