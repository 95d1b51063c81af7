using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Watches where the trigger point of the SpriteDrag beside it goes during a drag. The targets it
/// watches are the specified ones (addSpecifiedTarget); when the point enters one of them,
/// onEnterSpecifiedTarget is raised with the dragged object and the target's object (a step wires
/// its handler to it in the scene). removeSpecifiedTarget drops a target that has been dealt with
/// and counts it in RemovedSpecifiedTargetCount, which a step can use to pick its next target.
/// </summary>
public class SpriteDragHoverListener : MonoBehaviour
{
    [Serializable]
    public class TargetEvent : UnityEvent<GameObject, GameObject>
    {
    }

    public TargetEvent onEnterSpecifiedTarget = new TargetEvent();

    private List<Collider2D> m_specifiedTargets = new List<Collider2D>();
    // The specified targets the trigger point is over in this drag.
    private List<Collider2D> m_hovered = new List<Collider2D>();
    private int m_removedCount;

    public int RemovedSpecifiedTargetCount
    {
        get { return m_removedCount; }
    }

    public void addSpecifiedTarget(Collider2D target)
    {
        if (!m_specifiedTargets.Contains(target))
        {
            m_specifiedTargets.Add(target);
        }
    }

    public void removeSpecifiedTarget(Collider2D target)
    {
        if (m_specifiedTargets.Remove(target))
        {
            m_hovered.Remove(target);
            m_removedCount++;
        }
    }

    public int specifiedTargetCount()
    {
        return m_specifiedTargets.Count;
    }

    /// <summary>
    /// The dragged object's trigger point is at point now (called by SpriteDrag each drag frame).
    /// </summary>
    internal void Hover(Vector3 point)
    {
        foreach (Collider2D target in m_specifiedTargets.ToArray())
        {
            if (!target.OverlapPoint(point))
            {
                m_hovered.Remove(target);
            }
            else if (!m_hovered.Contains(target))
            {
                m_hovered.Add(target);
                onEnterSpecifiedTarget.Invoke(gameObject, target.gameObject);
            }
        }
    }

    /// <summary>
    /// The drag has ended: the next drag enters whatever it finds.
    /// </summary>
    internal void EndHover()
    {
        m_hovered.Clear();
    }
}
