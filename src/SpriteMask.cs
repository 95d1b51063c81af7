using UnityEngine;

/// <summary>
/// The studio's sprite mask (not Unity's): the sprites drawn with maskMaterials show only inside
/// maskSize, a rectangle in the mask object's own space. Each frame the rectangle, placed in
/// the world, goes to those materials as "_ClipRect" (min x, min y, max x, max y), the
/// rectangle their shader cuts the sprites to.
/// </summary>
public class SpriteMask : MonoBehaviour
{
    public Rect maskSize;
    public Material[] maskMaterials = new Material[0];

    void LateUpdate()
    {
        Vector3 a = transform.TransformPoint(new Vector3(maskSize.xMin, maskSize.yMin, 0));
        Vector3 b = transform.TransformPoint(new Vector3(maskSize.xMax, maskSize.yMax, 0));
        Vector4 clipRect = new Vector4(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
        foreach (Material material in maskMaterials)
        {
            if (material != null)
            {
                material.SetVector("_ClipRect", clipRect);
            }
        }
    }
}
