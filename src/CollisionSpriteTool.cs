using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets a sprite feel another object by its body, not only by a point: updateContainer takes
/// the 2D colliders of collidersContainer and its children, and each frame that one of this
/// object's own colliders overlaps one of them (their boxes in the plane of the screen), the
/// touched collider's object hears OnHover(this object), as a drop target does under a dragged
/// object.
/// </summary>
public class CollisionSpriteTool : MonoBehaviour
{
    public Transform collidersContainer;

    private List<Collider2D> m_colliders = new List<Collider2D>();

    /// <summary>
    /// Takes the colliders of collidersContainer again, after it is set or has changed.
    /// </summary>
    public void updateContainer()
    {
        m_colliders.Clear();
        m_colliders.AddRange(collidersContainer.GetComponentsInChildren<Collider2D>());
    }

    void Update()
    {
        Collider2D[] own = GetComponentsInChildren<Collider2D>();
        foreach (Collider2D other in m_colliders)
        {
            if (other == null || !other.isActiveAndEnabled)
            {
                continue;
            }
            foreach (Collider2D mine in own)
            {
                if (mine.isActiveAndEnabled && Flat(mine.bounds).Overlaps(Flat(other.bounds)))
                {
                    other.gameObject.SendMessage("OnHover", gameObject, SendMessageOptions.DontRequireReceiver);
                    break;
                }
            }
        }
    }

    private static Rect Flat(Bounds bounds)
    {
        return Rect.MinMaxRect(bounds.min.x, bounds.min.y, bounds.max.x, bounds.max.y);
    }
}
