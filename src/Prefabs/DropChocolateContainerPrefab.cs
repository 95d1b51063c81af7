using UnityEngine;

/// <summary>
/// The prefab "Prefab/DropChocolateContainer": the chips that fly off when the chocolate is
/// broken, each a falling trigger body (DropChocolate) that fades away or vanishes into the pot.
/// The art is left blank.
/// </summary>
public static class DropChocolateContainerPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/DropChocolateContainer", Build);
    }

    static void Build()
    {
        GameObject root = new GameObject("DropChocolateContainer");
        for (int i = 0; i < 4; i++)
        {
            GameObject chip = new GameObject("chip" + i, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(marshmallow.DropChocolate));
            chip.transform.SetParent(root.transform, false);
            chip.transform.localPosition = new Vector3(-0.3f + 0.2f * i, 0, 0);
            CircleCollider2D collider = chip.AddComponent<CircleCollider2D>();
            collider.radius = 0.1f;
            collider.isTrigger = true;
        }
    }
}
