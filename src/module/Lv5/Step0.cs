/*
 * Runs the level's opening step. Ingredient objects start off to the right and slide in one at a
 * time to a point on a circle around centerItem; each is then handed to its EnterRotation. After
 * the last one arrives, a start button appears. Meanwhile the background spins, the item light
 * pulses and bling blinks. Clicking start plays a particle burst, stops the blinking and moves to
 * step 1 one second later.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace module.Lv5
{
    public class Step0 : StepBase
    {
        public GameObject bg;
        public GameObject itemlight;
        public GameObject bling;
        public GameObject centerItem;
        public GameObject BigBackground;
        public CanvasScaler canvas;
        public List<GameObject> ingredientsList;

        private bool m_isFlickr;
        private float m_FlickrTimer;
        private float m_FlickrTotalTime = 0.2f;
        private float m_interval = 1;

        /// <summary>
        /// Center and radius of the ingredient orbit; the radius is scaled by the canvas in Start.
        /// </summary>
        private Vector3 m_center = Vector3.zero;
        private float m_radius = 2.3f;

        private const float pi = 3.141592f;
        public float angleVelocity = 1f;
        void Start()
        {
            if (BigBackground)
            {
                BigBackground.GetComponent<DynamicAsset>().url = "Lv5/bg/bg2.png";
            }
            if(centerItem)
            {
                m_center = centerItem.transform.position;
            }
            
            // Scaled by the canvas scale times 100: a scale of 0.01 keeps 2.3, and a scale of 0.02
            // makes 4.6.
            m_radius *= canvas.transform.localScale.x * 100;

            if(ingredientsList.Count > 0)
            {
                // Time for the circle to turn by one slot: 4 items at an angleVelocity of 1 give
                // about 1.571 s between entries.
                m_interval = 2 * pi / ingredientsList.Count / angleVelocity;
            }

            for (int i = 0; i < ingredientsList.Count; i++)
            {

                // Start angles step down by one slot each; for 4 items they are 2π, 1.5π, π and
                // 0.5π.
                ingredientsList[i].GetComponent<EnterRotation>().Init(2 * pi - 2 * pi / ingredientsList.Count * i, angleVelocity, m_center, m_radius);
                // Parked at x = 10 until its turn to enter.
                ingredientsList[i].transform.position = new Vector3(10, 0, 0);
            }
            if (bg)
                bg.transform.DORotate(new Vector3(0, 0, -360), 5, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
            if (itemlight)
                itemlight.GetComponent<SpriteRenderer>().DOFade(0.5f, 1).SetLoops(-1, LoopType.Yoyo);
            if (bling)
            {
                // Blinking starts only when bling is set, so Flickr can use bling without a null
                // check.
                m_isFlickr = true;

            }
            StartCoroutine(IngredientEnter(0));
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_before_we_get_started);
            
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Messenger.AddListener("EVENT_CLICK_START_BTN", onStartButtonClick); //点击<<Start>>按钮
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger.RemoveListener("EVENT_CLICK_START_BTN", onStartButtonClick);
        }

        private void Flickr()
        {
            if (!m_isFlickr) return;
            // Toggles every 0.2 s, so a full on-and-off cycle takes 0.4 s.
            if (m_FlickrTimer >= m_FlickrTotalTime)
            {
                m_FlickrTimer = 0;
                bling.SetActive(!bling.activeSelf);
            }
            m_FlickrTimer += Time.deltaTime;
        }
        void Update()
        {
            Flickr();
        }

        private IEnumerator IngredientEnter(int index)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
            yield return new WaitForEndOfFrame();
            // Every item enters at the circle's angle-zero point, center.x plus radius, over 1 s,
            // and then starts rotating.
            ingredientsList[index].transform.DOMove(new Vector3(m_center.x + m_radius, m_center.y, m_center.z), 1).OnComplete(delegate () {
                ingredientsList[index].GetComponent<EnterRotation>().Play();
             });
            // Waiting one slot interval lets the previous item move one slot along before the next
            // one arrives.
            yield return new WaitForSeconds(m_interval);
      

            Debug.Log("WaitForSeconds (m_interval)=========" + m_interval);
            // Each run starts the next index; the chain ends at the last item or at a null entry.
            if (index + 1<ingredientsList.Count&& ingredientsList[index + 1] != null)
            {
                StartCoroutine(IngredientEnter(index + 1));
                Debug.Log("index + 1 start=========" + (index + 1));
            }
            else
            {

                // One more interval passes after the last entry before the start button is shown.
                yield return new WaitForSeconds(m_interval);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_loading2);
                showStartButton();
            }

        
        }
      


        private void onStartButtonClick()
        {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sparkle_pop_bonus);
            GameObject go = GameObject.Instantiate(Resources.Load("Prefab/Start") as GameObject);
            // The burst is parented under the play button and centered on it.
            go.transform.SetParent(canvas.transform.Find("GameUILayer/Btn_Play").transform);

           go.GetComponent<Particle2DSystem>().sortingLayerName = "FrontUI";
            go.GetComponent<Particle2DSystem>().sortingOrder = 100;
            go.GetComponent<Particle2DSystem>().Play();
            go.GetComponent<Particle2DSystem>().transform.localPosition=Vector3.zero;
            m_isFlickr = false;

            // The 1 s delay lets the burst play before the step changes.
            Invoke("GoNextStep",1);
        }

        private void GoNextStep()
        {
            hideStartButton();
            goStep(1);
        }
    }
}
