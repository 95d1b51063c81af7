using UnityEngine;

/// <summary>
/// Cut step, using BaseLogic's forwarding unchanged.
/// </summary>
public class CutLogic : BaseLogic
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
