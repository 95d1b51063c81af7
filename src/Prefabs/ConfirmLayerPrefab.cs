using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefab "Prefab/ConfirmLayer": the yes/no confirm popup (PopupLayer), a box with its
/// message text, an info picture and the two buttons. It shows the text rather than the
/// picture, pops in and is destroyed when it disappears. The art is left blank.
/// </summary>
public static class ConfirmLayerPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/ConfirmLayer", Build);
    }

    static void Build()
    {
        GameObject layer = new GameObject("ConfirmLayer", typeof(RectTransform));
        PopupLayer popUp = layer.AddComponent<PopupLayer>();
        popUp.isPicInfo = false;
        popUp.bg = AddChild("bg", layer.transform).GetComponent<RectTransform>();
        popUp.root = AddChild("root", layer.transform).GetComponent<RectTransform>();
        popUp.txtInfo = AddChild("txtInfo", popUp.root).AddComponent<Text>();
        popUp.picInfo = AddChild("picInfo", popUp.root).AddComponent<Image>();
        popUp.btnYES = AddChild("btnYES", popUp.root).AddComponent<Image>();
        popUp.btnNo = AddChild("btnNo", popUp.root).AddComponent<Image>();
        layer.AddComponent<UIEffect>().destroyOnDisappear = true;
    }

    static GameObject AddChild(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }
}
