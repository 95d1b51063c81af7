using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Makes a sprite tappable: a press of the pointer on the object's own 2D collider raises
/// onTouch, which the scene wires to the object's action (a switch, a door). Disabling the
/// component stops the taps.
/// </summary>
public class SpriteTouch : MonoBehaviour
{
    public UnityEvent onTouch = new UnityEvent();

    void OnMouseDown()
    {
        if (enabled)
        {
            onTouch.Invoke();
        }
    }
}
