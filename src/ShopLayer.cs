/*
 * Runs the full shop popup. Every pack button sends its click to one callback that switches on the
 * clicked object's BaseObject tag. Purchases pass false for isAutoClose, and tag 4 restores
 * earlier purchases.
 */
using DragonU3DSDK;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopLayer : ShopPopUpController
{

    public GameObject m_fullPack;
    public GameObject m_decPack;
    public GameObject m_foodPack;
    public GameObject m_adsPack;
    public GameObject m_restorePack;
    public GameObject m_close;
    public bool m_btnEnable = true;
    // Use this for initialization
    protected override void Start()
    {
        // base.Start is not called here, so ShopPopUpController's onOpen does not run for this
        // layer.
        MyEventTriggerListener.Get(m_fullPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_decPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_foodPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_adsPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_restorePack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_close).OnClick += OnClickCallback;
    }

    // Update is called once per frame
    void Update()
    {

    }



    private void OnClickCallback(GameObject go, PointerEventData eventData)
    {
        if (!m_btnEnable)
        {
            return;
        }
        int tag = go.GetComponent<BaseObject>().tag;
        Debug.Log("====on shop button click  " + tag);

        // Tags map as follows: 5 close, 4 restore, 0 all, 1 food, 2 decoration, 3 ads. After a
        // close, m_btnEnable stays false, so later clicks are ignored.
        if (tag == 5)
        {
            m_btnEnable = false;
            OnClickClose();
        }
        else if (tag == 4)
        {
            OnClickShopRestore();
        }
        else if (tag == 0)
        {
            OnClickShopBuyAll(false);
        }
        else if (tag == 1)
        {
            OnClickShopBuyFood(false);
        }
        else if (tag == 2)
        {
            OnClickShopBuyDecoration(false);
        }
        else if (tag == 3)
        {
            OnClickShopBuyAds(false);
        }
    }
}
