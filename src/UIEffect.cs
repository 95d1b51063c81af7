using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pops a UI element in and out. It shows by itself whenever its object becomes active: it
/// grows from nothing to its own scale, then raises OnShowEnd. Disappear shrinks it to nothing,
/// hides its object (or destroys it, for a popup) and then raises OnDisappearEnd.
/// </summary>
public class UIEffect : MonoBehaviour
{
    public float duration = 0.4f;

    /// <summary>
    /// Popups go away for good when they disappear; buttons and panels are only hidden, so they
    /// can show again.
    /// </summary>
    public bool destroyOnDisappear = false;

    public event Action OnShowEnd;
    public event Action OnDisappearEnd;

    private Vector3 m_originalScale = Vector3.one;

    void Awake()
    {
        m_originalScale = transform.localScale;
    }

    void OnEnable()
    {
        Restart();
    }

    /// <summary>
    /// Grows to full scale from wherever it is; a hidden object is made active first, which plays
    /// the show from nothing.
    /// </summary>
    public void Show()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            return;
        }
        transform.DOKill();
        transform.DOScale(m_originalScale, duration).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            if (OnShowEnd != null)
            {
                OnShowEnd();
            }
        });
    }

    /// <summary>
    /// Plays the show again from nothing, making the object active if it was hidden.
    /// </summary>
    public void Restart()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            return;
        }
        transform.DOKill();
        transform.localScale = Vector3.zero;
        Show();
    }

    public void Disappear()
    {
        transform.DOKill();
        transform.DOScale(Vector3.zero, duration).SetEase(Ease.InQuad).OnComplete(() =>
        {
            if (destroyOnDisappear)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
            if (OnDisappearEnd != null)
            {
                OnDisappearEnd();
            }
        });
    }
}
