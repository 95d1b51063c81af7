/*
 * Creates eight ice pens inside the scroll view's content and relays their clicks. A click is
 * first offered to a RewardManager on the same object, if there is one. When its Requeset returns
 * true the click stops there; otherwise m_onIceBowlClick is raised with the pen and its index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace icecreamrolls
{
    public class CupIceScrollView : MonoBehaviour
    {
        public GameObject m_iceScrollView;
        public float m_iceScale = 1;
        void Awake()
        {
            var transContent = m_iceScrollView.GetComponent<ScrollRectExtends>().content.gameObject;

            // Slot names are 1-based and pen indices 0-based: i = 0 fills "ice1", gets
            // setSpriteRender(1), and has tag and m_penIndex 0.
            for (int i = 0; i < 8; i++)
            {
                Transform slot = transContent.transform.Find("ice" + (i + 1));
                var go = GameObject.Instantiate(Resources.Load("Prefab/IcePen")) as GameObject;
                go.GetComponent<BaseObject>().tag = i;
                go.transform.SetParent(slot, false);
                go.name = "icePen";
                go.transform.localPosition = new Vector3(0, 0, 0);
                go.transform.localScale = new Vector3(m_iceScale, m_iceScale, m_iceScale);
                IcePen icePen = go.GetComponent<IcePen>();
                icePen.setSpriteRender(i + 1);
                icePen.m_penIndex = i;
                icePen.m_onIcePenClick += OnClick;
            }
        }

        public event Action<GameObject, int> m_onIceBowlClick;
        public void OnClick(GameObject go)
        {
            var rw = this.GetComponent<RewardManager>();
            if (rw != null)
            {
                // The slot the pen sits in, not the pen itself, is passed to the reward request.
                bool requsetRewordVideo = rw.Requeset(go.transform.parent.gameObject, 0, true);
                Debug.Log("======request==="+requsetRewordVideo);
                if (requsetRewordVideo)
                    return;
            }

            // The index is the BaseObject tag set in Awake, 0 to 7.
            int index = go.GetComponent<BaseObject>().tag;
            if (m_onIceBowlClick != null)
            {
                m_onIceBowlClick(go, index);
            }
        }
    }
}
