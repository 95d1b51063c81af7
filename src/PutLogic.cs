using UnityEngine;

/// <summary>
/// Put step, using BaseLogic's forwarding unchanged.
/// </summary>
public class PutLogic : BaseLogic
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
