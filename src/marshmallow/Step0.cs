/*
 * Opening step: the ingredients slide in one at a time to a point on a circle around centerItem,
 * and each starts its EnterRotation orbit when it arrives. Start sizes the circle to the canvas
 * scale, gives each ingredient its own starting angle, and sets the delay between arrivals to the
 * time needed to turn one slot. After a short wait and an optional voice line, IngredientEnter
 * calls itself for each index, and after the last ingredient it shows the start button. Update
 * blinks the bling object until the start button is clicked, which moves on to step 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;

namespace marshmallow
{
	public class Step0 : StepBase
	{


		const float pi = 3.141592f;
		public float angleVelocity = 0.2f;
		
		public CanvasScaler canvas;
		public GameObject spotLight;
		public List<GameObject> ingredientsList;
	    public GameObject centerItem;

        public GameObject bg;
        public GameObject itemlight;

        public GameObject bling;
        private bool m_isFlickr = false;
        private float m_FlickrTimer = 0;
        public int SoundSelect;

        private float m_interval = 1;

        private float m_FlickrTotalTime = 0.2f;


		private Vector3 m_center = Vector3.zero;
		private float m_radius = 2.3f;

		// Use this for initialization
		void Start ()
		{
			Debug.Log("canvas.transform.localScale.x --------------------" + this.canvas.transform.localScale.x);
			if(spotLight){
				spotLight.SetActive(false);
			}

			if (centerItem) {
				m_center = centerItem.transform.position;
			}

			// The radius scales with the canvas: a canvas local scale of 0.01 gives 2.3 × 0.01 ×
			// 100 = 2.3.
			m_radius *= this.canvas.transform.localScale.x * 100;

			if (ingredientsList.Count > 0) {
				// This is the time to turn one slot, 2π / count / angleVelocity: six ingredients
				// at 0.2 give 1.047 / 0.2 ≈ 5.2 seconds between arrivals. With an empty list the
				// default of 1 second is kept.
				m_interval = pi * 2 / ingredientsList.Count / angleVelocity;
			}
			for (int i = 0;i < ingredientsList.Count; i++) {
				// Item i starts at angle 2π − 2π·i/n, so with n = 4 the angles are 2π, 3π/2, π and
				// π/2, each one slot behind the one before. Every item is then moved to (10, 0,
				// 0), where its slide-in begins.
				ingredientsList [i].GetComponent<EnterRotation> ().Init (pi * 2 - pi * 2 / ingredientsList.Count * i, angleVelocity, m_center, m_radius);
				ingredientsList [i].transform.position = new Vector3 (10, 0, 0);
			}

            if (bg)
            {
                // The background turns a full -360° every 5 seconds, at constant speed, forever.
                bg.transform.DORotate(new Vector3(0, 0, -360), 5, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

            }
            if (itemlight)
            {
                // The item light fades to half alpha over 1 second and back, forever.
                itemlight.GetComponent<SpriteRenderer>().DOFade(0.5f, 1).SetLoops(-1, LoopType.Yoyo);
            }

            if (bling)
            {
                m_isFlickr = true;
            }

			Debug.Log("beforestep0==================");
			StartCoroutine (Enter ());
		}
		
		void Flickr()
        {
            if (m_isFlickr==false)
            {
                return;
            }
            // When the accumulated time reaches 0.2 s, bling is toggled and the timer is reset, so
            // one on-off blink takes about 0.4 s.
            if (m_FlickrTimer>=m_FlickrTotalTime)
            {
                m_FlickrTimer = 0;
                bling.SetActive(!bling.activeSelf);
            }
            m_FlickrTimer+=Time.deltaTime;
        }
		// Update is called once per frame
		void Update ()
		{
            Flickr();
		}

		protected override void OnEnable ()
		{
			base.OnEnable ();
			Messenger.AddListener ("EVENT_CLICK_START_BTN", onStartButtonClick);
		}
		
		protected override void OnDisable ()
		{
			base.OnDisable ();
			Messenger.RemoveListener ("EVENT_CLICK_START_BTN", onStartButtonClick);
		}

		IEnumerator Enter()
		{
			Debug.Log("enterstep0==================");
			yield return new WaitForSeconds (0.5f);
			// Only the value 1 plays the voice line; 0 and any other value stay silent.
			switch (SoundSelect) {
			case 0:
				break;
			case 1:
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_before_we_get_started);
				break;
			}
			StartCoroutine (IngredientEnter (0));
		}

		IEnumerator IngredientEnter(int index){
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_tool_slide_in_and_out);
			yield return new WaitForEndOfFrame ();

			// Every ingredient arrives at the same point, one radius to the right of the center,
			// in 1 second, and its orbit starts only after it arrives.
			ingredientsList [index].transform.DOMove (new Vector3 (m_center.x + m_radius, m_center.y, m_center.z), 1).OnComplete(() => {
					ingredientsList[index].GetComponent<EnterRotation>().Play();
				});

			// The wait between launches does not depend on the 1-second move, so the next
			// ingredient starts one interval after this one was launched.
			yield return new WaitForSeconds(m_interval);
			Debug.Log("WaitForSeconds (m_interval)========="+m_interval);
			// The chain ends at the last index or at a null slot. In both cases there is one more
			// interval before the start button appears.
			if (index + 1 < ingredientsList.Count && ingredientsList[index+1]!=null) {
				StartCoroutine (IngredientEnter (index + 1));
				Debug.Log("index + 1 start========="+(index + 1));
			} else {
				yield return new WaitForSeconds(m_interval);
				showStartButton();
			}
		}

		/// <summary>
		/// Stopping the blink leaves bling in whatever on or off state it was in at the click.
		/// </summary>
		private void onStartButtonClick(){
			m_isFlickr = false;
			hideStartButton();
			goStep(1);
		}
	}
}
