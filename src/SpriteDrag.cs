using DG.Tweening;
using UnityEngine;

/// <summary>
/// Drags a tool sprite with the pointer and stops it on a target. A press on the object's 2D
/// collider picks it up (when it is the first SpriteDrag under the pointer and the drag is not
/// paused); while it is held it follows the pointer and tells its SpriteDragHoverListener where
/// its trigger point (triggerPos, or the object itself) is. Released, it tweens back to where it
/// was picked up. PauseDragState ends the drag where the tool is, without the way back, and keeps
/// it from being picked up until ResetDragState.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    public Transform triggerPos;

    private const float BackTime = 0.3f;

    private Vector3 m_homePosition;
    private Vector3 m_grabOffset;
    private bool m_isDragging;
    private bool m_isPaused;
    private Tween m_backTween;

    void Update()
    {
        if (m_isDragging)
        {
            if (Input.GetMouseButton(0))
            {
                Follow();
            }
            else
            {
                EndDrag();
                TweenBack();
            }
            return;
        }
        if (!m_isPaused && Input.GetMouseButtonDown(0) && IsFirstUnderPointer())
        {
            BeginDrag();
        }
    }

    /// <summary>
    /// Ends the drag where the tool is and keeps it from being picked up until ResetDragState.
    /// </summary>
    public void PauseDragState()
    {
        if (m_isDragging)
        {
            EndDrag();
        }
        m_isPaused = true;
    }

    /// <summary>
    /// Lets the tool be picked up again, from where it is.
    /// </summary>
    public void ResetDragState()
    {
        m_isPaused = false;
    }

    private bool IsFirstUnderPointer()
    {
        foreach (Collider2D hit in Physics2D.OverlapPointAll(PointerWorld()))
        {
            SpriteDrag drag = hit.GetComponentInParent<SpriteDrag>();
            if (drag != null && drag.enabled && !drag.m_isPaused)
            {
                return drag == this;
            }
        }
        return false;
    }

    private void BeginDrag()
    {
        if (m_backTween != null)
        {
            m_backTween.Kill();
            m_backTween = null;
        }
        else
        {
            m_homePosition = transform.position;
        }
        m_isDragging = true;
        m_grabOffset = transform.position - PointerWorld();
        Follow();
    }

    private void Follow()
    {
        Vector3 pointer = PointerWorld();
        transform.position = new Vector3(pointer.x + m_grabOffset.x, pointer.y + m_grabOffset.y, transform.position.z);
        SpriteDragHoverListener listener = GetComponent<SpriteDragHoverListener>();
        if (listener != null)
        {
            listener.Hover(triggerPos != null ? triggerPos.position : transform.position);
        }
    }

    private void EndDrag()
    {
        m_isDragging = false;
        SpriteDragHoverListener listener = GetComponent<SpriteDragHoverListener>();
        if (listener != null)
        {
            listener.EndHover();
        }
    }

    private void TweenBack()
    {
        m_backTween = transform.DOMove(m_homePosition, BackTime).OnComplete(() =>
        {
            m_backTween = null;
        });
    }

    private Vector3 PointerWorld()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}
