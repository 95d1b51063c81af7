using UnityEngine;

/// <summary>
/// Reports the first touch (the pointer's left button) to whoever listens: onFirstTouchBegan
/// when it goes down, onFirstTouchMoved each frame it is held and has moved, onFirstTouchEnded
/// when it lifts. The touch's point is given in the world, under the main camera. The manager
/// makes itself when it is first asked for, and belongs to the scene.
/// </summary>
public class TouchManager : MonoBehaviour
{
    private static TouchManager m_instance;

    public event TouchEventHandler onFirstTouchBegan;
    public event TouchEventHandler onFirstTouchMoved;
    public event TouchEventHandler onFirstTouchEnded;

    private Vector3 m_lastPosition;

    public static TouchManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("[TouchManager]").AddComponent<TouchManager>();
            }
            return m_instance;
        }
    }

    void Update()
    {
        Vector3 position = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            m_lastPosition = position;
            Raise(onFirstTouchBegan, position);
        }
        else if (Input.GetMouseButton(0))
        {
            if (position != m_lastPosition)
            {
                m_lastPosition = position;
                Raise(onFirstTouchMoved, position);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Raise(onFirstTouchEnded, position);
        }
    }

    private void Raise(TouchEventHandler handler, Vector3 screenPosition)
    {
        if (handler != null)
        {
            TouchEventArgs args = new TouchEventArgs();
            args.touchedPos = Camera.main.ScreenToWorldPoint(screenPosition);
            handler(args);
        }
    }
}
