using UnityEngine;

/// <summary>
/// The prefabs "Prefab/juicedrop", "Prefab/coconutdrop", "Prefab/blenderdrop" and
/// "Prefab/waterdrop": the stream running from a machine, carton, blender or kettle, its
/// picture set by path and flowing through its frames (AnimationHelp, three frames). The art is
/// left blank.
/// </summary>
public static class PourStreamPrefab
{
    static readonly string[] s_names = { "juicedrop", "coconutdrop", "blenderdrop", "waterdrop" };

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
        new GameObject(name, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(AnimationHelp));
    }
}
