using UnityEngine;

/// <summary>
/// The prefab "Prefab/Win": the burst played at the menu button when an ingredient is ticked.
/// </summary>
public static class WinPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/Win", Build);
    }

    static void Build()
    {
        new GameObject("Win", typeof(Particle2DSystem));
    }
}
