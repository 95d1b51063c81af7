using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefab "Prefab/IcePen": a chocolate pen of the pen list, its picture "pen" and its tick
/// "right", hidden until the pen is chosen. A tap on the pen calls IcePen.OnIceBowlClick. The art
/// is left blank.
/// </summary>
public static class IcePenPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/IcePen", Build);
    }

    static void Build()
    {
        GameObject pen = new GameObject("IcePen", typeof(RectTransform), typeof(Image), typeof(BaseObject), typeof(IcePen));
        pen.AddComponent<ClickMessage>().methodName = "OnIceBowlClick";
        AddChild("pen", pen.transform).AddComponent<DynamicAsset>();
        AddChild("right", pen.transform).SetActive(false);
    }

    static GameObject AddChild(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform), typeof(Image));
        go.transform.SetParent(parent, false);
        return go;
    }
}
