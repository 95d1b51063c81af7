using UnityEngine;

/// <summary>
/// The prefab "Prefab/Particle": the sparkle played on a juice machine as it is unlocked, a
/// particle system.
/// </summary>
public static class ParticlePrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/Particle", Build);
    }

    static void Build()
    {
        new GameObject("Particle", typeof(ParticleSystem));
    }
}
