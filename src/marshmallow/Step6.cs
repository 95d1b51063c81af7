/*
 * Plays the moulding animation for the mould the player chose. The mould is picked from mouldLists
 * by mouldIndex, and every sprite in its four slots gets an image url built from mouldIndex and
 * seletMix. Start launches two coroutines that each wait two seconds and then run side by side.
 * MixChanger fades each slot's mixture into the set marshmallow and makes it hop. SandChanger
 * fades the sand, and when that ends it detaches the marshmallows, moves sand and mould out and
 * ends the step. Pressing next hands the four marshmallows and both choices to the Step7 sibling
 * and switches to step 7.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace marshmallow {
    public class Step6 : StepBase
    {
        /// <summary>
        /// Mixture choice and 1-based mould number; both go into the image paths built in Start and
        /// are copied to Step7.
        /// </summary>
        public int seletMix;
        public int mouldIndex;
        public GameObject sand1;
        public GameObject sand2;
        public GameObject sand3;
        public List<GameObject> mouldLists;

        /// <summary>
        /// One group per slot of the chosen mould: each target holds children named front, marsh
        /// and marshmallow with the same slot number, all looked up in Start.
        /// </summary>
        GameObject target1;
        GameObject target2;
        GameObject target3;
        GameObject target4;
        GameObject front1;
        GameObject front2;
        GameObject front3;
        GameObject front4;
        GameObject marsh1;
        GameObject marsh2;
        GameObject marsh3;
        GameObject marsh4;
        GameObject marshmallow1;
        GameObject marshmallow2;
        GameObject marshmallow3;
        GameObject marshmallow4;
        private GameObject m_mould1particle;
        private GameObject m_mould2particle;
        private GameObject m_mould3particle;
        private GameObject m_mould4particle;
        private GameObject m_sandparticle;
        private GameObject m_mouldparticle;
        private GameObject m_sand;
        private GameObject m_Mould;

        void Start() {
            m_sand = transform.Find("Sand").gameObject;
            Movein(m_sand, 0.8f, 10, Vector3.zero);
            m_sandparticle = m_sand.transform.Find("CreamBit").gameObject;
            // Assigned to the base class's _moveinEndAction, so the sand particles are started
            // from there rather than here.
            _moveinEndAction = () => {
                m_sandparticle.GetComponent<Particle2DSystem>().Play();
            };
            m_mouldparticle = transform.Find("CreamBit").gameObject;

            _nextButtonClick += nextButtonClick;
            // mouldIndex is 1-based: mouldIndex 2 selects mouldLists[1]. A value of 0, or one
            // above the list count, makes the List indexer throw ArgumentOutOfRangeException.
            m_Mould = mouldLists[mouldIndex - 1];
            Debug.Log("m_Mould.name-----------" + m_Mould.name);
            m_Mould.SetActive(true);
            target1 = m_Mould.transform.Find("target1").gameObject;
            target2 = m_Mould.transform.Find("target2").gameObject;
            target3 = m_Mould.transform.Find("target3").gameObject;
            target4 = m_Mould.transform.Find("target4").gameObject;

            front1 = target1.transform.Find("front1").gameObject;
            // Front and marshmallow sprites share the finished image, e.g. mouldIndex 2 and
            // seletMix 3 give 4MarshmallowWands/7/2/3.png; the marsh sprites below use the step 6
            // spoon image instead, here 4MarshmallowWands/6/spoon_mixture3.png.
            front1.GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/" + mouldIndex + "/" + seletMix + ".png";
            front2 = target2.transform.Find("front2").gameObject;
            front2.GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/" + mouldIndex + "/" + seletMix + ".png";
            front3 = target3.transform.Find("front3").gameObject;
            front3.GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/" + mouldIndex + "/" + seletMix + ".png";
            front4 = target4.transform.Find("front4").gameObject;
            front4.GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/" + mouldIndex + "/" + seletMix + ".png";

            marsh1 = target1.transform.Find("marsh1").gameObject;
            marsh1.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture" + seletMix + ".png";
            marsh2 = target2.transform.Find("marsh2").gameObject;
            marsh2.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture" + seletMix + ".png";
            marsh3 = target3.transform.Find("marsh3").gameObject;
            marsh3.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture" + seletMix + ".png";
            marsh4 = target4.transform.Find("marsh4").gameObject;
            marsh4.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture" + seletMix + ".png";

            marshmallow1 = target1.transform.Find("marshmallow1").gameObject;
            marshmallow1.GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/" + mouldIndex + "/" + seletMix + ".png";
            marshmallow2 = target2.transform.Find("marshmallow2").gameObject;
            marshmallow2.GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/" + mouldIndex + "/" + seletMix + ".png";
            marshmallow3 = target3.transform.Find("marshmallow3").gameObject;
            marshmallow3.GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/" + mouldIndex + "/" + seletMix + ".png";
            marshmallow4 = target4.transform.Find("marshmallow4").gameObject;
            marshmallow4.GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/" + mouldIndex + "/" + seletMix + ".png";

            // Both coroutines start in the same frame and wait the same two seconds, so their
            // tweens run side by side from then on.
            StartCoroutine(SandChanger());
            StartCoroutine(MixChanger());
            // Step7 builds its own marshmallow image url from these two values in its Start.
            transform.parent.Find("Step7").GetComponent<Step7>().seletMix = seletMix;
            transform.parent.Find("Step7").GetComponent<Step7>().mouldIndex = mouldIndex;
        }

        void Update()
        {

        }

        IEnumerator SandChanger() {
            yield return new WaitForSeconds(2);
            // sand1 fades out over 11 seconds, so the step wraps up about 13 seconds after Start.
            // By then the slot animations in MixChanger have finished, at about 11.5 seconds.
            sand1.GetComponent<SpriteRenderer>().DOFade(0, 11).OnComplete(delegate {
                m_sandparticle.GetComponent<Particle2DSystem>().enabled = false;
                Moveout(m_sand, 0.8f, false, 10f);

                // The marshmallows leave the mould hierarchy first, so moving m_Mould out below
                // does not carry them along with it.
                marshmallow1.transform.parent = this.transform;
                marshmallow2.transform.parent = this.transform;
                marshmallow3.transform.parent = this.transform;
                marshmallow4.transform.parent = this.transform;

                Moveout(m_Mould, 0.8f, false, 10f);
                StepEnd();
            });
            // Runs alongside the sand1 fade: sand3 is fully visible after 6 seconds, about 8
            // seconds after Start, and the ding plays then.
            sand3.GetComponent<SpriteRenderer>().DOFade(1, 6).OnComplete(delegate {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding, 1f);
            });
        }

        IEnumerator MixChanger() {
            yield return new WaitForSeconds(2);
            // seq1 to seq4 each animate one slot; seq5 holds no tween and only times the shared
            // effects.
            var seq1 = DOTween.Sequence();
            var seq2 = DOTween.Sequence();
            var seq3 = DOTween.Sequence();
            var seq4 = DOTween.Sequence();
            var seq5 = DOTween.Sequence();

            // OnComplete is attached to the sequence that Append returns, so it runs when the 8
            // second fade ends. The mixture and front overlay are then hidden, and the marshmallow
            // fades in over half a second before one hop of height 1 that lands 0.3 units above
            // its start.
            seq1.Append(front1.GetComponent<SpriteRenderer>().DOFade(1, 8)).OnComplete(delegate {
                marsh1.SetActive(false);
                front1.SetActive(false);
                marshmallow1.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).OnComplete(() => {
                    marshmallow1.transform.DOJump(marshmallow1.transform.position + new Vector3(0, 0.3f, 0), 1f, 1, 1f);
                });
            });
            // Fires 0.3 seconds after the four 8 second fades end, giving one particle burst and
            // one set of sounds for all slots together.
            seq5.AppendInterval(8.3f).OnComplete(delegate {
                m_mouldparticle.GetComponent<Particle2DSystem>().Play();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_loading1, 1f);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_well_done, 1f);
            });

            seq2.Append(front2.GetComponent<SpriteRenderer>().DOFade(1, 8)).OnComplete(delegate {
                marsh2.SetActive(false);
                front2.SetActive(false);
                marshmallow2.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).OnComplete(() => {
                    marshmallow2.transform.DOJump(marshmallow2.transform.position + new Vector3(0, 0.3f, 0), 1f, 1, 1f);
                });
            });

            seq3.Append(front3.GetComponent<SpriteRenderer>().DOFade(1, 8)).OnComplete(delegate {
                marsh3.SetActive(false);
                front3.SetActive(false);
                marshmallow3.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).OnComplete(() => {
                    marshmallow3.transform.DOJump(marshmallow3.transform.position + new Vector3(0, 0.3f, 0), 1f, 1, 1f);
                });
            });

            seq4.Append(front4.GetComponent<SpriteRenderer>().DOFade(1, 8)).OnComplete(delegate {
                marsh4.SetActive(false);
                front4.SetActive(false);
                marshmallow4.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).OnComplete(() => {
                    marshmallow4.transform.DOJump(marshmallow4.transform.position + new Vector3(0, 0.3f, 0), 1f, 1, 1f);
                });
            });
        }

        /// <summary>
        /// The marshmallows are reparented under the Step7 sibling before the step changes, because
        /// Step7's Awake looks them up among its children by these names.
        /// </summary>
        private void nextButtonClick() {
            marshmallow1.transform.parent = transform.parent.Find("Step7");
            marshmallow2.transform.parent = transform.parent.Find("Step7");
            marshmallow3.transform.parent = transform.parent.Find("Step7");
            marshmallow4.transform.parent = transform.parent.Find("Step7");
            goStep(7);
        }
    }
}
