using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// A scroll view whose items slide in when it starts (Init, run by Start unless the owner has
/// already started a slide-in) and slide out when it is dismissed (DisappearFunc). The
/// callbacks run around the slide-in and around each drag; with dragEnable cleared, drags are
/// ignored.
/// </summary>
public class ScrollRectExtends : ScrollRect
{
    public Action OnInitBeginCallBack;
    public Action OnInitEndCallBack;
    public Action OnBeginDragCallBack;
    public Action OnEndDragCallBack;

    public bool dragEnable = true;

    /// <summary>
    /// How far to the right of their places (world units) the items start their slide-in.
    /// </summary>
    public float initOffset = 10f;
    public float itemInterval = 0.1f;
    public float moveDuration = 0.5f;

    private bool m_inited = false;
    private Sequence m_slide;
    private Dictionary<Transform, float> m_homeX = new Dictionary<Transform, float>();

    protected override void Start()
    {
        base.Start();
        if (!m_inited)
        {
            Init();
        }
    }

    /// <summary>
    /// Shows the scroll and slides its items in from the right, one after another.
    /// </summary>
    public void Init()
    {
        SlideIn(initOffset, itemInterval);
    }

    /// <summary>
    /// Shows the scroll and slides all its items in together, from offset world units along x
    /// (a negative offset brings them from the left).
    /// </summary>
    public void InitAllReverse(float offset)
    {
        SlideIn(offset, 0f);
    }

    /// <summary>
    /// Hides the scroll: at once, or after its items have slid out to the right when animated is
    /// set.
    /// </summary>
    public void DisappearFunc(bool animated = false)
    {
        KillSlide();
        if (!animated || content == null || content.childCount == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        m_slide = DOTween.Sequence();
        int i = 0;
        foreach (Transform item in content)
        {
            m_slide.Insert(i * itemInterval, item.DOLocalMoveX(HomeX(item) + ToLocal(initOffset), moveDuration).SetEase(Ease.InQuad));
            i++;
        }
        m_slide.OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (!dragEnable)
        {
            return;
        }
        base.OnBeginDrag(eventData);
        if (OnBeginDragCallBack != null)
        {
            OnBeginDragCallBack();
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (!dragEnable)
        {
            return;
        }
        base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (!dragEnable)
        {
            return;
        }
        base.OnEndDrag(eventData);
        if (OnEndDragCallBack != null)
        {
            OnEndDragCallBack();
        }
    }

    void SlideIn(float offset, float interval)
    {
        m_inited = true;
        gameObject.SetActive(true);
        KillSlide();
        if (OnInitBeginCallBack != null)
        {
            OnInitBeginCallBack();
        }
        if (content == null || content.childCount == 0)
        {
            InitEnd();
            return;
        }
        m_slide = DOTween.Sequence();
        int i = 0;
        foreach (Transform item in content)
        {
            float homeX = HomeX(item);
            Vector3 pos = item.localPosition;
            pos.x = homeX + ToLocal(offset);
            item.localPosition = pos;
            m_slide.Insert(i * interval, item.DOLocalMoveX(homeX, moveDuration).SetEase(Ease.OutQuad));
            i++;
        }
        m_slide.OnComplete(InitEnd);
    }

    void InitEnd()
    {
        if (OnInitEndCallBack != null)
        {
            OnInitEndCallBack();
        }
    }

    void KillSlide()
    {
        if (m_slide != null)
        {
            m_slide.Kill(false);
            m_slide = null;
        }
    }

    /// <summary>
    /// An item's place is taken the first time the scroll moves it.
    /// </summary>
    float HomeX(Transform item)
    {
        float x;
        if (!m_homeX.TryGetValue(item, out x))
        {
            x = item.localPosition.x;
            m_homeX[item] = x;
        }
        return x;
    }

    float ToLocal(float worldDistance)
    {
        float scale = content.lossyScale.x;
        return scale != 0f ? worldDistance / scale : worldDistance;
    }
}
