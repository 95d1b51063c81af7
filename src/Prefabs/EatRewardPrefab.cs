using UnityEngine;

/// <summary>
/// The prefabs "Prefab/Gem" and "Prefab/Gold": a gem or a gold coin that pops out while the
/// food is eaten. The art is left blank.
/// </summary>
public static class EatRewardPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/Gem", () => Build("Gem"));
        Resources.Register("Prefab/Gold", () => Build("Gold"));
    }

    static void Build(string name)
    {
        new GameObject(name, typeof(SpriteRenderer));
    }
}
