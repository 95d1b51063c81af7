using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefab "Lanvoro1083/SceneLoading": the loading page's block image, with the loading icon
/// as its first child. The art is left blank.
/// </summary>
public static class SceneLoadingPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Lanvoro1083/SceneLoading", Build);
    }

    static void Build()
    {
        GameObject root = new GameObject("SceneLoading", typeof(RectTransform));
        GameObject icon = new GameObject("Icon", typeof(RectTransform), typeof(Image));
        icon.transform.SetParent(root.transform, false);
        SceneLoading loading = root.AddComponent<SceneLoading>();
        loading.block = root.AddComponent<Image>();
    }
}
