/*
 * Lets the player pick a mold from a scroll list. SelectMold ignores picking the same mold again
 * and any pick the RewardManager's Requeset call claims. Otherwise it plays a particle burst on
 * the pick, passes the mold number to the Step2, Step3 and Step4 siblings, and moves the "right"
 * marker to it. The first successful pick calls StepEnd. The next button, hooked up in Start,
 * dismisses the scroll and goes to step 2.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace cottoncandy{
public class Step1 : StepBase {

	public GameObject moldScroll;
	GameObject m_prevMold;
	bool m_isSelectMold;
	bool m_isNextReady;
	int m_SelectMold;

	// Use this for initialization
	void Start () {
		if (moldScroll) {
			moldScroll.GetComponent<ScrollRectExtends> ().Init ();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight);
		}
		// Subscribed once in Start so the next button runs nextButtonClick.
		_nextButtonClick += nextButtonClick;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SelectMold(GameObject go)
	{
		// Picks are compared by object name, so two molds with the same name count as the same
		// pick.
		if (m_prevMold != null && m_prevMold.name == go.name)
			return;

		 RewardManager rewardManager = moldScroll.GetComponent<RewardManager>();
		if(rewardManager!=null)
		{
			bool requestValue = rewardManager.Requeset(go,0,true);
			
			Debug.Log("======request==="+requestValue);
			
			// When Requeset returns true, the pick stops here and nothing is selected.
			if(requestValue)
				return;
		}

		if (m_isSelectMold)
			return;

		GameObject cottonStar = Instantiate (Resources.Load ("Prefab/CottonStar") as GameObject);

		cottonStar.transform.SetParent(go.transform);
		
		cottonStar.GetComponent<Particle2DSystem> ().sortingLayerName = "Pop";
		
		cottonStar.GetComponent<Particle2DSystem> ().sortingOrder = 100;
		
		cottonStar.GetComponent<Particle2DSystem> ().Play ();


		cottonStar.GetComponent<Particle2DSystem> ().transform.localPosition = default(Vector3);
		
		m_isSelectMold = true;
		// The object's name must be an integer string; a mold named "3" gives 3, and only 1 to 4
		// are passed on to the later steps.
		m_SelectMold = int.Parse (go.name);
		if(m_SelectMold>0 && m_SelectMold<=4)
		{
			transform.parent.Find ("Step2").GetComponent<Step2> ().selectMold = m_SelectMold;
			transform.parent.Find ("Step3").GetComponent<Step3> ().selectMold = m_SelectMold;
			transform.parent.Find ("Step4").GetComponent<Step4> ().selectMold = m_SelectMold;
		}

		if (m_prevMold != null) {
			m_prevMold.transform.Find ("right").gameObject.SetActive (false);
		}
		go.transform.Find ("right").gameObject.SetActive (true);

		m_prevMold = go;

        AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_2());

        // StepEnd runs only on the first successful pick; later picks just change the selection.
        if (!m_isNextReady) {
			m_isNextReady = true;
			StepEnd ();
		}
		m_isSelectMold = false;
	}



	private void nextButtonClick()
	{
			if(moldScroll){
				moldScroll.GetComponent<ScrollRectExtends> ().DisappearFunc (true);
			}

			goStep( 2 );
	}
}
}
