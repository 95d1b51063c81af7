using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a picture by path on its object. Setting url loads the picture (through ResManager,
/// which keeps it for the next object asking for the same path) and puts it on the object's
/// SpriteRenderer, or on its Image when it has no SpriteRenderer; an empty or null url clears it.
/// </summary>
public class DynamicAsset : MonoBehaviour
{
    [SerializeField]
    private string m_url = string.Empty;

    public string url
    {
        get { return m_url; }
        set
        {
            m_url = value;
            Show();
        }
    }

    /// <summary>
    /// A new asset for the picture at url, not yet loaded.
    /// </summary>
    public static ResManager.Asset CreateAsset(string url, bool keep)
    {
        ResManager.Asset asset = new ResManager.Asset();
        asset.url = url;
        return asset;
    }

    // A url set in the scene shows once the object wakes.
    void Awake()
    {
        if (!string.IsNullOrEmpty(m_url))
        {
            Show();
        }
    }

    private void Show()
    {
        Sprite sprite = null;
        if (!string.IsNullOrEmpty(m_url))
        {
            ResManager.Asset asset = ResManager.Instance.GetAsset(m_url, ResManager.AssetPath.StreamingAssets);
            if (asset == null)
            {
                asset = CreateAsset(m_url, true);
                ResManager.Instance.LoadAsset(asset, null);
            }
            sprite = SpriteLoader.MakeSprite((Texture2D)asset.texture);
        }
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = sprite;
        }
        else if (GetComponent<Image>() != null)
        {
            GetComponent<Image>().sprite = sprite;
        }
    }
}
