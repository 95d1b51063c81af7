using UnityEngine;
using System.Collections;

public class LaunchPic : MonoBehaviour {
    public GameObject pic;

    void Start () {
        // The splash outlives the launch scene, so the next scenes can find and hide it.
        DontDestroyOnLoad(gameObject);
	}
	
	void Update () {
	
	}

    public void ShowLauncherPic()
    {
        pic.SetActive(true);
    }

    /// <summary>
    /// The splash stands in for the interstitial, so it shows only when ads are removed.
    /// </summary>
    public void ShowPicWithNoAds()
    {
        if (PluginManager.Instance.IsAdRemovedByIAP)
        {
            pic.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the splash after 1.5 seconds; it must be started with StartCoroutine.
    /// </summary>
    public IEnumerator HideLuanchPic()
    {
        yield return new WaitForSeconds(1.5f);
        pic.SetActive(false);
    }
}
