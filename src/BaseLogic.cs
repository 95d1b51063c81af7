/*
 * Relays drag-and-drop interaction to listeners. A caller reports hover, hover-out and drop, and
 * each one is raised again as a C# event only when something is subscribed. The two object-typed
 * variants send one call to each GameObject in an array, so one call can report several children.
 */
using System;
using UnityEngine;

public class BaseLogic : MonoBehaviour
{

    // Use this for initialization
    private void Start()
    {

    }
    
    // Update is called once per frame
    private void Update()
    {

    }

    public event Action<GameObject> OnHoverEvent;
    public event Action<GameObject> OnHoverOutEvent;
    public event Action<GameObject> OnDropEvent;

    //**********預設HandTool.Cs中呼叫的事件
    public virtual void OnHover(GameObject go)
    {
        if (OnHoverEvent != null)
        {
            OnHoverEvent(go);
        }
    }

    /// <summary>
    /// Unlike OnHover and OnDrop, hover-out takes no argument and sends this component's own
    /// GameObject to listeners, not the object that was hovered.
    /// </summary>
    public virtual void OnHoverOut()
    {
        if (OnHoverOutEvent != null)
        {
            OnHoverOutEvent(gameObject);
        }
    }

    public virtual void OnDrop(GameObject go)
    {
        if (OnDropEvent != null)
        {
            OnDropEvent(go);
        }
    }

    //**********用於刨冰的桶的怪CallBack，因為桶要把自己的子物體骰子紅心加入並得到他的事件
    public virtual void OnHoverSelf(System.Object obj)
    {
        // The 'as' cast gives null for anything that is not a GameObject array, and then no event
        // is raised.
        GameObject[] option = (obj as GameObject[]);
        if (OnHoverEvent != null && option != null)
        {
            foreach (GameObject go in option)
            {
                OnHoverEvent(go);
            }
        }
    }

    public virtual void OnDropSelf(System.Object obj)
    {
        GameObject[] option = (obj as GameObject[]);
        if (OnDropEvent != null && option != null)
        {
            foreach (GameObject go in option)
            {
                OnDropEvent(go);
            }
        }
    }
}
