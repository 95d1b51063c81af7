/*
 * Relays drag interaction to subscribed events and also marks the hovered object. While hovered it
 * carries this object's BaseObject tag, and hover-out sets that tag back to -1. Both the marking
 * and the reset happen only when the matching event has a subscriber.
 */
using System;
using UnityEngine;

public class LogicBase : MonoBehaviour
{
    /// <summary>
    /// The last object passed to OnHover while a hover listener was subscribed; OnHoverOut resets
    /// its tag.
    /// </summary>
    private GameObject m_hovered;
	// Use this for initialization
	private void Start ()
	{
		
	}
	
	// Update is called once per frame
	private void Update ()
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
		    m_hovered = go;
		    // Copied before OnHoverEvent runs, so listeners already see the hovered object
		    // carrying this component's tag.
		    go.GetComponent<BaseObject>().tag = GetComponent<BaseObject>().tag;
		    OnHoverEvent(go);
		}
	}

	public virtual void OnHoverOut()
	{
		if (OnHoverOutEvent != null)
		{
			OnHoverOutEvent(gameObject);
		    // Resets the tag to -1 after listeners run, once a hover with a listener has copied it.
		    if (m_hovered != null)
		    {
		        m_hovered.GetComponent<BaseObject>().tag = -1;
		    }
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
        // Unlike OnHover, the array variants neither tag the elements nor set m_hovered.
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
