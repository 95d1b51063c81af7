/*
 * Runs the mold-choosing step, in which the player picks a mold from a scroll list. Start() shows
 * the background and spotlight, starts the scroll's entry animation and adds nextButtonClick to
 * the inherited next-button event. SelectMold reads the mold number from the clicked object's name
 * and copies it into the selectMold field of later steps. It also moves the "ok" marker to the
 * chosen mold and ends the step on the first accepted pick. The next button slides the list away,
 * destroys it and moves to step 2.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace module.Lv1
{
    public class Step1 : StepBase
    {
        public GameObject bg;
        public GameObject spotLight;
        public RectTransform moldScroll;

        public GameObject blight;
        GameObject m_prevMold;

        bool m_isSelectMold;
        bool m_isNextReady;
        int m_SelectMold;
        int MoldCount;

        // Use this for initialization
        void Start()
        {
            //背景：说明
            if (bg) {
                bg.GetComponent<DynamicAsset>().url = "bg/bg1.png";
            }
            if (spotLight) {
                spotLight.SetActive(true);
            }
            //模具滾軸物件：模具拖出開始
            if (moldScroll) {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight);
                moldScroll.GetComponent<ScrollRectExtends>().InitAllReverse(0.2f);
            }
            _nextButtonClick += nextButtonClick;

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void ShowMoldScrollBar(bool show) {
            if (show) {
                moldScroll.gameObject.SetActive(true);
                // The bar first slides in for 0.75 s, and only then does its content scroll to x
                // 0, after a further 0.15 s.
                moldScroll.DOAnchorPosX(0, 0.75f, false).OnComplete(() => {
                    moldScroll.GetComponent<ScrollRect>().content.DOAnchorPosX(0, 1).SetDelay(0.15f);
                });
            }
            else
                moldScroll.DOAnchorPosX(768, 0.5f, false).OnComplete(() => { moldScroll.gameObject.SetActive(false); }).SetDelay(0.35f);
        }

        public void SelectMold(GameObject go) {
            if (m_prevMold != null)
            {
                // Clicking the mold that is already chosen does nothing. Molds are compared by
                // name.
                if (m_prevMold.name == go.name) return;
            }

            Debug.Log("======OnClickCallback");

            //判断是否需要拦截(亲子关卡)
            var rewardmanager = moldScroll.GetComponent<RewardManager>();
            if (rewardmanager != null)
            {
                var request = rewardmanager.Requeset(go,0,true);
                Debug.Log("======request==="+request);
                // A true result means the reward manager has handled the click, so nothing is
                // selected.
                if (request)
                    return;
            }

            // The flag is set and cleared within this one call, so it only blocks a nested call
            // made while the selection is running.
            if (m_isSelectMold) return;            
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_1());
            m_isSelectMold = true;
            // The object name must be a number, because int.Parse throws on any other text. For
            // example, "3" gives mold 3.
            m_SelectMold = int.Parse(go.name);
            if(m_SelectMold>0 && m_SelectMold<=5)
            {
                // Only molds 1 to 5 are passed on. Each named sibling step must exist, or the
                // lookup fails with a null reference.
                base.transform.parent.Find("Step2").GetComponent<Step2>().selectMold = m_SelectMold;
                base.transform.parent.Find("Step5").GetComponent<Step5>().selectMold = m_SelectMold;
                base.transform.parent.Find("Step66").GetComponent<Step66>().selectMold = m_SelectMold;
                base.transform.parent.Find("Step7").GetComponent<Step7>().selectMold = m_SelectMold;
                base.transform.parent.Find("Step8").GetComponent<Step8>().selectMold = m_SelectMold;
                base.transform.parent.Find("Step9").GetComponent<Step9>().selectMold = m_SelectMold;
            }

            if (m_prevMold != null) {
                m_prevMold.transform.Find("ok").gameObject.SetActive(false);
            }
            m_prevMold = go;
            m_prevMold.transform.Find("ok").gameObject.SetActive(true);

            // Switches between 0 and 1 on each accepted selection.
            if (MoldCount >= 1)
            {
                MoldCount = 0;
            }
            else 
            {
                MoldCount++;
            }

            // StepEnd runs only on the first accepted pick. Later picks only move the "ok" marker.
            if (!m_isNextReady) {
                m_isNextReady = true;
                StepEnd();
            }
            m_isSelectMold = false;    
        }

        void nextButtonClick()
        {
            if (moldScroll)
                moldScroll.GetComponent<ScrollRect>().content.transform.DOMoveX(50, 1).OnComplete(() => {moldScroll.gameObject.SetActive(false); Destroy(moldScroll.gameObject); });
            goStep(2);
        }
    }
    //step1结束
}
