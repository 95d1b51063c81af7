/*
 * Persistent singleton that applies frame rate and multi-touch settings and reacts to
 * PluginManager ad events. When an interstitial or video ad shows, it is counted, time pauses and
 * a click-block window starts. When one closes, it is uncounted, the black overlay is removed and
 * time resumes. After the window, Update lets a press force the ad to collapse.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class MyGlobalManager : MonoBehaviour
{
    private static MyGlobalManager m_instance;
    public int frameRate = 60;
    public bool multiTouchEnabled;
    public UnityEvent onAppResume;

    public static MyGlobalManager Instance
    {
        get
        {
            // A missing instance is created on a new object. AddComponent runs Awake at once,
            // which registers the instance, persists it and applies the settings.
            if (m_instance == null)
            {
                GameObject go = new GameObject("[GlobalManager]");
                return go.AddComponent<MyGlobalManager>();
            }
            return m_instance;
        }
    }

    void Awake()
    {
        // A later copy destroys itself, so the first keeps its settings and subscriptions.
        if (m_instance)
        {
            Destroy(this.gameObject);
            return;
        }
        this.name = "[GlobalManager]";
        m_instance = this;
        DontDestroyOnLoad(this.gameObject);

        Application.targetFrameRate = frameRate;
        Input.multiTouchEnabled = multiTouchEnabled;
    }

    private int _ads;
    private float _canClickTime;

    void Start()
    {
        PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
        PluginManager.Instance.OnAdsShowHandler += PauseGame;
        PluginManager.Instance.OnAdsWillRemoveHandler += CountineGame;

        PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
    }

    void OnApplicationWillEnterForeground()
    {
        if (null != onAppResume)
        {
            onAppResume.Invoke();
        }

        if (!PluginManager.Instance.IsAdRemovedByIAP)
        {
            // Shows only from build index showBannerSceneIdx upward, and only while isIap is
            // clear, no scene transition is running and no screen ad is already shown. For
            // example, with showBannerSceneIdx 2, scene 1 is skipped and scene 2 qualifies.
            if (SceneManager.GetActiveScene().buildIndex > PluginManager.Instance.showBannerSceneIdx - 1 &&
                !PluginManager.Instance.isIap && SceneLoading.current == null && !PluginManager.Instance.CheckScreenAdIsShowed())
            {
                Debug.Log("OnApplicationWillEnterForeground: will show interstitial.");
                GlobalBlackPopUp.ShowLoading(() =>
                {
                    //显示插屏
                    if (!PluginManager.Instance.adsPlugin.ShowAd((int)AdType.Interstitial_Ad))
                    {
                        // A failed show removes any black overlay left on screen.
                        GlobalBlackPopUp.Remove();
                    }
                });
            }
        }
    }

    #region token
    private void OnAdsShowHandler(AdType type)
    {
        if (type == AdType.Interstitial_Ad
            || type == AdType.Video_Ad)
        {
            _ads++;
            // Opens a delay before clicks count. Update subtracts 0.01 per frame, so 3 lasts about
            // 300 frames.
            _canClickTime = 3f;
            print("Ads>>" + _ads);
        }
    }
    private void OnAdsRemoveHandler(AdType type)
    {

        if (type == AdType.Interstitial_Ad
            || type == AdType.Video_Ad)
        {
            _ads--;
            print("Ads>>" + _ads);
            GlobalBlackPopUp.Remove();
        }
    }

    public void SendEnterGame()
    {
        if (Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Unity's Java bridge fetches the current activity and calls its sendEnterGame method.
            // The using blocks release both Java references.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("sendEnterGame");
                }
            }
        }
    }
    #endregion

    void CountineGame(AdType type)
    {
        if (type == AdType.Interstitial_Ad || type == AdType.Video_Ad)
        {
            Debug.Log("111test_____________________CountineGame");
            Time.timeScale = 1;
        }
    }

    void PauseGame(AdType type)
    {
        if (type == AdType.Interstitial_Ad || type == AdType.Video_Ad)
        {
            Debug.Log("111test_____________________PauseGame");
            Time.timeScale = 0;
        }
    }

    void Update()
    {
        _canClickTime -= 0.01f;
        // Once the window has passed while an ad is counted, a press forces a collapse. It clears
        // the pending interstitial reward, sends PluginManager an OnAdsCollapsed message with a
        // JSON ad type, zeroes the count and unpauses time and audio.
        if (_canClickTime < 0 && _ads > 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                print("Ads>> click");
                PluginManager.Instance.OnInterstitialRewardAction = null;
                PluginManager.Instance.SendMessage("OnAdsCollapsed", "{\"ad_type\":\"" + (int)AdType.Interstitial_Ad + "\"}");
                _ads = 0;
                Time.timeScale = 1;
                AudioListener.pause = false;
            }
        }
    }
}
