using System;
using UnityEngine;

/// <summary>
/// Reports a dragged tool over an area: while the pointer is held, each frame the tool's pour
/// point (its "trigger" child, or the tool itself) is over one of the colliders under
/// collidersContainer raises m_onHoverCollisions with the tool. updateContainer takes the
/// colliders again after collidersContainer changes.
/// </summary>
public class DragTool : MonoBehaviour
{
    public Transform collidersContainer;

    public event Action<GameObject> m_onHoverCollisions;

    private Collider2D[] m_colliders = new Collider2D[0];

    void Start()
    {
        updateContainer();
    }

    public void updateContainer()
    {
        m_colliders = collidersContainer != null ? collidersContainer.GetComponentsInChildren<Collider2D>() : new Collider2D[0];
    }

    void Update()
    {
        if (!Input.GetMouseButton(0) || m_onHoverCollisions == null)
        {
            return;
        }
        Transform trigger = transform.Find("trigger");
        Vector3 point = trigger != null ? trigger.position : transform.position;
        foreach (Collider2D hit in Physics2D.OverlapPointAll(point))
        {
            if (Array.IndexOf(m_colliders, hit) >= 0)
            {
                m_onHoverCollisions(gameObject);
                return;
            }
        }
    }
}
