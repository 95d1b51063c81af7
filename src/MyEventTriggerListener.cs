using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns a pointer click on its object into OnClick(object, event data). Get adds the listener
/// to an object the first time and returns the same one after that; a disabled listener gets no
/// clicks.
/// </summary>
public class MyEventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go, PointerEventData eventData);

    public event VoidDelegate OnClick;

    public static MyEventTriggerListener Get(GameObject go)
    {
        MyEventTriggerListener listener = go.GetComponent<MyEventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<MyEventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
        {
            OnClick(gameObject, eventData);
        }
    }
}
