using UnityEngine;

/// <summary>
/// Captures what the screen shows into a texture the size of the screen, for a painter to take
/// bites out of. Nothing is rendered in this build, so the capture is blank: opaque black.
/// </summary>
public class ScreenCapture : MonoBehaviour
{
    public Texture2D CaptureTexture2D(bool hasAlpha)
    {
        Texture2D texture = new Texture2D(Screen.width, Screen.height);
        Color[] pixels = new Color[Screen.width * Screen.height];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = Color.black;
        }
        texture.SetPixels(pixels);
        texture.Apply();
        return texture;
    }
}
