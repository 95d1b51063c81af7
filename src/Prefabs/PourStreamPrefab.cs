using UnityEngine;

/// <summary>
/// The prefabs "Prefab/juicedrop", "Prefab/coconutdrop", "Prefab/blenderdrop" and
/// "Prefab/waterdrop": the stream running from a machine, carton, blender or kettle, its
/// picture set by path and flowing through its frames (AnimationHelp, three frames). The art is
/// left blank.
/// </summary>
public static class PourStreamPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        RegisterEach(new[] { "juicedrop", "coconutdrop", "blenderdrop", "waterdrop" }, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(AnimationHelp));
    }

    // Registers "Prefab/" + name for each name: a root of that name with the components (also
    // for SugarStreamPrefab).
    internal static void RegisterEach(string[] names, params System.Type[] components)
    {
        foreach (string name in names)
        {
            Resources.Register("Prefab/" + name, () => new GameObject(name, components));
        }
    }
}
