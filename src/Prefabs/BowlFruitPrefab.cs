using UnityEngine;

/// <summary>
/// The prefab "Prefab/bowl_fruit": a piece of cut fruit lying in a bowl or a blender, its
/// picture set by path, with the round trigger "Triggle" the level moves and sizes to fit the
/// picture. The art is left blank.
/// </summary>
public static class BowlFruitPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/bowl_fruit", Build);
    }

    static void Build()
    {
        GameObject root = new GameObject("bowl_fruit", typeof(SpriteRenderer), typeof(DynamicAsset));
        GameObject trigger = new GameObject("Triggle", typeof(CircleCollider2D));
        trigger.transform.SetParent(root.transform, false);
    }
}
