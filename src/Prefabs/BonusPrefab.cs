using UnityEngine;

/// <summary>
/// The prefabs "Prefab/bonus_coin" and "Prefab/bonus_jewel": a coin or a jewel dropped by a bite
/// of the food, a sprite drawn above the food. The art is left blank.
/// </summary>
public static class BonusPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/bonus_coin", () => Build("bonus_coin"));
        Resources.Register("Prefab/bonus_jewel", () => Build("bonus_jewel"));
    }

    static void Build(string name)
    {
        new GameObject(name, typeof(SpriteRenderer));
    }
}
