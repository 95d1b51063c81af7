using DG.Tweening;
using UnityEngine;

/// <summary>
/// A decoration placed on the food. With isAutoFall it does not simply appear where it was
/// placed: it drops onto that spot from a little above, as sprinkles fall.
/// </summary>
public class DecoTool : MonoBehaviour
{
    public bool isAutoFall = false;

    private const float FallHeight = 1f;
    private const float FallTime = 0.3f;

    // Start runs after the placing script has set the position, so the fall ends on that spot.
    void Start()
    {
        if (isAutoFall)
        {
            Vector3 end = transform.position;
            transform.position = end + new Vector3(0, FallHeight, 0);
            transform.DOMove(end, FallTime).SetEase(Ease.InQuad);
        }
    }
}
