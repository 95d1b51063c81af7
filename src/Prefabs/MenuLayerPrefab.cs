using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefab "Prefab/MenuLayer": the ingredient menu, a backdrop and a panel with the close
/// button and one item per ingredient name that MenuLayer declares, each with its tick "right".
/// It pops in and is only hidden when it disappears. The art is left blank.
/// </summary>
public static class MenuLayerPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/MenuLayer", Build);
    }

    static void Build()
    {
        GameObject layer = new GameObject("MenuLayer", typeof(RectTransform));
        MenuLayer menu = layer.AddComponent<MenuLayer>();
        menu.bg = AddChild("bg", layer.transform).AddComponent<Image>();
        menu.root = AddChild("root", layer.transform).AddComponent<Image>();
        menu.btnClose = AddChild("btnClose", menu.root.transform).AddComponent<Image>();
        menu.ingredientsGroup = AddChild("ingredientsGroup", menu.root.transform);
        foreach (FieldInfo field in typeof(MenuLayer).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            if (field.FieldType == typeof(string))
            {
                GameObject item = AddChild((string)field.GetValue(null), menu.ingredientsGroup.transform);
                item.AddComponent<Image>();
                AddChild("right", item.transform).AddComponent<Image>();
            }
        }
        layer.AddComponent<UIEffect>();
    }

    static GameObject AddChild(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }
}
