using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefab "Prefab/MiniShopLayer": the unlock popup, a backdrop and a panel with the
/// everything, decorations and food packs, the full shop, the free video and close, tagged as
/// MiniShopLayer reads them (0 all, 1 food, 2 decoration, 3 shop, 4 video, 5 close). It pops in
/// and is destroyed when it disappears. The art is left blank.
/// </summary>
public static class MiniShopLayerPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/MiniShopLayer", Build);
    }

    static void Build()
    {
        GameObject layer = new GameObject("MiniShopLayer", typeof(RectTransform));
        ShopLayerPrefab.AddChild("bg", layer.transform).AddComponent<Image>();
        Transform root = ShopLayerPrefab.AddChild("root", layer.transform).transform;
        MiniShopLayer shop = layer.AddComponent<MiniShopLayer>();
        shop.m_fullPack = ShopLayerPrefab.AddButton("fullPack", root, 0);
        shop.m_foodPack = ShopLayerPrefab.AddButton("foodPack", root, 1);
        shop.m_decPack = ShopLayerPrefab.AddButton("decPack", root, 2);
        shop.m_shopPack = ShopLayerPrefab.AddButton("shopPack", root, 3);
        shop.m_getFreePack = ShopLayerPrefab.AddButton("getFreePack", root, 4);
        shop.m_close = ShopLayerPrefab.AddButton("close", root, 5);
        layer.AddComponent<UIEffect>().destroyOnDisappear = true;
    }
}
