/*
 * Relays hover, hover-out and drop reports to subscribed C# events and raises nothing without
 * listeners. The object-typed variants take a GameObject array, so one call can report several
 * objects, one event per element.
 */
using System;
using UnityEngine;

public class IceRollLogic : MonoBehaviour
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

    public virtual void OnHover(GameObject go)
    {
        Debug.Log(1111);
        if (OnHoverEvent != null)
        {
            OnHoverEvent(go);
        }
    }

    /// <summary>
    /// Listeners get this component's own GameObject, not the object that was hovered.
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
        // A null argument, or one that is not a GameObject array, makes the 'as' cast yield null,
        // and nothing is raised.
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
