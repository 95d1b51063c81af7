using UnityEngine;

/// <summary>
/// The prefab "Prefab/CottonStar": the star burst on a chosen cotton candy mould, which removes
/// itself when it has played.
/// </summary>
public static class CottonStarPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/CottonStar", Build);
    }

    static void Build()
    {
        GameObject root = new GameObject("CottonStar");
        root.AddComponent<Particle2DSystem>().autoRemove = true;
    }
}
