/*
 * Represents one ice-cream bowl. setSpriteRender points the IceCream child's DynamicAsset at the
 * cream image for an index, and OnIceBowlClick passes a click to m_onIceBowlClick with this bowl's
 * GameObject.
 */
using UnityEngine;
using System.Collections;
using System;

public class IceCreamLiquid : MonoBehaviour
{
   
	/// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }



    public event Action<GameObject> m_onIceBowlClick;

    public int m_bowlIndex;

    public void setSpriteRender(int index)
    {
        // Example: index 3 gives bowl_cream/cream3.png.
        transform.Find("IceCream").GetComponent<DynamicAsset>().url = "bowl_cream/cream" + index +".png";
    }


    private IEnumerator showTap()
    {
        yield return new WaitForSeconds(1f);
        Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP", new Vector3(1.6f,2.2f,0f));
    }


    public void afterClick()
    {
        Messenger.DispatchEvent("EVENT_HIDE_TAP");
    }

    public void OnIceBowlClick()
    {
        if (m_onIceBowlClick != null)
        {
            m_onIceBowlClick(gameObject);
        }
    }
}
