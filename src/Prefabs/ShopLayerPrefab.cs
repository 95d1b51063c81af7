using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefab "Prefab/ShopLayer": the full shop, a backdrop and a panel with a button for each
/// pack (everything, food, decorations, no ads), restore and close, tagged 0-5 as ShopLayer
/// reads them. It pops in and is destroyed when it disappears. The art is left blank.
/// </summary>
public static class ShopLayerPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/ShopLayer", Build);
    }

    static void Build()
    {
        GameObject layer = new GameObject("ShopLayer", typeof(RectTransform));
        AddChild("bg", layer.transform).AddComponent<Image>();
        Transform root = AddChild("root", layer.transform).transform;
        ShopLayer shop = layer.AddComponent<ShopLayer>();
        shop.m_fullPack = AddButton("fullPack", root, 0);
        shop.m_foodPack = AddButton("foodPack", root, 1);
        shop.m_decPack = AddButton("decPack", root, 2);
        shop.m_adsPack = AddButton("adsPack", root, 3);
        shop.m_restorePack = AddButton("restorePack", root, 4);
        shop.m_close = AddButton("close", root, 5);
        layer.AddComponent<UIEffect>().destroyOnDisappear = true;
    }

    // A button of the panel, tagged as the layer reads it (also for MiniShopLayerPrefab).
    internal static GameObject AddButton(string name, Transform parent, int tag)
    {
        GameObject button = AddChild(name, parent);
        button.AddComponent<Image>();
        button.AddComponent<BaseObject>().tag = tag;
        return button;
    }

    internal static GameObject AddChild(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }
}
