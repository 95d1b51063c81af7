using UnityEngine;

/// <summary>
/// What TouchManager reports of a touch: where it is, in the world.
/// </summary>
public class TouchEventArgs
{
    public Vector3 touchedPos;
}
