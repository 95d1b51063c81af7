// Stand-in for UnityEngine.Events (headless .NET build): UnityEvent and UnityAction, with the
// listeners that code adds at run time (the inspector's persistent calls are not modelled).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // What every event has in common; a copy made by Instantiate starts with no listeners.
    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_listeners.Add(call);
        }

        // Calls the listeners as they were when Invoke began, as Unity does: one added or removed
        // by a listener takes effect from the next Invoke.
        public void Invoke()
        {
            foreach (UnityAction listener in m_listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in m_listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> m_listeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call)
        {
            m_listeners.Add(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> listener in m_listeners.ToArray())
            {
                listener(arg0, arg1);
            }
        }
    }
}
