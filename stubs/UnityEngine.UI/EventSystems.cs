// Stand-in for UnityEngine.EventSystems (headless .NET build): pointer events delivered to the
// handlers on a GameObject. There is no input module or raycaster: the host and the tests say
// which object a tap or drag reaches and deliver it with ExecuteEvents.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    // The base of the UI components, with Unity's overridable messages.
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        // The component that Unity's [RequireComponent] puts beside this one (a RectTransform for
        // most UI components); it is added with this one when the object lacks it.
        internal virtual Type RequiredComponent
        {
            get { return null; }
        }

        internal override void UpdateState()
        {
            Require(this, RequiredComponent);
            base.UpdateState();
        }

        // Adds type to c's object when it has none (a RectTransform takes the Transform's place).
        internal static void Require(Component c, Type type)
        {
            if (type != null && !c.m_destroyed && c.m_gameObject != null && c.m_gameObject.GetComponent(type) == null)
            {
                c.m_gameObject.AddComponent(type);
            }
        }
    }

    // The scene's event system; the first enabled one is current.
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_systems = new List<EventSystem>();

        public static EventSystem current
        {
            get { return s_systems.Count > 0 ? s_systems[0] : null; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_systems.Remove(this);
            base.OnDisable();
        }

        // Whether the pointer is over a UI object: an active and enabled Graphic under a Canvas
        // whose rectangle holds Input.mousePosition. As with ScrollRect, the canvas is taken as
        // Screen Space Overlay, so the pointer's screen position is its position in the world.
        public bool IsPointerOverGameObject()
        {
            Vector3 pointer = Input.mousePosition;
            foreach (Object o in Engine.AllLiveObjects(typeof(UI.Graphic)))
            {
                UI.Graphic graphic = (UI.Graphic)o;
                RectTransform rt = graphic.transform as RectTransform;
                if (graphic.isActiveAndEnabled && rt != null && graphic.GetComponentInParent<Canvas>() != null)
                {
                    Vector3 local = rt.InverseTransformPoint(new Vector3(pointer.x, pointer.y, rt.position.z));
                    if (rt.rect.Contains(new Vector2(local.x, local.y)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        // The screen position in pixels, as Input.mousePosition gives it.
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    // Delivers an event to the handlers on an object: each component of the object that
    // implements the handler's interface and is active and enabled gets the call.
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (h, e) => h.OnPointerClick((PointerEventData)e); }
        }

        public static EventFunction<IBeginDragHandler> beginDragHandler
        {
            get { return (h, e) => h.OnBeginDrag((PointerEventData)e); }
        }

        public static EventFunction<IDragHandler> dragHandler
        {
            get { return (h, e) => h.OnDrag((PointerEventData)e); }
        }

        public static EventFunction<IEndDragHandler> endDragHandler
        {
            get { return (h, e) => h.OnEndDrag((PointerEventData)e); }
        }

        // Calls functor on every handler of T on target; answers whether there was any. As in
        // Unity, an inactive object has none, and a handler's exception is logged, not thrown.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            List<T> list = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return list;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    list.Add(handler);
                }
            }
            return list;
        }
    }
}
