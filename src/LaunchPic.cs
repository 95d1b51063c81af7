using UnityEngine;
using System.Collections;

public class LaunchPic : MonoBehaviour {
    public GameObject pic;

    void Start () {
	
	}
	
	void Update () {
	
	}

    public void ShowLauncherPic()
    {
    }
    public void ShowPicWithNoAds()
    {
    }

    /// <summary>
    /// Only waits 1.5 seconds; it must be started with StartCoroutine.
    /// </summary>
    public IEnumerator HideLuanchPic()
    {
        yield return new WaitForSeconds(1.5f);
    }
}
