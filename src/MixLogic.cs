using UnityEngine;

/// <summary>
/// Mix step, using BaseLogic's forwarding unchanged.
/// </summary>
public class MixLogic : BaseLogic {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
