/*
 * Shows the marshmallow from step 6 and lets the player fit a stick to it. Awake picks up the four
 * marshmallows that Step6 reparented under this object. MarshMove then slides the first one to the
 * centre, swaps it for the single marshmallow sprite built from seletMix and mouldIndex, and moves
 * the other three out. SelectStick takes a stick object whose name is its number; it flies a copy
 * of that stick to the stick's starting position, passes the number to Step9 and Step10 and ends
 * the step. Next hides the scroll view and goes to step 8.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace marshmallow {
    public class Step7 : StepBase
    {
        public int seletMix;
        public int mouldIndex;

        /// <summary>
        /// Position of the stick at Start; a chosen stick ends its flight there.
        /// </summary>
        [HideInInspector]
        private Vector3 destinationPos;
        private GameObject m_preStick;
        public GameObject marshmallow;
        public GameObject stickScrollView;
        public GameObject stick;
        private bool m_isSelectMold;
        private bool m_isNextReady;
        private int m_stickCount;
        /// <summary>
        /// True while a stick animation runs; SelectStick ignores calls until the sequence's
        /// completion callback clears it.
        /// </summary>
        private bool m_ClickNext;
        private GameObject m_particle;
        public GameObject marshmallow1;
        public GameObject marshmallow2;
        public GameObject marshmallow3;
        public GameObject marshmallow4;

        void Awake() {
            marshmallow1 = transform.Find("marshmallow1").gameObject;
            marshmallow2 = transform.Find("marshmallow2").gameObject;
            marshmallow3 = transform.Find("marshmallow3").gameObject;
            marshmallow4 = transform.Find("marshmallow4").gameObject;
        }

        // Use this for initialization
        void Start()
        {
            destinationPos = stick.transform.position;
            m_particle = stick.transform.Find("CreamBit").gameObject;

            stickScrollView.GetComponent<ScrollRectExtends>().Init();
            stick.SetActive(false);
            // Same path Step6 uses for the finished marshmallow, e.g. 4MarshmallowWands/7/2/3.png
            // for mouldIndex 2 and seletMix 3.
            marshmallow.GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/" + mouldIndex + "/" + seletMix + ".png";
            marshmallow.SetActive(false);
            _nextButtonClick += nextButtonClick;
            StartCoroutine(MarshMove());
        }

        IEnumerator MarshMove() {
            yield return new WaitForSeconds(0.75f);
            var seq = DOTween.Sequence();
            // marshmallow1 reaches the local origin in 0.4 s, then the single marshmallow sprite
            // replaces it.
            seq.Append(marshmallow1.transform.DOLocalMove(Vector3.zero, 0.4f)).OnComplete(delegate {
                marshmallow.SetActive(true);
                marshmallow1.SetActive(false);
            });
            Moveout(marshmallow2, 0.8f, false);
            Moveout(marshmallow3, 0.8f, false);
            Moveout(marshmallow4, 0.8f, false, -10);
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SelectStick(GameObject go)
        {
            // Ignores calls while an animation runs, or when the same stick, compared by name, is
            // picked again.
            if (m_ClickNext || (m_preStick != null && m_preStick.name == go.name))
            {
                return;
            }
            var ins = stickScrollView.GetComponent<RewardManager>();
            if(ins != null) {
                // When the RewardManager request returns true, the selection stops here with no
                // sound or animation.
                bool flag = ins.Requeset(go, 0);
                Debug.Log("======request===" + flag);
                if(flag) {
                    return;
                }
            }
            AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound());
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_2());
            m_ClickNext = true;
            m_particle.GetComponent<Particle2DSystem>().enabled = true;
            m_particle.GetComponent<Particle2DSystem>().Play();

            // The name is the stick number: Int32.Parse throws FormatException for a non-numeric
            // name, and only numbers 1 to 15 get the stick animation.
            m_stickCount = Int32.Parse(go.name);
            if (m_stickCount > 0 && m_stickCount <= 15)
            {
                transform.parent.Find("Step9").GetComponent<Step9>().slectStickIndex = m_stickCount;
                transform.parent.Find("Step10").GetComponent<Step10>().stickCountIndex = m_stickCount;
                transform.parent.Find("Step9").GetComponent<Step9>().mouldIndex = mouldIndex;
                m_preStick = go;
                stick.transform.localScale = new Vector3(0.6f, 0.6f, 0f);
                stick.SetActive(true);
                stick.transform.position = go.transform.position + new Vector3(0, 0.5f, 0);
                // e.g. stick 4 loads 4MarshmallowWands/7/stick4.png.
                stick.GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/stick" + m_stickCount + ".png";
                var seq = DOTween.Sequence();
                seq.Append(stick.transform.DOJump(stick.transform.position + new Vector3(0, 0.3f, 0), 1f, 1, 1f));
                seq.AppendInterval(0.3f);
                // Timeline: 1 s hop, 0.3 s pause and 0.8 s move, 2.1 s in all. SetEase and
                // OnComplete are called on the sequence that Append returns, so InOutSine eases
                // the whole sequence and the callback runs at its end.
                seq.Append(stick.transform.DOLocalMove(destinationPos, 0.8f)).SetEase(Ease.InOutSine).OnComplete(delegate {
                    m_particle.GetComponent<Particle2DSystem>().enabled = false;
                    m_ClickNext = false;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.stick);
                    }

                    StepEnd();
                });
                var seq1 = DOTween.Sequence();
                // Grows the stick from 0.6 to full scale between 1.35 and 1.8 s of its own
                // timeline, which runs alongside the 2.1 s sequence above.
                seq1.AppendInterval(1.35f);
                seq1.Append(stick.transform.DOScale(new Vector3(1, 1, 1), 0.45f));
            }
        }

        /// <summary>
        /// Hides the stick scroll view, if it is still assigned, before switching to step 8.
        /// </summary>
        private void nextButtonClick() {
            if (stickScrollView)
            {
                stickScrollView.GetComponent<ScrollRectExtends>().DisappearFunc();
            }
            goStep(8);
        }
    }
}
