using UnityEngine;

/// <summary>
/// An oven box: the box shows the oven and its child "door" the door. A box sets its three paths
/// before calling Start: the door's sprite (a Resources path), and the oven's pictures before and
/// after baking (StreamingAssets paths). Start shows the door and the unbaked oven, and reads the
/// baked picture ahead into ResManager's keep, so showing it later needs no read.
/// </summary>
public class BoxBase : MonoBehaviour
{
    protected string m_ovendoorPath;
    protected string m_ovenStartPath;
    protected string m_ovenFinishPath;

    protected virtual void Start()
    {
        transform.Find("door").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(m_ovendoorPath);
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_ovenStartPath, gameObject));
        if (ResManager.Instance.GetAsset(m_ovenFinishPath, ResManager.AssetPath.StreamingAssets) == null)
        {
            ResManager.Instance.LoadAsset(DynamicAsset.CreateAsset(m_ovenFinishPath, true), null);
        }
    }
}
