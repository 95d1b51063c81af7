using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads pictures by path and keeps them, so a picture shown in many places is read once.
/// GetAsset answers a kept picture or null; LoadAsset reads the asset's picture and then calls
/// back.
/// </summary>
public class ResManager
{
    public class Asset
    {
        public string url;
        public Texture texture;
    }

    public enum AssetPath
    {
        StreamingAssets
    }

    private static ResManager m_instance;

    private Dictionary<string, Asset> m_assets = new Dictionary<string, Asset>();

    public static ResManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ResManager();
            }
            return m_instance;
        }
    }

    public Asset GetAsset(string url, AssetPath path)
    {
        Asset asset;
        m_assets.TryGetValue(url, out asset);
        return asset;
    }

    public void LoadAsset(Asset asset, Action<Asset> onLoaded)
    {
        asset.texture = SpriteLoader.ReadTexture(asset.url);
        m_assets[asset.url] = asset;
        if (onLoaded != null)
        {
            onLoaded(asset);
        }
    }
}
