using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A prefab's click wiring, as a button's OnClick entry in the inspector keeps it: a click on the
/// object calls methodName on the object's scripts. A disabled one takes no clicks.
/// </summary>
public class ClickMessage : MonoBehaviour, IPointerClickHandler
{
    public string methodName;

    public void OnPointerClick(PointerEventData eventData)
    {
        gameObject.SendMessage(methodName);
    }
}
