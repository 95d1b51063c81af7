// Stand-in for UnityEngine.EventSystems (headless .NET build): pointer events delivered to the
// handlers on a GameObject.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
    }
}
