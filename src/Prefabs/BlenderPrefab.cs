using UnityEngine;

/// <summary>
/// The prefabs "Prefab/Blender0" and "Prefab/Blender1": the blender (Blender) with the fruit
/// picture that fades as it blends, its switch and its cup (BlenderCup) with the
/// knife. Blender0 works by itself: a tap on its switch starts it. Blender1 is worked by hand,
/// turning its switch by dragging it, so a tap does nothing. The art is left blank.
/// </summary>
public static class BlenderPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/Blender0", () => Build("Blender0", true));
        Resources.Register("Prefab/Blender1", () => Build("Blender1", false));
    }

    static void Build(string name, bool autoWork)
    {
        GameObject root = new GameObject(name);
        Blender blender = root.AddComponent<Blender>();
        blender.m_autoWork = autoWork;
        blender.m_Coconut = AddChild("fruit", root.transform, new Vector3(0, 1, 0));
        blender.m_switch = AddChild("switch", root.transform, new Vector3(0, -2.5f, 0));
        blender.m_switch.AddComponent<BoxCollider2D>();
        if (autoWork)
        {
            blender.m_switch.AddComponent<SpriteTouch>();
            blender.m_switch.AddComponent<SwitchWire>();
        }
        blender.m_cup = new GameObject("cup");
        blender.m_cup.transform.SetParent(root.transform, false);
        blender.m_cup.transform.localPosition = new Vector3(0, 1, 0);
        blender.m_cup.AddComponent<BlenderCup>().m_knife = AddChild("knife", blender.m_cup.transform, new Vector3(0, -1, 0));
    }

    static GameObject AddChild(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name, typeof(SpriteRenderer));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// The prefab's setting that sends a tap on the switch to the blender's OnSwitchClick.
    /// </summary>
    class SwitchWire : MonoBehaviour
    {
        void Awake()
        {
            GetComponent<SpriteTouch>().onTouch.AddListener(GetComponentInParent<Blender>().OnSwitchClick);
        }
    }
}
