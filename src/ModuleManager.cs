using UnityEngine;

/// <summary>
/// Reports each screen (module) the player enters as a screen-begin event in the log, and shows
/// an interstitial on entering a screen when asked to.
/// </summary>
public class ModuleManager
{
    private static ModuleManager m_instance;

    public static ModuleManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ModuleManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// With showAd set, the ad plug-in is asked for an interstitial; whether one shows is up to
    /// the plug-in.
    /// </summary>
    public void EnterModule(string moduleName, bool showAd = false)
    {
        Debug.Log("ScreenBegin: " + moduleName);
        if (showAd)
        {
            PluginManager.Instance.adsPlugin.ShowAd((int)AdType.Interstitial_Ad);
        }
    }
}
