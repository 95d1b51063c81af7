using UnityEngine;

/// <summary>
/// The prefabs "Prefab/RedSugar", "Prefab/PinkSugar", "Prefab/YellowSugar", "Prefab/BlueSugar"
/// and "Prefab/PurpleSugar": the stream of coloured sugar running from a cup into the cotton
/// candy machine. The roots keep those names, as the level finds the streams again by their
/// clones' names.
/// </summary>
public static class SugarStreamPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        PourStreamPrefab.RegisterEach(new[] { "RedSugar", "PinkSugar", "YellowSugar", "BlueSugar", "PurpleSugar" }, typeof(Particle2DSystem));
    }
}
