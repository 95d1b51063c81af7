using UnityEngine;

/// <summary>
/// Base of the effects an item plays when it is tapped. BeginEffect starts the effect and
/// EndEffect ends it; the base plays nothing, so a subclass adds its own tweens and sounds.
/// </summary>
public class ItemEffectBase : MonoBehaviour
{
    public virtual void BeginEffect()
    {
    }

    public virtual void EndEffect()
    {
    }
}
