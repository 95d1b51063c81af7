/*
 * Runs an ingredient checklist popup. CreateMenu instantiates the MenuLayer prefab under the root
 * "/Canvas". Init shows only the children of ingredientsGroup whose names appear in the given
 * list, ordered as that list. MakeFinish and ResetFinish then turn a "right" tick child on or off
 * for those entries. Init must run before either lookup, because both search only the dictionary
 * Init fills. The static strings are meant to equal child object names in the prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using DragonU3DSDK.Asset;
using Spine.Unity;
using System.Collections.Generic;
using FenvoVan.Config.Bake;
using GameConfigs;
using System;
using DG.Tweening;
using UnityEngine.EventSystems;

public class MenuLayer : MonoBehaviour
{

    public static string buer50g = "buer50g";
    public static string cheese50g = "cheese50g";
    public static string chocolate50 = "chocolate50";
    public static string coctonut500ml = "coctonut500ml";
    public static string coloring10g = "coloring10g";
    public static string coloring30 = "coloring30";
    public static string decorations50g = "decorations50g";
    public static string fruits1kg = "fruits-1kg";
    public static string icingsugar50g = "icingsugar50g";
    public static string stick = "stick";
    public static string toasts2 = "toasts2";
    public static string water500ml = "water500ml";

    // popcake
    public static string marshamallowmold = "marshamallowmold";
    public static string marshmallowmixture300ml = "marshmallowmixture300ml";
    public static string foodcoloring10g = "foodcoloring10g";
    public static string stick1 = "stick1";
    public static string chocolate50g = "chocolate50g";
    public static string pinksugar30g = "pinksugar30g";
    public static string softpinksugar30g = "softpinksugar30g";
    public static string yellowsugar30g = "yellowsugar30g";
    public static string greensugar30g = "greensugar30g";
    public static string purplesugar30g = "purplesugar30g";
    public static string cottoncandystick = "cottoncandystick";

    public static string icecreammix = "ice_cream_mix";


    public Image bg;
    public Image btnClose;
    public Image root;
    public GameObject ingredientsGroup;
    /// <summary>
    /// Maps an ingredient name to its child object, holding only the entries activated by the most
    /// recent Init.
    /// </summary>
    private Dictionary<string, GameObject> ingredientDict = new Dictionary<string, GameObject>();

    private static RectTransform m_layer;
    /// <summary>
    /// The loaded prefab is cached in a static field, so Resources.Load runs again only while the
    /// cached reference reads as null.
    /// </summary>
    public static RectTransform MenuPopup
    {
        get
        {
            if (m_layer == null)
            {
                m_layer = Resources.Load<RectTransform>("Prefab/MenuLayer");
            }
            return m_layer;
        }
    }
    protected void Start()
    {
        btnClose.gameObject.SetActive(true);
        MyEventTriggerListener.Get(btnClose.gameObject).OnClick += OnClickClose;
    }

    public void Init(List<string> nameList)
    {
        // Every child and its tick are hidden first, so any name missing from nameList stays
        // hidden. Each child needs a child named "right", or the Find result is null and the
        // access throws.
        var childs = ingredientsGroup.transform;
        ingredientDict.Clear();
        // 先全部设置为不激活
        foreach (Transform child in childs)
        {
            child.gameObject.SetActive(false);
            child.Find("right").gameObject.SetActive(false);
        }

        // Each match moves to sibling index i in list order, so matched children come first in
        // list order. For example, [toasts2, buer50g] puts toasts2 at 0 and buer50g at 1. A name
        // with no matching child is skipped.
        for (int i = 0; i < nameList.Count; i++)
        {
            foreach (Transform child in childs)
            {
                // ingredientDict is cleared at the start of each Init, so only a name repeated
                // within nameList is skipped here.
                if (nameList[i] == child.gameObject.name && !ingredientDict.ContainsKey(nameList[i]))
                {
                    ingredientDict.Add(nameList[i], child.gameObject);
                    child.gameObject.SetActive(true);
                    child.Find("right").gameObject.SetActive(false);
                    child.SetSiblingIndex(i);
                    Debug.Log("初始化了这个项目：" + child.gameObject.name);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns false and changes nothing for a name Init did not register. Otherwise it shows the
    /// tick, dispatches EVENT_JUMP_MENU_BTN and plays a sound. Repeated calls repeat the event and
    /// the sound.
    /// </summary>
    public bool MakeFinish(string ingredientName)
    {
        GameObject item = null;
        ingredientDict.TryGetValue(ingredientName, out item);
        if (item)
        {
            var selectImg = item.transform.Find("right");
            selectImg.gameObject.SetActive(true);
            Messenger.DispatchEvent("EVENT_JUMP_MENU_BTN");
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1f, 0f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hides the tick only, with no event and no sound. It returns false for an unregistered name.
    /// </summary>
    public bool ResetFinish(string ingredientName)
    {
        GameObject item = null;
        ingredientDict.TryGetValue(ingredientName, out item);
        if (item)
        {
            var selectImg = item.transform.Find("right");
            selectImg.gameObject.SetActive(false);
            return true;
        }
        return false;
    }



    /// <summary>
    /// The close button only plays the UIEffect disappear animation.
    /// </summary>
    public void OnClickClose(GameObject go, PointerEventData eventData)
    {
        gameObject.GetComponent<UIEffect>().Disappear();
    }

    private bool btnClickEnable = true;
    void Close()
    {
        btnClickEnable = false;
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_popup, 0.5f, 0f);
        gameObject.GetComponent<UIEffect>().Disappear();
    }


    /// <summary>
    /// 生成非Window大小的弹框
    /// </summary>
    public static MenuLayer CreateMenu()
    {
        // Returns null when the prefab cannot be loaded. Otherwise it parents the menu under
        // "/Canvas" with worldPositionStays false, then forces unit scale and zero position so it
        // appears centred regardless of the prefab's saved transform. A root object named Canvas
        // must exist.
        var preb = MenuLayer.MenuPopup;
        if (preb)
        {
            var layer = UnityEngine.Object.Instantiate(preb);
            layer.SetParent(GameObject.Find("/Canvas").transform, false);
            layer.localScale = Vector3.one;
            layer.localPosition = Vector3.zero;

            return layer.GetComponent<MenuLayer>();
        }
        return null;
    }
}
