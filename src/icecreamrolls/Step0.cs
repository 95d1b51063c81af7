/*
 * Runs the opening step: ingredients enter one after another and circle a center point, with a
 * spinning background and a pulsing light. Start computes the circle and timing and places each
 * ingredient far to the right. Enter optionally plays a voice line and begins the chain of
 * IngredientEnter calls; once the last ingredient has entered, the start button appears. Pressing
 * it, received as a message while enabled, hides the button and moves to step 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
namespace icecreamrolls
{
    /// <summary>
    /// 种草甜筒生成蛋筒游戏中奶油筒放置的流程控制类
    /// </summary>
    public class Step0 : StepBase
    {

        public CanvasScaler canvas;
        public List<GameObject> ingredientsList;

        private bool m_isFlickr = false;
        private float m_FlickrTimer = 0;// 闪烁计时器
        private float m_FlickrTotalTime = 0.2f;// 闪烁总时间
        public GameObject centerItem;
        public GameObject bg;
        public GameObject itemlight;
        public int SoundSelect = 0;
        public float angleVelocity = 0.2f;
        private float m_interval = 1f;

        private const float pi = 3.141592f;
        private Vector3 m_center = Vector3.zero;
        private float m_radius = 2.3f;

        void Start()
        {
            Debug.Log("canvas.transform.localScale.x --------------------" + canvas.transform.localScale.x);
            if(centerItem)
            {
                m_center = centerItem.transform.position;
            }
            // Scales the base radius by the canvas scale; with a scale of 0.01 this gives 2.3
            // world units.
            m_radius = 2.3f*canvas.transform.localScale.x*100;
            if(ingredientsList.Count >0)
            {
                // The time between entries equals the angular gap between ingredients divided by
                // angleVelocity, the same rate passed to EnterRotation; for four ingredients and
                // 0.2 this is about 7.85 seconds. With an empty list it stays at 1.
                m_interval = pi*2f / ingredientsList.Count / angleVelocity;
            }
            for (int i = 0; i < ingredientsList.Count; i++)
            {
                // Start angles step backward by one gap per index; for four ingredients they are
                // 2π, 1.5π, π and 0.5π.
                ingredientsList[i].GetComponent<EnterRotation>().Init(pi * 2 - pi * 2 / ingredientsList.Count * i,angleVelocity, m_center, m_radius);
                // Parks each ingredient off to the right until its turn to enter.
                ingredientsList[i].transform.position = new Vector3(10f, 0, 0);
            }
            if (bg)
            {
                // One full turn every five seconds, repeated without end.
                bg.transform.DORotate(new Vector3(0, 0, -360), 5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
            }
            if (itemlight)
            {
                itemlight.GetComponent<SpriteRenderer>().DOFade(0.5f, 1f).SetLoops(-1, LoopType.Yoyo);
            }
            Debug.Log("beforestep0==================");
            StartCoroutine(Enter());
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Messenger.AddListener("EVENT_CLICK_START_BTN", onStartButtonClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger.RemoveListener("EVENT_CLICK_START_BTN", onStartButtonClick);
        }
        private IEnumerator Enter()
        {
            Debug.Log("enterstep0==================");
            yield return new WaitForSeconds(0.5f);
            switch (SoundSelect)
            {
                case 0:
                    Debug.Log("enterstep01==================");
                    Debug.Log("enterstep02==================");
                    break;
                case 1:
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_before_we_get_started);
                    break;
            }
            Debug.Log("enterstep03==================");
            // Runs only the first entry as a nested coroutine; the rest start themselves, so Enter
            // ends after the first interval.
            yield return IngredientEnter(0);
            Debug.Log("enterstep04==================");
        }

        private IEnumerator IngredientEnter(int index)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
            yield return new WaitForEndOfFrame();
            // Every ingredient moves to the point at angle zero on the circle, then starts
            // rotating when it arrives after one second.
            ingredientsList[index].transform.DOMove(new Vector3(m_center.x + m_radius, m_center.y, m_center.z), 1f).OnComplete(() =>
            {
                ingredientsList[index].GetComponent<EnterRotation>().Play();
            });
            yield return new WaitForSeconds(m_interval);
            Debug.Log("WaitForSeconds (m_interval)========="+m_interval);

            // The chain stops at the end of the list or at a null entry; either way one more
            // interval passes before the start button shows.
            if (index + 1 < ingredientsList.Count && ingredientsList[index+1]!=null)
            {
                StartCoroutine(IngredientEnter(index + 1));
                Debug.Log("index + 1 start========="+(index+1));
            }
            else
            {
                yield return new WaitForSeconds(m_interval);

                showStartButton();
            }
        }

        private void onStartButtonClick()
        {
            hideStartButton();
            goStep(1);
        }
    }
}
