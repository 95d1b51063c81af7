/*
 * Gives BoxBase the oven's door and sprite paths, setting them before base.Start runs.
 */
using UnityEngine;

public class Oven : BoxBase
{
    protected override void Start()
    {
        m_ovendoorPath = "Texture/cupcake/6/oven_door";
        m_ovenStartPath = "tool/oven/oven1.png";
        m_ovenFinishPath = "tool/oven/oven2.png"; 
        base.Start();
    }
}
