using UnityEngine;

/// <summary>
/// The prefab "GuideArrow": the arrow of the guides, drawn pointing down. The art is left blank.
/// </summary>
public static class GuideArrowPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("GuideArrow", Build);
    }

    static void Build()
    {
        new GameObject("GuideArrow", typeof(SpriteRenderer));
    }
}
