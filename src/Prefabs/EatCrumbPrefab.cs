using UnityEngine;

/// <summary>
/// The prefab "Prefab/EatCrumb": the crumbs flying from a bite, a particle system (which comes
/// with its renderer).
/// </summary>
public static class EatCrumbPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/EatCrumb", Build);
    }

    static void Build()
    {
        new GameObject("EatCrumb", typeof(ParticleSystem));
    }
}
