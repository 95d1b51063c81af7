/*
 * Represents one chocolate pen. Start schedules a tap hint, setSpriteRender chooses the pen image
 * by index, and OnIceBowlClick passes a click to m_onIcePenClick with this GameObject.
 */
using UnityEngine;
using System.Collections;
using System;

public class IcePen : MonoBehaviour {

 
    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {     
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Started by name, so the coroutine must keep the name showTap. After one second it
        // dispatches EVENT_SHOW_TAP at a fixed position.
        StartCoroutine("showTap");
    }

    public event Action<GameObject> m_onIcePenClick;

    public int m_penIndex;

    private int m_preClickIndex = -1;

    public void setSpriteRender(int index)
    {
        // Example: index 2 gives chocolatePen/pen/pen2.png.
        transform.Find("pen").GetComponent<DynamicAsset>().url = "chocolatePen/pen/pen" + index + ".png";

    }

    private IEnumerator showTap()
    {
        yield return new WaitForSeconds(1f);
        Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP", new Vector3(-2.8f, -3f,0f));
    }
    public void afterClick()
    {
        Messenger.DispatchEvent("EVENT_HIDE_TAP");
    }
    

    private GameObject preObj;
    

    public void OnIceBowlClick()
    {
        
        if (m_onIcePenClick != null)
        {
            m_onIcePenClick(gameObject);
        }
    }
    

}
