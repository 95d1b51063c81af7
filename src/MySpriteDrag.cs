using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Drags a sprite with the pointer. A press on the object's 2D collider picks it up (when it is
/// the first draggable under the pointer, canDrag is on, and with dragCheckUGUI the pointer is
/// not on the UI); while it is held it follows the pointer, turned by dragChangeRotate. Its pour
/// point (its "trigger" child, or the object itself) is tested against the colliders under it:
/// each target there hears OnHover(the dragged object) every frame, and on leaving it both the
/// target and the dragged object hear OnHoverOut; on release the targets hear OnDrop, then
/// OnHoverOut. The drag raises OnBeginDragAction and OnEndDragAction; with releaseAutoBack (or
/// BackPosition) it tweens back to where it was picked up and raises OnTweenBackAction there.
/// </summary>
public class MySpriteDrag : MonoBehaviour
{
    public bool canDrag = true;
    public bool releaseAutoBack = true;
    public bool dragCheckUGUI = false;
    public float dragChangeRotate = 0f;

    public event Action<MySpriteDrag> OnBeginDragAction;
    public event Action<MySpriteDrag> OnEndDragAction;
    public event Action<MySpriteDrag> OnTweenBackAction;

    private const float BackTime = 0.3f;

    private Vector3 m_homePosition;
    private Quaternion m_defaultRotation;
    private Vector3 m_defaultScale;
    private Vector3 m_grabOffset;
    private bool m_isDragging;
    private Tween m_backTween;
    private List<GameObject> m_hovered = new List<GameObject>();

    void Awake()
    {
        m_homePosition = transform.position;
        m_defaultRotation = transform.localRotation;
        m_defaultScale = transform.localScale;
    }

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
                Release();
            }
            return;
        }
        if (canDrag && Input.GetMouseButtonDown(0) && !(dragCheckUGUI && InputUtil.isOnUI) && IsFirstUnderPointer())
        {
            BeginDrag();
        }
    }

    // A drag stopped by disabling the component ends without events.
    void OnDisable()
    {
        m_isDragging = false;
        m_hovered = new List<GameObject>();
    }

    /// <summary>
    /// Ends any drag and tweens the object back to where it was picked up, draggable again (a
    /// tool switched off for a pour comes back ready for the next one).
    /// </summary>
    public void BackPosition()
    {
        enabled = true;
        if (m_isDragging)
        {
            m_isDragging = false;
            LeaveTargets(gameObject, ref m_hovered, false, true);
        }
        TweenBack();
    }

    public void SetDefaultRotation()
    {
        transform.localRotation = m_defaultRotation;
    }

    public void SetDefaultScale()
    {
        transform.localScale = m_defaultScale;
    }

    private bool IsFirstUnderPointer()
    {
        foreach (Collider2D hit in Physics2D.OverlapPointAll(PointerWorld()))
        {
            MySpriteDrag drag = hit.GetComponentInParent<MySpriteDrag>();
            if (drag != null && drag.enabled && drag.canDrag)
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
        }
        else
        {
            m_homePosition = transform.position;
        }
        m_backTween = null;
        m_isDragging = true;
        m_grabOffset = transform.position - PointerWorld();
        if (dragChangeRotate != 0f)
        {
            transform.localRotation = m_defaultRotation * Quaternion.Euler(0, 0, dragChangeRotate);
        }
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
        if (m_isDragging)
        {
            Follow();
        }
    }

    private void Follow()
    {
        Vector3 pointer = PointerWorld();
        transform.position = new Vector3(pointer.x + m_grabOffset.x, pointer.y + m_grabOffset.y, transform.position.z);
        UpdateTargets(gameObject, ref m_hovered, true, () => m_isDragging);
    }

    private void Release()
    {
        m_isDragging = false;
        LeaveTargets(gameObject, ref m_hovered, true, true);
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
        if (releaseAutoBack)
        {
            TweenBack();
        }
    }

    private void TweenBack()
    {
        if (m_backTween != null)
        {
            m_backTween.Kill();
        }
        if (dragChangeRotate != 0f)
        {
            transform.localRotation = m_defaultRotation;
        }
        m_backTween = transform.DOMove(m_homePosition, BackTime).OnComplete(() =>
        {
            m_backTween = null;
            if (OnTweenBackAction != null)
            {
                OnTweenBackAction(this);
            }
        });
    }

    // The targets under the pour point of a dragged object (its "trigger" child, or the object
    // itself) now: the objects of the colliders there, not counting the object's own (also for
    // UGUIDrag). Those of hovered no longer there hear OnHoverOut, then the targets, the new
    // hovered, hear OnHover(the dragged object) while dragging() holds.
    internal static void UpdateTargets(GameObject dragged, ref List<GameObject> hovered, bool draggedHearsOut, Func<bool> dragging)
    {
        Transform trigger = dragged.transform.Find("trigger");
        Vector3 point = trigger != null ? trigger.position : dragged.transform.position;
        List<GameObject> targets = new List<GameObject>();
        foreach (Collider2D hit in Physics2D.OverlapPointAll(point))
        {
            if (!hit.transform.IsChildOf(dragged.transform) && !targets.Contains(hit.gameObject))
            {
                targets.Add(hit.gameObject);
            }
        }
        foreach (GameObject old in hovered)
        {
            if (!targets.Contains(old))
            {
                HoverOut(dragged, old, draggedHearsOut);
            }
        }
        hovered = targets;
        foreach (GameObject target in targets)
        {
            if (dragging())
            {
                target.SendMessage("OnHover", dragged, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // The hovered targets are left: with drop they hear OnDrop(the dragged object) first, then
    // each hears OnHoverOut.
    internal static void LeaveTargets(GameObject dragged, ref List<GameObject> hovered, bool drop, bool draggedHearsOut)
    {
        List<GameObject> targets = hovered;
        hovered = new List<GameObject>();
        if (drop)
        {
            foreach (GameObject target in targets)
            {
                if (target != null)
                {
                    target.SendMessage("OnDrop", dragged, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        foreach (GameObject target in targets)
        {
            HoverOut(dragged, target, draggedHearsOut);
        }
    }

    // With draggedHearsOut the dragged object hears OnHoverOut with each target.
    private static void HoverOut(GameObject dragged, GameObject target, bool draggedHearsOut)
    {
        if (target != null)
        {
            target.SendMessage("OnHoverOut", null, SendMessageOptions.DontRequireReceiver);
        }
        if (draggedHearsOut)
        {
            dragged.SendMessage("OnHoverOut", null, SendMessageOptions.DontRequireReceiver);
        }
    }

    private Vector3 PointerWorld()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}
