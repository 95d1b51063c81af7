using UnityEngine;

/// <summary>
/// The prefab "Prefab/Start": the sparkle burst played where a level or the game is started.
/// </summary>
public static class StartPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/Start", Build);
    }

    static void Build()
    {
        new GameObject("Start", typeof(Particle2DSystem));
    }
}
