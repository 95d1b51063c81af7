/*
 * Runs an opening scene in which ingredients slide in one after another to a point on a circle
 * around the center item and then orbit it, while the background spins, a light pulses and a
 * sparkle object blinks. Start() scales the circle radius by the canvas, works out how far apart
 * the entries are in time and gives each ingredient its starting angle. It then starts the
 * IngredientEnter coroutine, which starts itself for the next index and shows the start button
 * after the last ingredient. While the component is enabled, a start-button click event spawns a
 * particle effect, stops the blinking and, one second later, switches to step 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace module.Lv1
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

        bool m_isFlickr;
        float m_FlickrTimer;
        float m_FlickrTotalTime = 0.2f;
        const float pi = 3.141592f;
        public float angleVelocity = 1.0f;
        float m_interval = 1.0f;
        Vector3 m_center = Vector3.zero;
        float m_radius = 2.3f;

        // Use this for initialization
        void Start()
        {
            if (BigBackground) {
                BigBackground.GetComponent<DynamicAsset>().url = "bg/bg1.png";
            }
            if (centerItem) {
                m_center = centerItem.transform.position;
            }
            // Turns the base radius into a canvas-scaled value: with a canvas scale of 0.01 it
            // stays 2.3 (2.3 × 0.01 × 100).
            m_radius *= canvas.transform.localScale.x * 100;

            if (ingredientsList.Count > 0) {
                // Time the orbit needs to turn by one slot: with 4 ingredients and velocity 1 that
                // is 2π/4/1 ≈ 1.57 s. The count check avoids dividing by zero.
                m_interval = pi * 2 / ingredientsList.Count / angleVelocity;
            }
            for(int i = 0 ; i < ingredientsList.Count ; i++) {
                // Starting angles are spaced evenly going backwards: for 4 items, i = 0 gets 2π
                // and i = 1 gets 3π/2.
                ingredientsList[i].GetComponent<EnterRotation>().Init(pi*2 - pi*2 / ingredientsList.Count * i, angleVelocity, m_center, m_radius);
                // Parks every ingredient at (10,0,0) until its turn to slide in.
                ingredientsList[i].transform.position = new Vector3(10,0,0);
            }

            if (bg) {
                // FastBeyond360 makes -360 a real full turn, repeated every 5 s forever at
                // constant speed.
                bg.transform.DORotate(new Vector3(0, 0, -360), 5.0f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
            }
            if (itemlight) {
                itemlight.GetComponent<SpriteRenderer>().DOFade(0.5f, 1f).SetLoops(-1, LoopType.Yoyo);
            }

            if (bling) {
                // Blinking is only switched on when bling is assigned, because Flickr uses bling
                // without a null check.
                m_isFlickr = true;
            }

            StartCoroutine(IngredientEnter(0));

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_before_we_get_started);

        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The listener is removed in OnDisable, so clicks are only handled while this step is
            // active.
            Messenger.AddListener("EVENT_CLICK_START_BTN", onStartButtonClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger.RemoveListener("EVENT_CLICK_START_BTN", onStartButtonClick);
        }


        void Flickr()
        {
            if (!m_isFlickr) 
                return;
            
            // Toggles bling once the timer reaches 0.2 s, so it is on for about 0.2 s and then off
            // for about 0.2 s.
            if (m_FlickrTimer >= m_FlickrTotalTime) {
                m_FlickrTimer = 0;
                bling.SetActive(!bling.activeSelf);
            }
            m_FlickrTimer += Time.deltaTime;
        }

        // Update is called once per frame
        void Update()
        {
            Flickr();
        }
        IEnumerator IngredientEnter(int index) {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
            yield return new WaitForEndOfFrame();
            // Slides to the point at angle zero on the circle, then hands over to the rotation, so
            // entry and orbit meet.
            // With no ingredients there is nothing to slide in, and the start button still shows.
            if (index < ingredientsList.Count) {
                ingredientsList[index].transform.DOMove(new Vector3(m_center.x+m_radius,m_center.y,m_center.z), 1).OnComplete(() => {
                    // The lambda captures this call's own index parameter, so each tween starts
                    // the rotation of the right item.
                    ingredientsList[index].GetComponent<EnterRotation>().Play();
                });
            }
            
            // Waiting one interval keeps the next entry one orbit slot behind the previous one.
            yield return new WaitForSeconds(m_interval);
            Debug.Log("WaitForSeconds (m_interval)========="+ m_interval);
            
            // The chain also stops at a null entry. After the last item it waits one more interval
            // before showing the button.
            if (index+1 < ingredientsList.Count && ingredientsList[index+1] != null) {
                StartCoroutine(IngredientEnter(index+1));
                Debug.Log("index + 1 start========="+(index+1));
            }
            else {
                yield return new WaitForSeconds(m_interval);
                showStartButton();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_loading2);
            }
        }

        void onStartButtonClick() {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sparkle_pop_bonus);
            GameObject starEffect = GameObject.Instantiate(Resources.Load("Prefab/Start")) as GameObject;
            // The effect is put under the Btn_Play object, found by its path below the canvas.
            starEffect.transform.SetParent(canvas.transform.Find("GameUILayer/Btn_Play").transform);            
            starEffect.GetComponent<Particle2DSystem>().sortingLayerName = "FrontUI";
            starEffect.GetComponent<Particle2DSystem>().sortingOrder = 100;
            starEffect.GetComponent<Particle2DSystem>().Play();
            // Local position is zeroed after parenting, so the effect sits on the button's center.
            starEffect.GetComponent<Particle2DSystem>().transform.localPosition = new Vector3(0,0,0);
            m_isFlickr = false;
            // The one-second delay lets the effect play before the step changes.
            Invoke("GoNextStep", 1);
        }
        void GoNextStep() {
            hideStartButton();
            goStep(1);
        }
    }   

}
