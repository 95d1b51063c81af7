using UnityEngine;

/// <summary>
/// The prefab "Candy": one candy dropped on the food, its sprite set by the dropper. The art is
/// left blank.
/// </summary>
public static class CandyPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Candy", Build);
    }

    static void Build()
    {
        new GameObject("Candy", typeof(SpriteRenderer));
    }
}
