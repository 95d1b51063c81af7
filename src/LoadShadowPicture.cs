/*
 * Loads five shadow textures from StreamingAssets and, after a fixed one-second wait, writes them
 * into the _MaskTex slot of a set of mask materials, several of which share the same texture. Each
 * LoadMaskN method takes an already cached asset at once, or creates one and asks ResManager to
 * load it asynchronously, storing the texture in its m_ShadowN field when the callback arrives.
 * Start runs all five loads first and only then waits, so the one-second delay is the whole window
 * the asynchronous loads have. Any texture not stored by then is passed on as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadShadowPicture : MonoBehaviour {

    /// <summary>
    /// Paths relative to StreamingAssets; an empty or null path skips that load and leaves its
    /// m_ShadowN field null.
    /// </summary>
    public string url1 = "Shadow/shadow1.png";
    public string url2 = "Shadow/shadow2.png";
    public string url3 = "Shadow/shadow3.png";
    public string url4 = "Shadow/shadow4.png";
    public string url5 = "Shadow/shadow5.png";

    /// <summary>
    /// Targets of SetShadowPic; the mapping in Start decides which of the five textures each one
    /// receives, for example MaskMaterial7 through MaskMaterial12 all get the first shadow.
    /// </summary>
    public Material MaskMaterial1;
    public Material MaskMaterial2;
    public Material MaskMaterial3;
    public Material MaskMaterial4;
    public Material MaskMaterial5;
    public Material MaskMaterial6;
    public Material MaskMaterial7;
    public Material MaskMaterial8;
    public Material MaskMaterial9;
    public Material MaskMaterial10;
    public Material MaskMaterial11;
    public Material MaskMaterial12;
    public Material MaskMaterial13;
    public Material MaskMaterial14;
    public Material MaskMaterial15;
    public Material MaskMaterial16;
    public Material MaskMaterial17;
    public Material MaskMaterial18;
    public Material MaskMaterial19;
    public Material MaskMaterial20;
    public Material MaskMaterial21;
    public Material MaskMaterial22;
    public Material MaskMaterial23;

    /// <summary>
    /// Filled by the LoadMaskN methods, either at once from a cached asset or later from the load
    /// callback, and read once by Start after its wait.
    /// </summary>
    private Texture m_Shadow1;
    private Texture m_Shadow2;
    private Texture m_Shadow3;
    private Texture m_Shadow4;
    private Texture m_Shadow5;

	// Use this for initialization
	IEnumerator Start () {
        LoadMask1();
        LoadMask2();
        LoadMask3();
        LoadMask4();
        LoadMask5();

        // Gives the asynchronous loads time to finish; textures are read only once here, so a
        // callback arriving later updates the field but no material.
        yield return new WaitForSeconds(1.0f);
        SetShadowPic(MaskMaterial1, m_Shadow1);
        SetShadowPic(MaskMaterial2, m_Shadow2);
        SetShadowPic(MaskMaterial3, m_Shadow3);
        SetShadowPic(MaskMaterial4, m_Shadow4);
        SetShadowPic(MaskMaterial5, m_Shadow5);
        SetShadowPic(MaskMaterial7, m_Shadow1);
        SetShadowPic(MaskMaterial8, m_Shadow1);
        SetShadowPic(MaskMaterial9, m_Shadow1);
        SetShadowPic(MaskMaterial10, m_Shadow1);
        SetShadowPic(MaskMaterial11, m_Shadow1);
        SetShadowPic(MaskMaterial12, m_Shadow1);
        SetShadowPic(MaskMaterial13, m_Shadow2);
        SetShadowPic(MaskMaterial14, m_Shadow2);
        SetShadowPic(MaskMaterial15, m_Shadow2);
        SetShadowPic(MaskMaterial16, m_Shadow2);
        SetShadowPic(MaskMaterial17, m_Shadow2);
        SetShadowPic(MaskMaterial18, m_Shadow2);
        SetShadowPic(MaskMaterial19, m_Shadow2);
        SetShadowPic(MaskMaterial20, m_Shadow4);
        SetShadowPic(MaskMaterial21, m_Shadow3);
        SetShadowPic(MaskMaterial22, m_Shadow2);
        SetShadowPic(MaskMaterial23, m_Shadow1);

    }

    /// <summary>
    /// The other four LoadMask methods repeat these steps for their own url and field.
    /// </summary>
    void LoadMask1() {
        if (!string.IsNullOrEmpty(url1))
        {
            //load old texture
            ResManager.Asset asset = ResManager.Instance.GetAsset(url1, ResManager.AssetPath.StreamingAssets);
            // A null result means the asset is not cached yet, so a new one is created and loaded;
            // otherwise its texture is used immediately.
            if (asset == null)
            {
                Debug.Log("asset==null");
                asset = DynamicAsset.CreateAsset(url1, true);

                //async load new Asset
                ResManager.Instance.LoadAsset(asset, obj =>
                {
                    // Checks the path again when the callback runs, since url1 is a public field
                    // and may have been cleared or changed while loading.
                    if (string.IsNullOrEmpty(url1))
                        return;

                    // Stores the texture only if the loaded asset still matches the current path,
                    // so a stale load does not overwrite the field.
                    if (asset.url.Equals(url1))
                    {
                        m_Shadow1 = asset.texture;
                    }
                });
            }
            else {
                m_Shadow1 = asset.texture;
            }
        }
    }
    void LoadMask2()
    {
        if (!string.IsNullOrEmpty(url2))
        {
            //load old texture
            ResManager.Asset asset = ResManager.Instance.GetAsset(url2, ResManager.AssetPath.StreamingAssets);
            if (asset == null)
            {
                Debug.Log("asset==null");
                asset = DynamicAsset.CreateAsset(url2, true);

                //async load new Asset
                ResManager.Instance.LoadAsset(asset, obj =>
                {
                    if (string.IsNullOrEmpty(url2))
                        return;

                    if (asset.url.Equals(url2))
                    {
                        m_Shadow2 = asset.texture;
                    }
                });
            }
            else
            {
                m_Shadow2 = asset.texture;
            }
        }
    }
    void LoadMask3()
    {
        if (!string.IsNullOrEmpty(url3))
        {
            //load old texture
            ResManager.Asset asset = ResManager.Instance.GetAsset(url3, ResManager.AssetPath.StreamingAssets);
            if (asset == null)
            {
                Debug.Log("asset==null");
                asset = DynamicAsset.CreateAsset(url3, true);

                //async load new Asset
                ResManager.Instance.LoadAsset(asset, obj =>
                {
                    if (string.IsNullOrEmpty(url3))
                        return;

                    if (asset.url.Equals(url3))
                    {
                        m_Shadow3 = asset.texture;
                    }
                });
            }
            else
            {
                m_Shadow3 = asset.texture;
            }
        }
    }
    void LoadMask4()
    {
        if (!string.IsNullOrEmpty(url4))
        {
            //load old texture
            ResManager.Asset asset = ResManager.Instance.GetAsset(url4, ResManager.AssetPath.StreamingAssets);
            if (asset == null)
            {
                Debug.Log("asset==null");
                asset = DynamicAsset.CreateAsset(url4, true);

                //async load new Asset
                ResManager.Instance.LoadAsset(asset, obj =>
                {
                    if (string.IsNullOrEmpty(url4))
                        return;

                    if (asset.url.Equals(url4))
                    {
                        m_Shadow4 = asset.texture;
                    }
                });
            }
            else
            {
                m_Shadow4 = asset.texture;
            }
        }
    }
    void LoadMask5()
    {
        if (!string.IsNullOrEmpty(url5))
        {
            //load old texture
            ResManager.Asset asset = ResManager.Instance.GetAsset(url5, ResManager.AssetPath.StreamingAssets);
            if (asset == null)
            {
                Debug.Log("asset==null");
                asset = DynamicAsset.CreateAsset(url5, true);

                //async load new Asset
                ResManager.Instance.LoadAsset(asset, obj =>
                {
                    if (string.IsNullOrEmpty(url5))
                        return;

                    if (asset.url.Equals(url5))
                    {
                        m_Shadow5 = asset.texture;
                    }
                });
            }
            else
            {
                m_Shadow5 = asset.texture;
            }
        }
    }

    /// <summary>
    /// Logs when the texture is null but still assigns it, so the material's _MaskTex is then set
    /// to no texture.
    /// </summary>
    void SetShadowPic(Material _mat, Texture _tex) {
        if (_tex == null) {
            Debug.Log("bbb");
        }
        Debug.Log("aaaaaaaaaaaaaaaaaaa:  ");
        _mat.SetTexture("_MaskTex", _tex) ;
    }
}
