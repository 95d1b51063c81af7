/*
 * Runs the cup-choice step. The cup strip and two track pieces scroll left continuously while the
 * player taps cups. A tap that passes the guards and any reward check copies the chosen cup's
 * sprite onto Cup and jumps it into place. It also moves the ok marker and pushes the cup number
 * into steps 2 and 9 to 13. The first accepted pick calls StepEnd, and the next-button handler
 * stops the scroll and goes to step 2.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace module.Lv5
{
    public class Step1 : StepBase
    {
        public GameObject bg;
        private GameObject m_prevMold;

        private GameObject m_currentvMold;
        private bool m_isSelectMold;
        private bool m_isNextReady;
        private int m_selectCup;

        public UnityEngine.UI.CanvasScaler referenceCanvas;
        public GameObject Cup;
        public GameObject CupScroll;

        public GameObject Track1;
        public GameObject Track2;

        /// <summary>
        /// Local x distance at which a track piece wraps to the other side.
        /// </summary>
        private float TrackOffset=7.6f;
        private bool m_isOnDrag;
        /// <summary>
        /// World position the chosen cup jumps to.
        /// </summary>
        private Vector3 m_Pos = new Vector3(0,-1,0);
        /// <summary>
        /// True while the cup jump runs; taps are ignored until the jump callback clears it.
        /// </summary>
        private bool m_isJump;

        void Start()
        {

            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "Lv5/bg/bg2_1.png";
            }
            if (CupScroll)
            {
                CupScroll.GetComponent<ScrollRectExtends>().Init();
                StartCoroutine("AutoScroll");
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight);
            }
            _nextButtonClick += nextButtonClick;


        }

        IEnumerator AutoScroll()
        {
            while(true)
            {
                // Moves 0.01 units per step; a wait can't be shorter than a frame, so the real
                // speed follows the frame rate.
                CupScroll.GetComponent<ScrollRectExtends>().content.transform.position -= new Vector3(0.01f, 0, 0);
                Track1.transform.localPosition -= new Vector3(0.01f, 0, 0);
                Track2.transform.localPosition -= new Vector3(0.01f, 0, 0);
                // A piece that passes -7.6 jumps to +7.6, so the pair loops like an endless belt.
                if (Track1.transform.localPosition.x <= -TrackOffset)
                {
                    Track1.transform.localPosition = new Vector3(TrackOffset,0,0);
                }
                if (Track2.transform.localPosition.x <= -TrackOffset)
                {
                    Track2.transform.localPosition = new Vector3(TrackOffset, 0, 0);
                }

                yield return new WaitForSeconds(0.01f);
            }
           

        }
        void Update()
        {

        }

        public void SelectMold(GameObject go)
        {
            // Re-tapping the current cup, dragging or a running jump each cancels the tap.
            if (m_prevMold != null && m_prevMold.name == go.name) return;
            if (m_isOnDrag) return;
            if (m_isJump) return;
            Debug.Log("======OnClickCallback");
            RewardManager rewardManager = CupScroll.GetComponent<RewardManager>();
            if (rewardManager != null)
            {
                // When the reward manager returns true for this cup, the tap ends here with no
                // selection.
                bool isRequest = rewardManager.Requeset(go);
                Debug.Log("======request===" + isRequest);
                if (isRequest)
                {
                    return;
                }
            }
            if (m_isSelectMold) return;

            m_isSelectMold = true;



            Cup.SetActive(false);

            // Cup objects must be named by number, since int.Parse throws on any other name.
            m_selectCup = int.Parse(go.name);
            // Only cups 1 to 12 move the Cup; other numbers still get the ok marker, the sounds
            // and StepEnd below.
            if (m_selectCup > 0 && m_selectCup <= 12)
            {
                m_currentvMold = go;
                Cup.SetActive(true);
                Cup.transform.position = go.transform.position;
                SpriteRenderer[] spriteRenderers = Cup.GetComponentsInChildren<SpriteRenderer>();

                foreach (SpriteRenderer spriteRenderer in spriteRenderers)
                {
                    // Moves every Cup sprite onto the front sorting layer so it draws above the
                    // strip.
                    spriteRenderer.sortingLayerName = frontsortingLayerName;
                }

                // The sprite path is built from the number: cup 7 loads Lv5/Lv5_Step1/cup7.png.
                Cup.transform.Find("Cup").gameObject.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step1/cup" + m_selectCup + ".png";
                Cup.name = m_selectCup.ToString();

                Sequence mySequence = DOTween.Sequence();
                // Jump power 2, one hop, over 1 s.
                mySequence.Append(Cup.transform.DOJump(m_Pos, 2, 1, 1));
                m_isJump = true;
          
                mySequence.AppendCallback(delegate {
                    // Sibling steps are found by name, so they must exist under the same parent
                    // with exactly these names.
                    transform.parent.Find("Step2").GetComponent<Step2>().selectCup = m_selectCup;
                    transform.parent.Find("Step9").GetComponent<Step9>().selectCup = m_selectCup;
                    transform.parent.Find("Step10").GetComponent<Step10>().selectCup = m_selectCup;
                    transform.parent.Find("Step11").GetComponent<Step11>().selectCup = m_selectCup;
                    transform.parent.Find("Step12").GetComponent<Step12>().selectCup = m_selectCup;
                    transform.parent.Find("Step13").GetComponent<Step13>().selectCup = m_selectCup;
                    m_isJump = false;
                });
            }

            if (m_prevMold != null)
            {
                // Only one ok marker shows at a time: the previous cup's marker is hidden before
                // the new one is shown.
                m_prevMold.transform.Find("ok").gameObject.SetActive(false);
            }
            m_prevMold = go;
            m_prevMold.transform.Find("ok").gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_soda_cup);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_2());

            // StepEnd is called only once, on the first accepted pick.
            if (!m_isNextReady)
            {
                m_isNextReady = true;
                StepEnd();
            }
            m_isSelectMold = false;
        }




        private void nextButtonClick()
        {
            
            if (CupScroll)
            {
                // The strip is dismissed and the scroll coroutine is stopped by the same name it
                // was started with.
                CupScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                StopCoroutine("AutoScroll");
            }
           
            goStep(2);
        }

    }
}
