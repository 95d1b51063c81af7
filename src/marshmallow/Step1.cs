/*
 * Mold selection step. Start sets up the scroll list, plays its sounds and hooks nextButtonClick
 * to _nextButtonClick. Each mold click goes through SelectMold. A RewardManager on the scroll gets
 * each click first, and if its Requeset returns true the click ends there. Otherwise the mold
 * number is parsed from the clicked object's name; numbers 1 to 4 are copied to Step2, Step5 and
 * Step10, the "right" mark moves to the new mold, and the mold's image url and scale change. The
 * first successful pick marks the menu entry as finished and calls StepEnd. The next button stops
 * audio, closes the scroll and goes to step 2.
 */
using UnityEngine;
using DG.Tweening;

namespace marshmallow
{
	public class Step1 : StepBase
	{

		public GameObject mold;
		public GameObject moldScroll;
		private GameObject m_prevMold;
		private bool m_isSelectMold = false;
		private bool m_isNextReady = false;
		int m_SelectMold = 0;
        int MoldCount;

		// Use this for initialization
		void Start ()
		{
			if (this.moldScroll) {
				this.moldScroll.GetComponent<ScrollRectExtends>().Init();
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_slide_sight);
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_the_marshmallow_molds_are_so_cute);
			}

			_nextButtonClick += nextButtonClick;
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

        public void SelectMold(GameObject go)
        {
			// Clicking the mold that is already chosen (same name) is ignored, before the reward
			// manager sees the click.
			if (m_prevMold!=null && m_prevMold.name == go.name) {
				return;
			}
			Debug.Log ("======OnClickCallback");

			RewardManager reward = moldScroll.GetComponent<RewardManager> ();
            
			if (reward != null) {
				bool isSuccess = reward.Requeset(go,0,true);
				Debug.Log ("======request==="+isSuccess);
				
				if (isSuccess) {
					return;
				}
			}

			// The flag is set here and cleared at the end of the same call.
			if(m_isSelectMold == true){
				return;
			}
			m_isSelectMold = true;
			
			// Mold object names must be integers, because int.Parse throws a FormatException on
			// any other name.
			m_SelectMold = int.Parse (go.name);

			// Only numbers 1 to 4 update the later steps. Any other number changes this step's
			// image, while the later steps keep their earlier values.
			if (m_SelectMold > 0 && m_SelectMold <= 4) {
				transform.parent.Find ("Step2").GetComponent<Step2> ().selectMold = m_SelectMold;
				transform.parent.Find ("Step5").GetComponent<Step5> ().mouldIndex = m_SelectMold;
				transform.parent.Find ("Step10").GetComponent<Step10> ().mouldIndex = m_SelectMold;
			}


			if (m_prevMold != null) {
				m_prevMold.transform.Find("right").gameObject.SetActive(false);
			}
			
			go.transform.Find("right").gameObject.SetActive(true);
			m_prevMold = go;


            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_soda_cup);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_2());

			
            if (MoldCount >= 1)
            {
                MoldCount = 0;
            }
            else
            {
                MoldCount++;
            }
			
			Debug.Log("give !!!!!");
            // The url is built from the number, so mold 3 loads "4MarshmallowWands/1/3.png".
            mold.GetComponent<DynamicAsset>().url = "4MarshmallowWands/1/" + m_SelectMold + ".png";
			
			// Numbers of 4 or less are shown at 0.8 scale; larger numbers are shown at full size.
			if(m_SelectMold <= 4){
				mold.transform.localScale = Vector3.one * 0.8f;
			}else{
				mold.transform.localScale = Vector3.one;
			}
			

			// The menu entry is finished and StepEnd is called only on the first successful pick.
			// Later picks only change the mold image.
			if(m_isNextReady == false){
				if(menuLayer){
					menuLayer.MakeFinish(MenuLayer.marshamallowmold);
				}
				m_isNextReady = true;
				StepEnd();
			}
			
			m_isSelectMold = false;
        }

		/// <summary>
		/// Audio is stopped and the scroll's DisappearFunc(true) runs before the step change.
		/// </summary>
		void nextButtonClick(){
			AudioManager.Instance.StopAll (false);
			if(moldScroll){
				moldScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
			}
			goStep (2);
		}
	}
}
