using UnityEngine;

/// <summary>
/// Creates the yes/no confirm popup (a PopupLayer) on the root canvas.
/// </summary>
public static class ConfirmPopUpController
{
    public static PopupLayer CreateAlert()
    {
        var preb = Resources.Load<RectTransform>("Prefab/ConfirmLayer");
        var layer = Object.Instantiate(preb);
        layer.SetParent(GameObject.Find("/Canvas").transform, false);
        layer.localScale = Vector3.one;
        layer.localPosition = Vector3.zero;

        return layer.GetComponent<PopupLayer>();
    }
}
