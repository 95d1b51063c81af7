using UnityEngine;

/// <summary>
/// The prefabs "Prefab/bonus_coin" and "Prefab/bonus_jewel": a coin or a jewel dropped by a bite
/// of the food, a sprite drawn above the food that flies into the wallet (JewelAndCoin), with the
/// collider that JewelAndCoin turns on once it has hopped. The art is left blank.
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
        GameObject bonus = new GameObject(name, typeof(SpriteRenderer));
        bonus.AddComponent<BoxCollider2D>().enabled = false;
        bonus.AddComponent<JewelAndCoin>();
    }
}
