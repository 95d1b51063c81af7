using UnityEngine;

/// <summary>
/// The prefab "Prefab/ice": an ice cube, its picture set by path, falling under gravity, with
/// the round trigger "Triggle" the level offsets or turns off. The art is left blank.
/// </summary>
public static class IcePrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/ice", Build);
    }

    static void Build()
    {
        GameObject root = new GameObject("ice", typeof(SpriteRenderer), typeof(DynamicAsset), typeof(Rigidbody2D));
        GameObject trigger = new GameObject("Triggle", typeof(CircleCollider2D));
        trigger.transform.SetParent(root.transform, false);
    }
}
