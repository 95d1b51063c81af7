using UnityEngine;

/// <summary>
/// The prefab "FingerIndicator": the pointing finger of the tap hint and the guides. The art is
/// left blank.
/// </summary>
public static class FingerIndicatorPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("FingerIndicator", Build);
    }

    static void Build()
    {
        new GameObject("FingerIndicator", typeof(SpriteRenderer));
    }
}
