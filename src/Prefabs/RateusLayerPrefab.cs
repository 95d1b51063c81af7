using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefab "Prefab/RateusLayer": the rate-us popup, a backdrop and a panel with the rate,
/// why and close buttons. It pops in and is destroyed when it disappears. The art is left blank.
/// </summary>
public static class RateusLayerPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/RateusLayer", Build);
    }

    static void Build()
    {
        GameObject layer = new GameObject("RateusLayer", typeof(RectTransform));
        RateUsPopUp popUp = layer.AddComponent<RateUsPopUp>();
        popUp.bg = AddImage("bg", layer.transform);
        popUp.root = AddImage("root", layer.transform);
        popUp.btnRateus = AddImage("btnRateus", popUp.root.transform);
        popUp.btnWhy = AddImage("btnWhy", popUp.root.transform);
        popUp.btnClose = AddImage("btnClose", popUp.root.transform);
        layer.AddComponent<UIEffect>().destroyOnDisappear = true;
    }

    static Image AddImage(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go.AddComponent<Image>();
    }
}
