using UnityEngine;

/// <summary>
/// Paint step, using BaseLogic's forwarding unchanged.
/// </summary>
public class PaintLogic : BaseLogic {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
