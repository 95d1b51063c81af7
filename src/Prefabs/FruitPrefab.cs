using UnityEngine;

/// <summary>
/// The prefab "Prefab/fruit": a whole fruit thrown up to be cut (CutFruits), its picture set by
/// path, falling under gravity, cut where the pointer is held over its box. The art is left
/// blank.
/// </summary>
public static class FruitPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/fruit", Build);
    }

    static void Build()
    {
        new GameObject("fruit", typeof(SpriteRenderer), typeof(DynamicAsset), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(module.Lv5.CutFruits));
    }
}
