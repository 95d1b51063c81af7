using UnityEngine;

/// <summary>
/// The prefabs "Prefab/Gem" and "Prefab/Gold": a gem or a gold coin thrown up by a bite of the
/// food and collected into the box, a sprite drawn above the food. The art is left blank.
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
