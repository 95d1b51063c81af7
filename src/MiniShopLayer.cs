/*
 * Runs a compact shop popup built on ShopPopUpController. Every button sends its click to one
 * callback that switches on the clicked object's BaseObject tag: buying a package, opening the
 * full shop, closing, or offering a rewarded video. m_isDec decides whether the decoration or the
 * food pack button stays visible, and it is read only in Start. Listeners on unlockAction receive
 * true when the video path unlocks content, after which the popup destroys itself.
 */
using DragonU3DSDK;
using UnityEngine;
using UnityEngine.EventSystems;

public class MiniShopLayer : ShopPopUpController
{

    public GameObject m_fullPack;
    public GameObject m_decPack;
    public GameObject m_foodPack;
    public GameObject m_shopPack;
    public GameObject m_getFreePack;
    public GameObject m_close;
    /// <summary>
    /// Read once in Start. Changing it afterwards, including through IsDec, does not swap the
    /// visible pack button.
    /// </summary>
    public bool m_isDec = false;
    /// <summary>
    /// Cleared when closing, so clicks during the disappear animation are ignored.
    /// </summary>
    public bool m_btnEnable = true;
    public event System.Action<bool> unlockAction;
    /// <summary>
    /// This class only clears the flag, on every accepted click.
    /// </summary>
    public static bool isOpen = false;
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        MyEventTriggerListener.Get(m_fullPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_decPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_foodPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_shopPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_getFreePack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_close).OnClick += OnClickCallback;


        if (m_isDec)
        {
            m_foodPack.SetActive(false);
        }
        else
        {
            m_decPack.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool IsDec
    {
        get
        {
            return m_isDec;
        }

        set
        {
            m_isDec = value;
            Debug.Log("============m_isDec======" + m_isDec);
        }
    }

    private void OnClickCallback(GameObject go, PointerEventData eventData)
    {
        Debug.Log("============OnClickCallback======");
        if (!m_btnEnable)
        {
            return;
        }
        // Tags map as follows: 0 buys all, 1 food, 2 decoration, 3 opens the full shop, 4 rewarded
        // video, 5 close. The buy calls pass true for isAutoClose. Every wired button must carry a
        // BaseObject, or GetComponent returns null and reading tag throws.
        int tag = go.GetComponent<BaseObject>().tag;
        Debug.Log("============tag======" + tag);
        isOpen = false;

        if (tag == 5)
        {
            m_btnEnable = false;
            OnClickClose();
        }
        else if (tag == 4)
        {
            OnClikWatchVideo();
        }
        else if (tag == 3)
        {
            var preb = UnityEngine.Resources.Load("Prefab/ShopLayer") as GameObject;
            var layer = UnityEngine.Object.Instantiate(preb);
            // The full shop becomes a sibling of this popup, keeping the prefab's layout, while
            // this popup stays open beneath it.
            layer.transform.SetParent(this.transform.parent, false);
        }
        else if (tag == 0)
        {
            OnClickShopBuyAll(true);
        }
        else if (tag == 1)
        {
            OnClickShopBuyFood(true);
        }
        else if (tag == 2)
        {
            OnClickShopBuyDecoration(true);
        }
        else if (tag == 3)
        {
            OnClickShopBuyAds(true);
        }
    }


    private void OnClikWatchVideo()
    {
        // Debug Test
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // In the editor the reward is granted at once without an ad: sound,
            // unlockAction(true), then the popup is destroyed.
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Unlock, 1, 0.1f);
            if (unlockAction != null)
            {
                unlockAction(true);
            }
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }

        if (!PluginManager.netAvailable)
        {
            // When offline, an alert is shown and the inherited onOpen runs again, and no ad is
            // loaded.
            PluginManager.Instance.internalSDk.popAlertDialog("Unlocking requires an internet connection yet it seems like you are not connected to the internet. Please check your settings or try again later.");
            onOpen();
            return;
        }

        // If the RewardAds prefab fails to load, the click does nothing. Otherwise OnReward is
        // subscribed before the ad is attached under "/Canvas".
        var preb = Resources.Load<RectTransform>("Prefab/RewardAds");
        if (preb)
        {
            var ads = Instantiate(preb) as RectTransform;
            RewardAds rewardads = ads.GetComponent<RewardAds>();
            rewardads.OnReward += OnReward;
            ads.SetParent(GameObject.Find("/Canvas").transform, false);
        }
    }


    /// <summary>
    /// 解锁方块回调
    /// </summary>
    private void OnReward(string itemName, int amount, bool isSkipped)
    {
        // Music volume is restored to full. unlockAction fires only when the ad was not skipped,
        // yet the popup is destroyed either way.
        AudioManager.Instance.bgMusicVolume = 1f;
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Unlock, 1, 0.1f);
        if (!isSkipped && unlockAction != null)
        {
            unlockAction(true);
        }
        GameObject.Destroy(this.gameObject);
    }
}
