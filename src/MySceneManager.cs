/// <summary>
/// Scene changes go through the loading page (SceneLoading), which fades out, loads the scene,
/// and is removed once the new scene is in.
/// </summary>
public class MySceneManager
{
    private static MySceneManager m_instance;

    public static MySceneManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new MySceneManager();
            }
            return m_instance;
        }
    }

    public void ReplaceScene(string sceneName, float delay = 0f, bool showAd = true)
    {
        SceneLoading loading = SceneLoading.Create(sceneName, showAd, delay);
        loading.OnLoadEnd -= OnLoadEnd;
        loading.OnLoadEnd += OnLoadEnd;
    }

    /// <summary>
    /// A scene with a page script (BasePageManager) removes the loading page itself once its
    /// preload is done, so it is removed here only for scenes without one.
    /// </summary>
    void OnLoadEnd(SceneLoading loading)
    {
        if (UnityEngine.Object.FindObjectOfType<BasePageManager>() == null)
        {
            loading.Remove();
        }
    }
}
