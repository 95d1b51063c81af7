/*
 * Runs the intro step of the cotton candy flow. Start hides the spot light, sets each ingredient's
 * circle orbit and parks it off screen, then starts looping tweens for the background and item
 * light. The Enter coroutine plays an optional voice line and then chains IngredientEnter, which
 * slides ingredients onto the circle one at a time. After the last one, the start button appears.
 * A click message from that button stops the bling flicker and moves on to step 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace cottoncandy{

public class Step0 : StepBase {

	public CanvasScaler canvas;
	public GameObject spotLight;
	public List<GameObject> ingredientsList ;
	public GameObject centerItem;
	public GameObject bg;
	public GameObject itemlight;
	public GameObject bling;
	public float angleVelocity = 0.2f;
	public int SoundSelect;
	float m_interval = 1f;
	Vector3 m_center = Vector3.zero;
	float m_radius = 2.3f;
	float m_FlickrTotalTime = 0.2f;

	const float pi = 3.141592f;


	bool m_isFlickr;
	float m_FlickrTimer;

	// Use this for initialization
	void Start () {
		
        Debug.Log("canvas.transform.localScale.x --------------------" + canvas.transform.localScale.x);

        if (spotLight)
        {
            spotLight.SetActive(false);
        }

        // 设置圆心、半径
        if(centerItem) m_center =  centerItem.transform.position;

		// The radius is scaled by the canvas scale; for example, a scale of 0.01 gives 2.3 * 0.01
		// * 100 = 2.3.
		m_radius *= canvas.transform.localScale.x * 100;

		// The delay between entries is the time needed to turn 2π/n at angleVelocity, so the items
		// end up evenly spaced; 4 items at 0.2 give about 7.85 seconds.
		if(ingredientsList.Count>0) m_interval = 2*pi/ ingredientsList.Count / angleVelocity;

		for(int i=0;i<ingredientsList.Count ; ++i)
		{
			// Start angles count down from 2π in steps of 2π/n, which staggers each item by one
			// slot.
			ingredientsList[i].GetComponent<EnterRotation>().Init(2*pi  -2*pi/ ingredientsList.Count*i, angleVelocity, m_center, m_radius);
			// The item is parked off screen until IngredientEnter slides it in.
			ingredientsList[i].transform.position = new Vector3(10,0,0);
		}

		if(bg)
		{
			bg.transform.DORotate (new Vector3 (0f, 0f, -360), 5,RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
		}

        if (itemlight)
        {
            itemlight.GetComponent<SpriteRenderer>().DOFade(0.5f, 1f).SetLoops(-1, LoopType.Yoyo);
        }


        if (bling)
        {
            m_isFlickr = true;
        }


        Debug.Log("beforestep0==================");
		StartCoroutine( Enter() );
	}

	void Flickr()
	{
		// This stays false unless bling was assigned in Start.
		if (!m_isFlickr)
			return;

		// The timer starts at 0, so the first toggle comes about 0.2 seconds after Start, and
		// later toggles follow at that pace.
		if (m_FlickrTimer >= m_FlickrTotalTime)
		{
			m_FlickrTimer = 0;
			bling.SetActive(!bling.activeSelf);
		}
		m_FlickrTimer += Time.deltaTime;


	}
	// Update is called once per frame
	void Update () {

		Flickr();
	}

	protected override void OnEnable()
	{
		base.OnEnable ();
		// The listener is added on enable and removed on disable, so the click only reaches this
		// step while it is active.
		Messenger.AddListener("EVENT_CLICK_START_BTN", onStartButtonClick);
	}
	
	protected override void OnDisable()
	{
		base.OnDisable ();
		Messenger.RemoveListener("EVENT_CLICK_START_BTN", onStartButtonClick);
	}
	
	IEnumerator Enter()
	{
		Debug.Log("enterstep0==================");
		yield return new WaitForSeconds(0.5f);

		switch(SoundSelect)
		{
			case 1:
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_before_we_get_started);
			break;
		}


		StartCoroutine( IngredientEnter(0) );
	}

	IEnumerator IngredientEnter(int index)
	{
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
		yield return new WaitForEndOfFrame ();		
		// Each item slides to the circle's rightmost point and starts orbiting only when the slide
		// finishes.
		ingredientsList[index].transform.DOMove(new Vector3(m_center.x + m_radius,m_center.y,m_center.z),1f).OnComplete(()=>{
			
			ingredientsList[index].GetComponent<EnterRotation>().Play();
		});
		yield return new WaitForSeconds (m_interval);
		Debug.Log("WaitForSeconds (m_interval)========="+m_interval);
		// The chain also stops early at the first null entry.
		if((index+1) < ingredientsList.Count && ingredientsList[index+1] != null)
		{
			StartCoroutine( IngredientEnter(index+1) );
			Debug.Log("index + 1 start========="+(index+1));
		}
		else
		{
			// One extra interval passes before the start button is shown.
			yield return new WaitForSeconds (m_interval);
			showStartButton();
		}
	}
	
	void onStartButtonClick()
	{
		m_isFlickr = false;
		hideStartButton();
		goStep(1);
	}
}
}
