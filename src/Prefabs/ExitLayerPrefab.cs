using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefab "Prefab/ExitLayer": the exit popup, a backdrop with the yes and no buttons. It
/// pops in and is destroyed when it disappears. The art is left blank.
/// </summary>
public static class ExitLayerPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/ExitLayer", Build);
    }

    static void Build()
    {
        GameObject layer = new GameObject("ExitLayer", typeof(RectTransform));
        ExitPopUp popUp = layer.AddComponent<ExitPopUp>();
        GameObject bg = new GameObject("bg", typeof(RectTransform), typeof(Image));
        bg.transform.SetParent(layer.transform, false);
        popUp.btnYes = AddImage("btnYes", bg.transform);
        popUp.btnNo = AddImage("btnNo", bg.transform);
        layer.AddComponent<UIEffect>().destroyOnDisappear = true;
    }

    static Image AddImage(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go.AddComponent<Image>();
    }
}
