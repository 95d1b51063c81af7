/*
 * Relays hover, hover-out and drop reports to subscribed C# events, and raises nothing when no one
 * listens. OnHoverSelf and OnDropSelf take an object that must be a GameObject array and raise the
 * event once per element.
 */
using System;
using UnityEngine;

public class ChPenLogic : MonoBehaviour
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
    

    public virtual void OnHoverSelf(System.Object obj)
    {
        // A null argument, or one that is not a GameObject array, raises nothing.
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
