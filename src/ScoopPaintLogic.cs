using UnityEngine;

/// <summary>
/// Copies its BaseObject tag onto the hovered object and resets it to -1 on hover-out.
/// </summary>
public class ScoopPaintLogic : BaseLogic
{
    private GameObject m_go;
    // Use this for initialization
    private void Start()
    {

    }

    public override void OnHover(GameObject go)
    {
        // The base event fires before the tag is copied, so listeners still see the old tag.
        base.OnHover(go);
        m_go = go;
        m_go.GetComponent<BaseObject>().tag = GetComponent<BaseObject>().tag;
    }

    public override void OnHoverOut()
    {
        base.OnHoverOut();
        // Only a hovered object has a tag to reset.
        if (m_go != null)
        {
            m_go.GetComponent<BaseObject>().tag = -1;
        }
    }
}
