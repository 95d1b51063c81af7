using UnityEngine;

/// <summary>
/// Two integer markers on an object for the level scripts: tag (which slot, area or flavour the
/// object stands for; -1 for none) and flag (a stage the scripts keep on it). The int tag hides
/// Component's string tag.
/// </summary>
public class BaseObject : MonoBehaviour
{
    public new int tag;
    public int flag;
}
