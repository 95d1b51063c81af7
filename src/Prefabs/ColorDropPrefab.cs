using UnityEngine;

/// <summary>
/// The prefab "Prefab/color": a drop of food colouring falling from the bottle, its picture set
/// by path (DynamicAsset) and played as a three-frame drip (AnimationHelp). The art is left blank.
/// </summary>
public static class ColorDropPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/color", Build);
    }

    static void Build()
    {
        new GameObject("color", typeof(SpriteRenderer), typeof(DynamicAsset), typeof(AnimationHelp));
    }
}
