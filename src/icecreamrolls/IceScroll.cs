/*
 * Holds per-game ice data and builds the eight ice cream bowls of a page view. IceScrollView.Start
 * fills the slots ice0 to ice7 with liquid prefabs and gives each its index in three places: the
 * BaseObject tag, the 1-based sprite number and the cream image path. OnClick later reads that tag
 * back and raises m_onIceBowlClick with the bowl and its index.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace icecreamrolls
{
    public class IceScrollGameData : MonoBehaviour
    {
        public List <int> m_iceList=new List<int>();
        public int m_cho=-1;
        public int m_cupUp=-1;
    }

    public class IceScrollView : MonoBehaviour
    {

        public event Action<GameObject, int> m_onIceBowlClick;
        private List<GameObject> m_iceItems;
        public GameObject m_iceCupScrollView;

        public float m_iceScale = 1.0f;

        private List<GameObject> m_ices;
        void Start()
        {
            m_iceItems = new List<GameObject>();
            GameObject iceScrollView = m_iceCupScrollView.GetComponent<UnityEngine.UI.PageView>().content.gameObject;
            // Slot names and indices are fixed at 0 to 7, and each slot must exist under the page
            // view's content; for i = 2 the slot is ice2, the sprite is 3 and the cream path is
            // cream/cream3.png.
            for (int i = 0; i < 8; i++)
            {
                // 创建冰淇淋碗
                var slot = iceScrollView.transform.Find("ice" + i);

                GameObject go = (GameObject)Instantiate(Resources.Load("Prefab/IceCreamLiquid"));
                go.GetComponent<BaseObject>().tag = i;
                // Passing false keeps the prefab's local values, so the position and scale set
                // below apply in slot space.
                go.transform.SetParent(slot, false);
                go.name = "iceCream";
                go.transform.localPosition = new Vector3(0, 0, 0);
                go.transform.localScale = new Vector3(m_iceScale, m_iceScale, m_iceScale);

                IceCreamLiquid ice = go.GetComponent<IceCreamLiquid>();
                ice.setSpriteRender(i + 1);

                ice.m_bowlIndex = i;
                ice.transform.Find("snoop").GetComponent<UGUIDrag>().OnBeginDragAction += onBeginDragAction;
                ice.transform.Find("snoop").GetComponent<UGUIDrag>().OnEndDragAction += onEndDragAction;

                var cream=ice.transform.Find("snoop/ice").GetComponent<DynamicAsset>();
                cream.url = "cream/cream" + (i + 1) + ".png";
            }

        }

        private void onBeginDragAction(UGUIDrag go, UnityEngine.EventSystems.PointerEventData data)
        {

        }

        private void onEndDragAction(UGUIDrag go, UnityEngine.EventSystems.PointerEventData data)
        {

        }


        public void OnClick(GameObject go)
        {
            // This is the tag set in Start, so bowls report 0 to 7.
            int iceCupIndex = go.GetComponent<BaseObject>().tag;
            if (m_onIceBowlClick != null)
            {
                m_onIceBowlClick(go, iceCupIndex);
            }
        }
    }
}
