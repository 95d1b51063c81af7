using UnityEngine;

/// <summary>
/// The prefab "Prefab/chocolate": the chocolate layer drawn on the ice cream, its picture set by
/// path. The art is left blank.
/// </summary>
public static class ChocolatePrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/chocolate", Build);
    }

    static void Build()
    {
        new GameObject("chocolate", typeof(SpriteRenderer), typeof(DynamicAsset));
    }
}
