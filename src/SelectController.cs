/*
 * Controls the level selection map. Start hides the launch picture, disables the scroll's buttons
 * while it initialises or is dragged, enters the selection module, may offer the rate popup, and
 * slides the scroll content before a first-visit guide. OnEnable sets background music and the UI
 * click handler. EnterScene handles a tap on a level item: a RewardManager may claim it first;
 * otherwise further taps are locked, the item animates, and after a short delay its voice plays, a
 * start particle spawns and the matching level scene replaces this one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;
using DG.Tweening;
public class SelectController : MonoBehaviour
{
    

    public AudioClip bgMusic;
    public AudioClip bgMusic1;
    public GameObject gameUI;
    public GameObject itemScroll;
    public GameObject bglight;
    /// <summary>
    /// Set by the first accepted tap in EnterScene and never cleared in this class, so each
    /// instance enters only one level.
    /// </summary>
    bool m_isLock = false;
    float offset = -0.1f;
    // Use this for initialization
    void Start()
    {
            // When a launch picture object exists, it is shown without ads and hidden by coroutine
            // if it is still active.
            if(GameObject.Find("LaunchPic")!=null)
            {
            LaunchPic LaunchPicScript =  GameObject.Find("LaunchPic").GetComponent<LaunchPic>();
            LaunchPicScript.ShowPicWithNoAds();
            if(LaunchPicScript.pic.activeSelf)
            {
                StartCoroutine(LaunchPicScript.HideLuanchPic());
            }

            }
        gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Home", true);
        // Buttons are disabled while the scroll initialises or is dragged, so taps are ignored
        // then, and each end callback enables them again.
        itemScroll.GetComponent<ScrollRectExtends>().OnInitBeginCallBack = delegate ()
        {
            foreach (Button button in itemScroll.GetComponentsInChildren<Button>())
            {
                button.enabled = false;
            }
        };
        itemScroll.GetComponent<ScrollRectExtends>().OnInitEndCallBack = delegate ()
        {
            foreach (Button button in itemScroll.GetComponentsInChildren<Button>())
            {
                button.enabled = true;
            }
        };
        itemScroll.GetComponent<ScrollRectExtends>().OnBeginDragCallBack = delegate ()
        {
            // Dragging also clears any guide, such as the first-visit hand that Start shows later.
            GuideManager.Instance.RemoveAllGuides();
            foreach (Button button in itemScroll.GetComponentsInChildren<Button>())
            {
                button.enabled = false;
            }
        };
        itemScroll.GetComponent<ScrollRectExtends>().OnEndDragCallBack = delegate ()
        {
            foreach (Button button in itemScroll.GetComponentsInChildren<Button>())
            {
                button.enabled = true;
            }
        };
        if (bglight)
        {
            // Moves 1.5 units left over 5 seconds and back, looping forever.
            bglight.transform.DOMoveX(bglight.transform.position.x - 1.5f, 5).SetLoops(-1, LoopType.Yoyo);
        }

        // Ads are allowed only when GameData asks for them and they were not removed by purchase;
        // otherwise the module is entered with ads off.
        if (GameData.instance.isShowAd)
        {
            ModuleManager.Instance.EnterModule("food1.0_select", !PluginManager.Instance.IsAdRemovedByIAP);
        }
        else
        {
            ModuleManager.Instance.EnterModule("food1.0_select", false);
        }
        Debug.Log("UnlockManager.instance.GetLvCompleteCount()   "+UnlockManager.instance.GetLvCompleteCount());
        // Every third completed level, e.g. counts 3, 6 or 9, offers the rate popup unless rating
        // was already used, then resets the count either way.
        if (UnlockManager.instance.GetLvCompleteCount() >0 && (UnlockManager.instance.GetLvCompleteCount() % 3 == 0))
        {
            Debug.Log("调用了rate该方法！！！！！！==============================================");
            if (!UnlockManager.instance.GetRateused())
            {
                RateUsPopUp.CreateAlert();

            }
            UnlockManager.instance.ResetLvCompleteCount();
        }






        // The saved key holds 0 until the guide has been shown and 1 afterwards; a missing key is
        // written as 0.
        int isFirstEnter = 0;
        if (PlayerPrefs.HasKey("IsFirstEnterMap"))
        {
            isFirstEnter = PlayerPrefs.GetInt("IsFirstEnterMap");
        }
        else
        {
            PlayerPrefs.SetInt("IsFirstEnterMap",isFirstEnter);
        }
        // After the content slides to y 5 over 6 seconds, a first visit shows the guide on the
        // icecream item and saves 1, so it is not shown again.
        Sequence s = DOTween.Sequence();
        gameObject.SetActive(true);
        s.Append(itemScroll.GetComponent<ScrollRectExtends>().content.transform.DOMoveY(5f, 6f));
        s.AppendCallback(() =>
        {
            if (isFirstEnter == 0)
            {
                // Requires a child named icecream under the scroll content.
                GuideManager.Instance.ShowGuideTouch(itemScroll.GetComponent<ScrollRectExtends>().content.Find("icecream").position, true, 0f);
                isFirstEnter = 1;
                PlayerPrefs.SetInt("IsFirstEnterMap", isFirstEnter);
            }

        });
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_welcome_to_land);
    }
    void OnEnable()
    {
        // bgMusic goes through AudioManager when assigned; BgMusicPlayer starts its own track only
        // if none is playing.
        if (bgMusic)
        {
            AudioManager.Instance.PlayBgMusic(bgMusic);
        }
        if (bgMusic1)
        {

        }
        if (!BgMusicPlayer.IsPlayingBgMusic)
        {
            BgMusicPlayer.PlayBgMusic();
        }
        // Guides are cleared and the click handler reassigned each time the object is enabled.
        GuideManager.Instance.RemoveAllGuides();
        if (gameUI && gameUI.GetComponent<GameUIManager>())
        {
            gameUI.GetComponent<GameUIManager>().onClick = GameUINextOnClick;
        }
    }

    void OnDisable()
    {
        // Stops the welcome voice and clears guides whenever the map is disabled.
        AudioManager.Instance.StopSoundEffect(SoundConfig.Vo_welcome_to_land);
        GuideManager.Instance.RemoveAllGuides();
    }

    public void DelayPlay(float playtime, float pausetime, string path)
    {
        // A pause of 0.01 seconds or less plays the track once; longer pauses start a repeating
        // cycle.
        if (pausetime > 0.01)
        {
            StartCoroutine(DoDelayPlay(playtime, pausetime, path));
        }
        else
        {
            this.PlayMusic(path);
        }
    }

    IEnumerator DoDelayPlay(float playtime, float pausetime, string path)
    {
        // Each cycle restarts the track after playtime plus pausetime seconds, with no stop in
        // between.
        while (true)
        {
            PlayMusic(path);
            yield return new WaitForSeconds(playtime);
            yield return new WaitForSeconds(pausetime);
        }
    }

    void PlayMusic(string path)
    {
        AudioManager.Instance.PlayMusic(path);
    }

    void StopMusic(string path)
    {

    }
    void GameUINextOnClick(GameObject go)
    {
        // Btn_Next replaces this scene with the choose scene; Btn_Home only logs here.
        if (go.name == "Btn_Next")
        {
            MySceneManager.Instance.ReplaceScene("0_3_ChooseScene", 1);

        }
        if(go.name =="Btn_Home")
        {
            Debug.Log("进入了方法！");
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void EnterScene(GameObject go)
    {
        Debug.Log("======OnClickCallback");
        // A RewardManager on the scroll may claim the tap; when Requeset returns true, the level
        // is not entered.
        RewardManager tempScript = itemScroll.GetComponent<RewardManager>();
        if (tempScript != null)
        {
            bool result = tempScript.Requeset(go);
            Debug.Log("======request===" + result);
            if (result)
                return;
        }

        // Blocks every later tap once a level has been chosen.
        if (m_isLock)
            return;
        m_isLock = true;
        // Every ItemEffect under the tapped item starts its bounce; each bounces at most once.
        ItemEffect[] itemEffects = go.GetComponentsInChildren<ItemEffect>();
        foreach (ItemEffect t in itemEffects)
        {
            t.BeginEffect();
        }

        // The item's house child bobs 40 units up and back each second, looping; the sign child,
        // if present, rocks by 20 degrees.
        go.transform.Find("house").DOLocalMoveY(40, 1).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        if (go.transform.Find("sign"))
        {
            go.transform.Find("sign").DORotate(new Vector3(0, 0, -20), 1, RotateMode.LocalAxisAdd).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        }
        if (itemScroll)
        {
            // Dragging is turned off so the map stays still until the scene changes.
            itemScroll.GetComponent<ScrollRectExtends>().dragEnable = false;
        }

        

        // One sparkle sound plays directly below and another from the sequence's first callback;
        // after 0.5 seconds the item switch runs.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendCallback(()=>{
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sparkle_pop_bonus);
            });
        sequence.AppendInterval(0.5f);
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sparkle_pop_bonus);
        sequence.AppendCallback(() =>
        {

            // The item's name picks the voice line and scene: cheese goes to Level1, cotton to
            // Level2, icecream to Level3, marshmallow to Level4 and lette to Level5; any other
            // name does nothing.
            switch (go.name)
            {
                case "cheese":
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_rainbow_grilled_cheese);
                    // Each case loads the start particle, parents it to the item, sets the UI
                    // sorting layer at order 100, plays it and centres it on the item before the
                    // scene is replaced.
                    GameObject cheeseEffect = Instantiate(Resources.Load("Prefab/Start")) as GameObject;
                    cheeseEffect.transform.SetParent(go.transform);
                    cheeseEffect.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                    cheeseEffect.GetComponent<Particle2DSystem>().sortingOrder = 100;
                    cheeseEffect.GetComponent<Particle2DSystem>().Play();
                    cheeseEffect.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
                    MySceneManager.Instance.ReplaceScene("Level1", 0);
                    break;
                case "lette":
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_rainbow_latte);
                    GameObject latteEffect = Instantiate(Resources.Load("Prefab/Start")) as GameObject;
                    latteEffect.transform.SetParent(go.transform);
                    latteEffect.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                    latteEffect.GetComponent<Particle2DSystem>().sortingOrder = 100;
                    latteEffect.GetComponent<Particle2DSystem>().Play();
                    latteEffect.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
                    MySceneManager.Instance.ReplaceScene("Level5", 0);
                    break;
                case "icecream":
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_rainbow_ice_cream_rolls);
                    GameObject iceCreamEffect = Instantiate(Resources.Load("Prefab/Start")) as GameObject;
                    iceCreamEffect.transform.SetParent(go.transform);
                    iceCreamEffect.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                    iceCreamEffect.GetComponent<Particle2DSystem>().sortingOrder = 100;
                    iceCreamEffect.GetComponent<Particle2DSystem>().Play();
                    iceCreamEffect.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
                    MySceneManager.Instance.ReplaceScene("Level3", 0);
                    break;
                case "cotton":
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_unicorn_cotton_candy);
                    GameObject cottonEffect = Instantiate(Resources.Load("Prefab/Start")) as GameObject;
                    cottonEffect.transform.SetParent(go.transform);
                    cottonEffect.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                    cottonEffect.GetComponent<Particle2DSystem>().sortingOrder = 100;
                    cottonEffect.GetComponent<Particle2DSystem>().Play();
                    cottonEffect.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
                    MySceneManager.Instance.ReplaceScene("Level2", 0);
                    break;
                case "marshmallow":
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_magic_marshmallow_wands);
                    GameObject marshmallowEffect = Instantiate(Resources.Load("Prefab/Start")) as GameObject;
                    marshmallowEffect.transform.SetParent(go.transform);
                    marshmallowEffect.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                    marshmallowEffect.GetComponent<Particle2DSystem>().sortingOrder = 100;
                    marshmallowEffect.GetComponent<Particle2DSystem>().Play();
                    marshmallowEffect.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
                    MySceneManager.Instance.ReplaceScene("Level4", 0);
                    break;
                default:
                    break;
            }
        });

        // Background music stops at once, before the delayed switch runs.
        BgMusicPlayer.StopBgMusic();
    }
}
