/*
 * Drives a scene transition on a persistent overlay. After an optional delay it fades a block
 * image in, loads an intermediate loading scene and then the target, raising OnLoadStart,
 * OnLoading and OnLoadEnd along the way. The overlay stays until Remove, which either waits for an
 * interstitial to close or fades out, then destroys itself and raises OnRemoved.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoading : MonoBehaviour
{
    /// <summary>
    /// 记录上一个场景的名称
    /// </summary>
    public static string prevSceneName = string.Empty;
    /// <summary>
    /// 记录当前场景的名称
    /// </summary>
    public static string currSceneName = string.Empty;
    public static SceneLoading current;

    //是否显示广告
    public bool isShowAd = false;
    public Image block;
    public float delay;
    public string nextScene;
    public bool showIcon = true;
    public float tweenTime = 0.5f;

    AsyncOperation m_ao;

    public event Action<SceneLoading> OnLoadStart;
    public event Action<SceneLoading> OnLoading;
    public event Action<SceneLoading> OnLoadEnd;
    public event Action<SceneLoading> OnRemoved;

    void Awake()
    {
        DontDestroyOnLoad (gameObject);
        // Set during Instantiate, before Start runs, so Create returns this object instead of
        // starting a second transition.
        current = this;
        InputUtil.isOnUI = true;
    }

    /// <summary>
    /// 场景淡出、加载新场景
    /// </summary>
	IEnumerator Start()
    {
        block.color = new Color(0, 0.78431374f, 0.78431374f, 0);
        transform.GetChild(0).gameObject.SetActive(false);
        yield return new WaitForSeconds(delay);

        //通知场景消失也一定程度上包含启动新场景的意思
        if (OnLoadStart != null) OnLoadStart(this);

        // Without a target name, only OnLoadStart fires and the overlay just waits for Remove.
        if (!string.IsNullOrEmpty(nextScene)) StartCoroutine(LoadNextScene());
    }

    IEnumerator LoadNextScene()
    {
        prevSceneName = SceneManager.GetActiveScene().name;
        
        Messenger.Cleanup();
        // With showIcon, the block fades in, the first child appears, and the block fades back out
        // to leave the child visible. Otherwise the block stays opaque.
        if (showIcon)
        {
            yield return block.DOFade(1, tweenTime).WaitForCompletion();
            transform.GetChild(0).gameObject.SetActive(true);

            yield return block.DOFade(0, tweenTime).WaitForCompletion();
        }
        else
        {
            yield return block.DOFade(1, tweenTime).WaitForCompletion();
            transform.GetChild(0).gameObject.SetActive(false);
        }

        m_ao = SceneManager.LoadSceneAsync("CCATS1072_LoadingPage");
        while (!m_ao.isDone)
        {
            yield return 0;
        }

        //场景加载后我们需要给一帧的时间来调用Start方法，这样子场景里的对象才被成功创建
        yield return new WaitForEndOfFrame();

        if (OnLoading != null) OnLoading(this);

        // Set after OnLoading fires, so its listeners still see the previous value.
        currSceneName = nextScene;

        m_ao = SceneManager.LoadSceneAsync(nextScene);
        while (!m_ao.isDone)
        {
            yield return 0;
        }
        m_ao = null;

        if (OnLoadEnd != null) OnLoadEnd(this);
    }

    /// <summary>
    /// 自我销毁
    /// </summary>
    public void Remove()
    {
        //显示插屏优先级最高
        if (isShowAd && !PluginManager.Instance.IsAdRemovedByIAP && PluginManager.Instance.adsPlugin.ShowAd((int)AdType.Interstitial_Ad))
        {
            // The ad call is tried last, so no interstitial is requested unless isShowAd is set
            // and ads are not removed. When the ad shows, teardown waits for its close event.
            PluginManager.Instance.OnAdsWillRemoveHandler += OnAdRemoved;
        }
        else
        {
            float delayTime = 0f;
            // A 0.6 second delay keeps the icon on screen before the fade-out when showIcon is
            // set.
            if (showIcon)
                delayTime = 0.6f;
            //使用DOTween插件的延时完成方法，比携程（Coroutine）更加方便
            block.DOFade(0, tweenTime).SetDelay(delayTime).OnComplete(() =>
            {
                // Once the object is destroyed, current compares equal to null in Unity, which
                // lets Create start the next transition.
                if (gameObject) Destroy(gameObject);
                InputUtil.isOnUI = false;
                if (OnRemoved != null) OnRemoved(this);
            });
        }
    }

    // 处理插屏关闭事件
    void OnAdRemoved(AdType type)
    {
        if (type == AdType.Interstitial_Ad)
        {
            // Unsubscribes first so the teardown runs for one close event only. Other ad types are
            // ignored.
            PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdRemoved;
            if (gameObject) Destroy(gameObject);
            InputUtil.isOnUI = false;
            if (OnRemoved != null) OnRemoved(this);
        }
    }

    /// <summary>
    /// 场景动态加载工厂
    /// </summary>
    public static SceneLoading Create(string nextScene,bool showAds, float delay = 0)
    {
        //如果正在加载场景，则停止创建
        if (current == null)
        {
            var prefab = Resources.Load<SceneLoading>("Lanvoro1083/SceneLoading");
            var instance = Instantiate (prefab);

            instance.nextScene = nextScene;
            instance.delay = delay;
            instance.isShowAd = showAds;
            return instance;
        }

        // While a transition is running, the arguments are ignored and the existing loader is
        // returned.
        return current;
    }
}
