using UnityEngine;

/// <summary>
/// The prefab "Prefab/Deco": one decoration piece placed on the food, its picture set by path
/// (DynamicAsset) and able to fall into place (DecoTool). The art is left blank.
/// </summary>
public static class DecoPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/Deco", Build);
    }

    static void Build()
    {
        new GameObject("Deco", typeof(SpriteRenderer), typeof(DynamicAsset), typeof(DecoTool));
    }
}
