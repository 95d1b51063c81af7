using UnityEngine;
using DG.Tweening;

/// <summary>
/// Scales its object from scaleFrom to scaleTo (uniform scales) when Show is called.
/// </summary>
public class ScaleEffect : MonoBehaviour
{
    public float scaleFrom = 0f;
    public float scaleTo = 1f;
    public float duration = 0.5f;

    public void Show()
    {
        transform.DOKill();
        transform.localScale = Vector3.one * scaleFrom;
        transform.DOScale(Vector3.one * scaleTo, duration).SetEase(Ease.OutQuad);
    }
}
