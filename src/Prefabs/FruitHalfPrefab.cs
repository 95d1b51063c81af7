using UnityEngine;

/// <summary>
/// The prefabs "Prefab/fruit_cut1" and "Prefab/fruit_cut2": the two halves of a cut fruit, their
/// pictures set by path, flying apart and falling under gravity. The art is left blank.
/// </summary>
public static class FruitHalfPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/fruit_cut1", () => Build("fruit_cut1"));
        Resources.Register("Prefab/fruit_cut2", () => Build("fruit_cut2"));
    }

    static void Build(string name)
    {
        new GameObject(name, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(Rigidbody2D));
    }
}
