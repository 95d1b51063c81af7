using UnityEngine;

/// <summary>
/// The prefabs "Prefab/RedSugar", "Prefab/PinkSugar", "Prefab/YellowSugar", "Prefab/BlueSugar"
/// and "Prefab/PurpleSugar": the stream of coloured sugar running from a cup into the cotton
/// candy machine. The roots keep those names, as the level finds the streams again by their
/// clones' names.
/// </summary>
public static class SugarStreamPrefab
{
    static readonly string[] s_names = { "RedSugar", "PinkSugar", "YellowSugar", "BlueSugar", "PurpleSugar" };

    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        foreach (string name in s_names)
        {
            string rootName = name;
            Resources.Register("Prefab/" + name, () => Build(rootName));
        }
    }

    static void Build(string name)
    {
        new GameObject(name, typeof(Particle2DSystem));
    }
}
