using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads the game's pictures by path. The read finishes a frame later, as a file read does;
/// LoadTexture hands the texture to a callback or puts it on an object's SpriteRenderer or
/// Image, LoadSprite reads at once. The art is not part of this build, so what is read is a
/// blank picture named after its path: opaque white, 100 pixels square, shown one unit square.
/// </summary>
public static class SpriteLoader
{
    public enum ResourceType
    {
        StreamingAssets
    }

    private const int BlankSize = 100;

    public static IEnumerator LoadTexture(ResourceType type, string path, Action<Texture2D> onLoaded)
    {
        yield return null;
        onLoaded(ReadTexture(path));
    }

    /// <summary>
    /// Shows the picture on target's SpriteRenderer, or on its Image when it has no
    /// SpriteRenderer, then calls onLoaded.
    /// </summary>
    public static IEnumerator LoadTexture(ResourceType type, string path, GameObject target, Action onLoaded = null)
    {
        yield return null;
        Sprite sprite = MakeSprite(ReadTexture(path));
        SpriteRenderer spriteRenderer = target.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = sprite;
        }
        else if (target.GetComponent<Image>() != null)
        {
            target.GetComponent<Image>().sprite = sprite;
        }
        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    public static Sprite LoadSprite(string path)
    {
        return MakeSprite(ReadTexture(path));
    }

    /// <summary>
    /// A sprite of the whole texture, pivot in the middle, 100 pixels to the unit.
    /// </summary>
    internal static Sprite MakeSprite(Texture2D texture)
    {
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.FullRect);
        sprite.name = texture.name;
        return sprite;
    }

    internal static Texture2D ReadTexture(string path)
    {
        Texture2D texture = new Texture2D(BlankSize, BlankSize);
        texture.name = path;
        Color[] pixels = new Color[BlankSize * BlankSize];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = Color.white;
        }
        texture.SetPixels(pixels);
        texture.Apply();
        return texture;
    }
}
