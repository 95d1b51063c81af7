using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a tool that sits in the UI (a scoop or a pen in a scroll list) with the pointer's drag
/// events. A drag begun while canDrag is on picks it up: it follows the pointer through the main
/// camera, and each frame its pour point (its "trigger" child, or the tool itself) is tested
/// against the colliders under it: each target there hears OnHover(the tool), and on leaving it
/// OnHoverOut; when the drag ends the targets hear OnDrop, then OnHoverOut, and the tool tweens
/// back to where it was picked up. The drag raises OnBeginDragAction and OnEndDragAction with the
/// pointer's event data. A disabled UGUIDrag hears no drag events.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool canDrag = true;

    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;

    private const float BackTime = 0.3f;

    private Vector3 m_homePosition;
    private Vector3 m_grabOffset;
    private bool m_isDragging;
    private Tween m_backTween;
    private List<GameObject> m_hovered = new List<GameObject>();

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canDrag)
        {
            return;
        }
        if (m_backTween != null)
        {
            m_backTween.Kill();
        }
        else
        {
            m_homePosition = transform.position;
        }
        m_backTween = null;
        m_isDragging = true;
        m_grabOffset = transform.position - PointerWorld(eventData);
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_isDragging)
        {
            Vector3 pointer = PointerWorld(eventData);
            transform.position = new Vector3(pointer.x + m_grabOffset.x, pointer.y + m_grabOffset.y, transform.position.z);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
        {
            return;
        }
        m_isDragging = false;
        MySpriteDrag.LeaveTargets(gameObject, ref m_hovered, true, false);
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this, eventData);
        }
        m_backTween = transform.DOMove(m_homePosition, BackTime).OnComplete(() =>
        {
            m_backTween = null;
        });
    }

    void Update()
    {
        if (m_isDragging)
        {
            MySpriteDrag.UpdateTargets(gameObject, ref m_hovered, false, () => true);
        }
    }

    private Vector3 PointerWorld(PointerEventData eventData)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0));
    }
}
