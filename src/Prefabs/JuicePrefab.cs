using UnityEngine;

/// <summary>
/// The prefab "Prefab/juice": one layer of juice in a cup, its picture set by path. The art is
/// left blank.
/// </summary>
public static class JuicePrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/juice", Build);
    }

    static void Build()
    {
        new GameObject("juice", typeof(SpriteRenderer), typeof(DynamicAsset));
    }
}
