using UnityEngine;

/// <summary>
/// The prefab "Prefab/fruit_wz": the juice splash left where a fruit is cut, its picture set by
/// path. The art is left blank.
/// </summary>
public static class FruitSplashPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/fruit_wz", Build);
    }

    static void Build()
    {
        new GameObject("fruit_wz", typeof(SpriteRenderer), typeof(DynamicAsset));
    }
}
