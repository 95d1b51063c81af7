using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefab "CCATS1072/BlackBlock": the global black overlay's full-screen image.
/// </summary>
public static class BlackBlockPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("CCATS1072/BlackBlock", Build);
    }

    static void Build()
    {
        GameObject root = new GameObject("BlackBlock", typeof(RectTransform));
        GlobalBlackPopUp popUp = root.AddComponent<GlobalBlackPopUp>();
        popUp.img = root.AddComponent<Image>();
    }
}
