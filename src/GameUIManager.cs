/*
 * Runs the game's button bar. Start connects each known button child to one click handler, and
 * OnEnable subscribes show, hide and gate handlers to Messenger events. Clicks are turned into
 * Messenger events, scene changes or callbacks. Buttons are found by name among direct children,
 * so each child's name must equal one of the string constants. A half-second debounce and the
 * m_btnEnable and m_btnNext flags decide whether a click acts, and hiding uses UIEffect, a
 * sideways slide for Next, or plain deactivation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;

public class GameUIManager : MonoBehaviour
{
    /// <summary>
    /// Chooses which buttons ShowUILayer reveals; only HomeUI has buttons attached.
    /// </summary>
    public enum GameUIType
    {
        HomeUI,
        NormalUI,
        ShareUI,

    }


    //按鈕事件
    public const string EVENT_CLICK_NEXT_BTN = "EVENT_CLICK_NEXT_BTN";
    /// <summary>
    /// OnEnable listens for the SHOW and HIDE names, and OnClickCallback dispatches most of the
    /// CLICK names for other code to hear.
    /// </summary>
    public const string EVENT_SHOW_NEXT_BTN = "EVENT_SHOW_NEXT_BTN";
    public const string EVENT_HIDE_NEXT_BTN = "EVENT_HIDE_NEXT_BTN";

    public const string EVENT_CLICK_RESET_BTN = "EVENT_CLICK_RESET_BTN";
    public const string EVENT_SHOW_RESET_BTN = "EVENT_SHOW_RESET_BTN";
    public const string EVENT_HIDE_RESET_BTN = "EVENT_HIDE_RESET_BTN";

    public const string EVENT_CLICK_EAT_BTN = "EVENT_CLICK_EAT_BTN";
    public const string EVENT_SHOW_EAT_BTN = "EVENT_SHOW_EAT_BTN";
    public const string EVENT_HIDE_EAT_BTN = "EVENT_HIDE_EAT_BTN";

	public const string EVENT_CLICK_EATAGAIN_BTN = "EVENT_CLICK_EATAGAIN_BTN";
	public const string EVENT_SHOW_EATAGAIN_BTN = "EVENT_SHOW_EATAGAIN_BTN";
	public const string EVENT_HIDE_EATAGAIN_BTN = "EVENT_HIDE_EATAGAIN_BTN";

    public const string EVENT_CLICK_START_BTN = "EVENT_CLICK_START_BTN";
    public const string EVENT_SHOW_START_BTN = "EVENT_SHOW_START_BTN";
    public const string EVENT_HIDE_START_BTN = "EVENT_HIDE_START_BTN";

    public const string EVENT_CLICK_HOME_BTN = "EVENT_CLICK_HOME_BTN";
    public const string EVENT_SHOW_HOME_BTN = "EVENT_SHOW_HOME_BTN";
    public const string EVENT_HIDE_HOME_BTN = "EVENT_HIDE_HOME_BTN";

    public const string EVENT_CLICK_MENU_BTN = "EVENT_CLICK_MENU_BTN";
    public const string EVENT_SHOW_MENU_BTN = "EVENT_SHOW_MENU_BTN";
    public const string EVENT_HIDE_MENU_BTN = "EVENT_HIDE_MENU_BTN";
    public const string EVENT_JUMP_MENU_BTN = "EVENT_JUMP_MENU_BTN";

    /// <summary>
    /// These are received only to flip m_btnNext, which gates what a Next click does.
    /// </summary>
    public const string EVENT_ENABLE_NEXT = "EVENT_ENABLE_NEXT";
    public const string EVENT_DISABLE_NEXT = "EVENT_DISABLE_NEXT";

    /// <summary>
    /// Raised after the switch for every click that passes the enable and debounce checks, whatever
    /// the button was.
    /// </summary>
    public System.Action<GameObject> onClick;

    public System.Action<GameObject> onReset;

    public System.Action<GameObject> onEat;
    public System.Action<GameObject> onEatAgain;
    /// <summary>
    /// Called with the Serve button when it is clicked, after m_btnEnable has been cleared.
    /// </summary>
    public System.Action<GameObject> onServe;

    /// <summary>
    /// 無效化按钮：拖动或者交互过程中用来处理一些特殊效果
    /// </summary>
    public bool m_btnEnable = true;

    /// <summary>
    /// btn click callback
    /// </summary>
    private bool m_btnClick = false;

    /// <summary>
    /// 返回地图按钮： 控制是否通过一转玩按钮返回地图
    /// </summary>
    public bool m_btnHomeMap = true;

    //Home按鈕
    public const string HomeStartStr = "Btn_Start";
    /// <summary>
    /// Kept apart from HomeStartStr: Btn_Start changes scene, while Btn_Play only dispatches
    /// EVENT_CLICK_START_BTN.
    /// </summary>
    public const string StartStr = "Btn_Play";
    public const string HomeShopStr = "Btn_Shop";
    public const string HomeRateStr = "Btn_Rateus";
    public const string HomePolicyStr = "Btn_Policy";

    //Setting按鈕
    public const string NextStr = "Btn_Next";
    public const string BackStr = "Btn_Back";
    public const string ResetStr = "Btn_Reset";
    public const string HomeStr = "Btn_Home";
    public const string PhotoStr = "Btn_Photo";
    public const string ShareHomeStr = "Btn_Share_Home";
    public const string EatStr = "Btn_Eat";
    public const string ServeStr = "Btn_Serve";
	public const string EatAgainStr = "Btn_EatAgain";

    //winUI
    public const string MoreGameStr = "Btn_MoreGame";
    public const string MenuStr = "Btn_Menu";

    /// <summary>
    /// World position of Next, taken in Start. A slide out goes 2 units to the right of it, and a
    /// slide in returns to it.
    /// </summary>
    private Vector3 m_btnNextPos = Vector3.zero;
    /// <summary>
    /// 菜单按钮
    /// </summary>
    private Vector3 m_originalScale = Vector3.one;

    /// <summary>
    /// next btn触发后续动作标示
    /// </summary>
    private bool m_btnNext = true;

    // Use this for initialization
    void Start()
    {
        // A name with no matching child is skipped, so the same list works for whichever buttons a
        // screen actually has.
        List<string> btnList = new List<string>();
        btnList.Add(HomeStartStr);
        btnList.Add(HomeShopStr);
        btnList.Add(HomeRateStr);
        btnList.Add(HomePolicyStr);
        btnList.Add(NextStr);
        btnList.Add(BackStr);
        btnList.Add(ResetStr);
        btnList.Add(HomeStr);
        btnList.Add(PhotoStr);
        btnList.Add(EatStr);
        btnList.Add(ServeStr);
		btnList.Add(EatAgainStr);
        btnList.Add(MoreGameStr);
        btnList.Add(StartStr);
        btnList.Add(MenuStr);

        foreach(string str in btnList)
        {
            GameObject btnObj = GetButton(str);
            if (btnObj)
            {
                MyEventTriggerListener.Get(btnObj).OnClick += OnClickCallback;
            }
        }

        //next
        GameObject nextBtnObj = GetButton(NextStr);
        if (nextBtnObj)
        {
            m_btnNextPos = nextBtnObj.transform.position;
        }

        //menu
        GameObject menuBtnObj = GetButton(MenuStr);
        if (menuBtnObj)
        {
            // Recorded once, but JumpMenuBtn replaces any value other than one with one.
            m_originalScale = menuBtnObj.transform.localScale;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Subscriptions last only while the manager is enabled, and OnDisable removes the same pairs,
    /// so a disabled or destroyed manager gets none of these events.
    /// </summary>
    void OnEnable()
    {
        //开关按钮
        Messenger.AddListener(EVENT_SHOW_NEXT_BTN, ShowNextBtn);
        Messenger.AddListener(EVENT_HIDE_NEXT_BTN, HideNextBtn);

        Messenger.AddListener(EVENT_SHOW_RESET_BTN, ShowResetBtn);
        Messenger.AddListener(EVENT_HIDE_RESET_BTN, HideResetBtn);

        Messenger.AddListener(EVENT_SHOW_EAT_BTN, ShowEatBtn);
        Messenger.AddListener(EVENT_HIDE_EAT_BTN, HideEatBtn);

		Messenger.AddListener(EVENT_SHOW_EATAGAIN_BTN, ShowEatAgainBtn);
		Messenger.AddListener(EVENT_HIDE_EATAGAIN_BTN, HideEatAgainBtn);

        Messenger.AddListener(EVENT_SHOW_START_BTN, ShowStartBtn);
        Messenger.AddListener(EVENT_HIDE_START_BTN, HideStartBtn);

        Messenger.AddListener(EVENT_SHOW_HOME_BTN, ShowHomeBtn);
        Messenger.AddListener(EVENT_HIDE_HOME_BTN, HideHomeBtn);

        Messenger.AddListener(EVENT_SHOW_MENU_BTN, ShowMenuBtn);
        Messenger.AddListener(EVENT_HIDE_MENU_BTN, HideMenuBtn);

        Messenger.AddListener(EVENT_JUMP_MENU_BTN, JumpMenuBtn);

        Messenger.AddListener(EVENT_ENABLE_NEXT, EnableBtn);
        Messenger.AddListener(EVENT_DISABLE_NEXT, DisableBtn);
    }

    void OnDisable()
    {
        Messenger.RemoveListener(EVENT_SHOW_NEXT_BTN, ShowNextBtn);
        Messenger.RemoveListener(EVENT_HIDE_NEXT_BTN, HideNextBtn);
        Messenger.RemoveListener(EVENT_SHOW_RESET_BTN, ShowResetBtn);
        Messenger.RemoveListener(EVENT_HIDE_RESET_BTN, HideResetBtn);

        Messenger.RemoveListener(EVENT_SHOW_EAT_BTN, ShowEatBtn);
        Messenger.RemoveListener(EVENT_HIDE_EAT_BTN, HideEatBtn);

		Messenger.RemoveListener(EVENT_SHOW_EATAGAIN_BTN, ShowEatAgainBtn);
		Messenger.RemoveListener(EVENT_HIDE_EATAGAIN_BTN, HideEatAgainBtn);

        Messenger.RemoveListener(EVENT_SHOW_START_BTN, ShowStartBtn);
        Messenger.RemoveListener(EVENT_HIDE_START_BTN, HideStartBtn);

        Messenger.RemoveListener(EVENT_SHOW_HOME_BTN, ShowHomeBtn);
        Messenger.RemoveListener(EVENT_HIDE_HOME_BTN, HideHomeBtn);

        Messenger.RemoveListener(EVENT_SHOW_MENU_BTN, ShowMenuBtn);
        Messenger.RemoveListener(EVENT_HIDE_MENU_BTN, HideMenuBtn);

        Messenger.RemoveListener(EVENT_JUMP_MENU_BTN, JumpMenuBtn);

        Messenger.RemoveListener(EVENT_ENABLE_NEXT, EnableBtn);
        Messenger.RemoveListener(EVENT_DISABLE_NEXT, DisableBtn);
    }

    /// <summary>
    /// Shared by all connected buttons and chosen by go.name. A renamed button falls to default, so
    /// only onClick fires.
    /// </summary>
    void OnClickCallback(GameObject go,PointerEventData eventData)
    {
        // m_btnEnable blocks every button. Nothing in this class sets it back to true after
        // HomeStart, Home or Serve clear it.
        if (!m_btnEnable)
        {
            return;
        }

        //若btn已触发则禁止再次点击
        if (m_btnClick)
        {
            return;
        }
        else
        {
            // The debounce flag is set before any action and cleared by the sequence below after
            // 0.5 s. A second click 0.2 s later is dropped, while one at 0.6 s goes through.
            m_btnClick = true;
        }

        // Created before the switch but only filled in after the actions have run.
        Sequence waitTimeSeque = DOTween.Sequence();

        switch (go.name)
        {
		case HomeStartStr:
            // Cleared first so no button responds while the scene is being replaced.
            m_btnEnable = false;
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_shop_door_bell);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_lets_play);
            GameObject startObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/Start"));
            // SetParent keeps the world position, so the local position is zeroed further down to
            // centre the effect on the clicked button.
            startObj.transform.SetParent(go.transform);
            startObj.GetComponent<Particle2DSystem>().sortingLayerName  = "UI";
            startObj.GetComponent<Particle2DSystem>().sortingOrder = 100;
            startObj.GetComponent<Particle2DSystem>().Play();
            startObj.transform.GetComponent<Particle2DSystem>().transform.localPosition  = new Vector3();
            MySceneManager.Instance.ReplaceScene("0_3_ChooseScene", 1.5f);
		    break;
		case HomeShopStr:
		    GameObject shopObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/ShopLayer"));
		        // With worldPositionStays false, the shop keeps its prefab local layout under the
		        // root-level Canvas instead of holding its world position.
		        shopObj.transform.SetParent(GameObject.Find("/Canvas").transform,false);
		    break;
		case HomeRateStr:
		    RateUsPopUp.CreateAlert();
		    break;
		case HomePolicyStr:
		    if (!string.IsNullOrEmpty ("https://www.studio.example/privacy/")) {
				Application.OpenURL ("https://www.studio.example/privacy/");
			}
		    break;

            case NextStr:
                // While DisableBtn has cleared m_btnNext this case does nothing, yet the click
                // still starts the debounce and fires onClick.
                if (m_btnNext)
                {
                    GameObject nextObj = GetButton(NextStr);
                    if (nextObj)
                    {
                        // Only slides the button aside. Unlike HideNextBtn it stays active, so
                        // ShowNextBtn can slide it back.
                        nextObj.transform.DOMoveX(m_btnNextPos.x + 2, 1, false);
                    }
                    Messenger.DispatchEvent(EVENT_CLICK_NEXT_BTN);
                }
                break;
            case BackStr:
                break;
            case ResetStr:
                Messenger.DispatchEvent(EVENT_CLICK_RESET_BTN);
                break;
            case HomeStr:
                m_btnEnable = false;
                // When m_btnHomeMap is true, the level count is saved and the choose scene loads.
                // When it is false, the home scene loads without saving.
                if (m_btnHomeMap)
                {
                    UnlockManager.instance.SaveLvCompleteCount();
                    MySceneManager.Instance.ReplaceScene("0_3_ChooseScene", 1f);
                }
                else
                {
                    MySceneManager.Instance.ReplaceScene("0_1_HomeScene", 1f);
                }
                break;
            case PhotoStr:
                break;
            case EatStr:
                Messenger.DispatchEvent(EVENT_CLICK_EAT_BTN);
                break;
		case EatAgainStr:
                Messenger.DispatchEvent(EVENT_CLICK_EATAGAIN_BTN);
			    break;
            case ServeStr:
                m_btnEnable = false;
                if(onServe != null)
                {
                    onServe(go);
                }
                break;
            case StartStr:
                Messenger.DispatchEvent(EVENT_CLICK_START_BTN);
                break;
            case MenuStr:
                Messenger.DispatchEvent(EVENT_CLICK_MENU_BTN);
                break;
            default:
                break;
        }

        // Runs after the switch, so onClick listeners see any state a case has already changed,
        // such as m_btnEnable.
        if(onClick != null)
        {
            onClick(go);
        }

        // The flag clears about half a second after the click, even when the case has started a
        // scene change.
        waitTimeSeque.AppendInterval(0.5f);
        waitTimeSeque.AppendCallback(delegate() { m_btnClick = false;});
    }

    /// <summary>
    /// Changes only whether the listener component is enabled; the button's visibility is left as
    /// it is.
    /// </summary>
    public void SetButtonTouchEnable(string name,bool enable = true)
    {
        GameObject btnObj = GetButton(name);
        MyEventTriggerListener.Get(btnObj).enabled = enable;
    }

    public GameObject GetButton(string name)
    {
        // Transform.Find with a bare name searches direct children only, so a nested button
        // returns null and is treated as absent.
        Transform btn = this.transform.Find(name);
        if (btn != null)
        {
            return btn.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Does nothing if the child is missing. Otherwise it takes one of three paths: UIEffect, the
    /// Next slide, or an immediate SetActive.
    /// </summary>
    public void ShowButton(string name, bool show = true)
    {
        GameObject btnObj = GetButton(name);
        if (btnObj)
        {
            UIEffect uiEffect = btnObj.GetComponent<UIEffect>();
            if (uiEffect)
            {
                // Activated before Show so the effect runs on a live object. A hide deactivates
                // only when Disappear reports its end.
                if (show)
                {
                    btnObj.SetActive(show);
                    uiEffect.Show();
                }
                else
                {
                    // The handler removes itself when it runs, so hides do not pile up handlers.
                    Action onDisappearEnd = null;
                    onDisappearEnd = () =>
                    {
                        uiEffect.OnDisappearEnd -= onDisappearEnd;
                        btnObj.SetActive(show);
                    };
                    uiEffect.OnDisappearEnd += onDisappearEnd;

                    uiEffect.Disappear();
                }
            }
            else if (name == NextStr)
            {
                // A slide still running is stopped, so an earlier hide cannot deactivate Next after
                // it has been shown again.
                btnObj.transform.DOKill();
                // Example: with Next stored at x = 5, hiding slides it to x = 7 over 1 s and then
                // deactivates it. Showing reactivates it and slides it back to x = 5.
                if (show)
                {
                    btnObj.SetActive(show);
                    btnObj.transform.DOMove(m_btnNextPos, 1, false);
                }
                else
                {
                    btnObj.transform.DOMove(m_btnNextPos + new Vector3(2, 0, 0), 1, false).OnComplete(() =>
                    {
                        btnObj.SetActive(show);   
                    });
                }
            }
            else
            {
                btnObj.SetActive(show);
            }

            // Set at once on every path, so a hiding button's listener is disabled before its
            // animation ends.
            MyEventTriggerListener.Get(btnObj).enabled = show;
        }
    }

    /// <summary>
    /// HomeUI shows the five home-screen buttons; NormalUI and ShareUI reveal nothing.
    /// </summary>
    public void ShowUILayer(GameUIType type)
    {
        switch (type)
        {
            case GameUIType.HomeUI:
                ShowButton(HomeShopStr);
                ShowButton(HomeRateStr);
                ShowButton(HomePolicyStr);
                ShowButton(HomeStartStr);
                ShowButton(MoreGameStr);
                break;
            case GameUIType.NormalUI:
                break;
            case GameUIType.ShareUI:
                break;
        }
    }

    /// <summary>
    /// The Show and Hide wrappers below are the parameterless handlers that OnEnable registers with
    /// Messenger.
    /// </summary>
    public void ShowNextBtn()
    {
        ShowButton(NextStr);
    }

    public void HideNextBtn()
    {
        ShowButton(NextStr, false);
    }

    public void ShowResetBtn()
    {
        ShowButton(ResetStr);
    }

    public void HideResetBtn()
    {
        ShowButton(ResetStr, false);
    }

    public void ShowEatBtn()
    {
        ShowButton(EatStr);
    }

    public void HideEatBtn()
    {
        ShowButton(EatStr, false);
    }

	public void ShowEatAgainBtn()
	{
		ShowButton(EatAgainStr);
	}

	public void HideEatAgainBtn()
	{
		ShowButton(EatAgainStr, false);
	}

    public void ShowStartBtn()
    {
        ShowButton(StartStr);
    }

    public void HideStartBtn()
    {
        ShowButton(StartStr, false);
    }

    public void ShowHomeBtn()
    {
        ShowButton(HomeStr);
    }

    public void HideHomeBtn()
    {
        ShowButton(HomeStr, false);
    }

    public void ShowMenuBtn()
    {
        ShowButton(MenuStr);
    }

    public void HideMenuBtn()
    {
        ShowButton(MenuStr, false);
    }

    /// <summary>
    /// Plays a squash-and-stretch on the menu button and spawns the Win particle effect at its
    /// position.
    /// </summary>
    public void JumpMenuBtn()
    {
        GameObject menuBtnObj = GetButton(MenuStr);
        if (menuBtnObj)
        {
            if (m_originalScale != Vector3.one)
            {
                m_originalScale = Vector3.one;
            }
            // Each step lasts 0.2 s, so each axis runs five steps for 1 s in total. X dips to 0.7,
            // peaks at 1.15 twice and settles at 1.
            Sequence xSeque = DOTween.Sequence();
            xSeque.Append(menuBtnObj.transform.DOScaleX(m_originalScale.x * 0.7f, 0.2f));
            xSeque.Append(menuBtnObj.transform.DOScaleX(m_originalScale.x * 1.15f, 0.2f));
            xSeque.Append(menuBtnObj.transform.DOScaleX(m_originalScale.x * 0.7f, 0.2f));
            xSeque.Append(menuBtnObj.transform.DOScaleX(m_originalScale.x * 1.15f, 0.2f));
            xSeque.Append(menuBtnObj.transform.DOScaleX(m_originalScale.x * 1f, 0.2f));
            Sequence ySeque = DOTween.Sequence();
            ySeque.Append(menuBtnObj.transform.DOScaleY(m_originalScale.x * 1.15f, 0.2f));
            ySeque.Append(menuBtnObj.transform.DOScaleY(m_originalScale.x * 0.9f, 0.2f));
            ySeque.Append(menuBtnObj.transform.DOScaleY(m_originalScale.x * 1.15f, 0.2f));
            ySeque.Append(menuBtnObj.transform.DOScaleY(m_originalScale.x * 0.9f, 0.2f));
            ySeque.Append(menuBtnObj.transform.DOScaleY(m_originalScale.x * 1f, 0.2f));
            
            ySeque.Play();
            GameObject winObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/Win"));
            // Parented beside the menu button rather than under it, so the bounce's scaling does
            // not scale the effect.
            winObj.transform.SetParent(menuBtnObj.transform.parent);
            winObj.transform.position = menuBtnObj.transform.position;
            winObj.GetComponent<Particle2DSystem>().autoRemove = true;
            winObj.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
            winObj.GetComponent<Particle2DSystem>().sortingOrder = 1000;
            winObj.GetComponent<Particle2DSystem>().Play();
        }
    }

    /// <summary>
    /// Gates only what a Next click does; visibility comes from the show and hide events.
    /// </summary>
    public void EnableBtn()
    {
        m_btnNext = true;
    }

    public void DisableBtn()
    {
        m_btnNext = false;
    }
}
