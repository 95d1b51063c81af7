using UnityEngine;

/// <summary>
/// The prefab "Prefab/cheese": the stream of melted cheese poured from a bowl onto the bread, a
/// frame animation (AnimationHelp) shown by path (DynamicAsset). The art is left blank.
/// </summary>
public static class CheesePrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/cheese", Build);
    }

    static void Build()
    {
        new GameObject("cheese", typeof(SpriteRenderer), typeof(DynamicAsset), typeof(AnimationHelp));
    }
}
