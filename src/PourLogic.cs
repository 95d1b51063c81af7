using UnityEngine;

/// <summary>
/// Pour step, using BaseLogic's forwarding unchanged.
/// </summary>
public class PourLogic : BaseLogic
{
   

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
