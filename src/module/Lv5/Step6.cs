/*
 * Runs the mold-choosing screen: Start sets the background, initialises the scroll of molds, plays
 * the intro sounds and hooks the next button. Tapping a mold calls SelectShape, which reads the
 * mold's object name as a shape number, copies it into the sibling steps Step7 to Step13 and moves
 * the "ok" marker onto the tapped mold. The first valid pick ends the step, and the next button
 * hides the scroll before going to step 7.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ChiperCostsCode;

namespace module.Lv5
{
	public class Step6 : StepBase
	{
		public GameObject bg;
		public CanvasScaler referenceCanvas;//引用分辨率Canvas

		public GameObject IceShapeScroll;
		private Vector3 m_Pos = new Vector3(0, -1, 0);
		public Step6()
		{
		}
		private void Start()
		{

			if (bg)
			{
				bg.GetComponent<DynamicAsset>().url = "Lv5/bg/bg4.png";
			}
			if (IceShapeScroll)
			{
				IceShapeScroll.GetComponent<ScrollRectExtends>().Init();

				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight);

				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_see_all_ice_cube_molds);

			}

			_nextButtonClick += nextButtonClick;
		}
		private GameObject m_prevMold;
		private GameObject m_currentvMold;
		private bool m_isSelectMold = false;
		private bool m_isNextReady = false;
		private int m_selectShape = 0;
		private bool m_isOnDrag;
		private void Update()
		{
		}
		/// <summary>
		/// A tap on the mold that is already marked is ignored, matched by name. A RewardManager on
		/// the scroll gets first say: when Requeset returns true, the tap is consumed and nothing
		/// is selected.
		/// </summary>
		public void SelectShape(GameObject go)
		{
			Debug.Log("点击到我了～～～～～～～～～～～～～～～～～～～～～～～～～～～" + go.name);
			if (m_prevMold != null && m_prevMold.name == go.name)
			{
				return;
			}

			if(m_isOnDrag)
				return;
			Debug.Log ("======OnClickCallback");

			RewardManager reward = IceShapeScroll.GetComponent<RewardManager> ();
			if (reward != null) {
				bool req = reward.Requeset (go,0,true);
				Debug.Log ("======request==="+req);
				if (req)
					return;
			}


			if (m_isSelectMold)
			{
				return;
			}

			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_soda_cup);

			m_isSelectMold = true;
			// The object name must be an integer string, or int.Parse throws. A name like "3"
			// gives shape 3. A value of 0 or above 10 still moves the marker but leaves the later
			// steps unchanged.
			m_selectShape = int.Parse(go.name);
			if (m_selectShape > 0 && m_selectShape <= 10)
			{
				transform.parent.Find("Step7").GetComponent<Step7>().selectShape = m_selectShape;
				transform.parent.Find("Step8").GetComponent<Step8>().selectShape = m_selectShape;
				transform.parent.Find("Step9").GetComponent<Step9>().selectShape = m_selectShape;
				transform.parent.Find("Step10").GetComponent<Step10>().selectShape = m_selectShape;
				transform.parent.Find("Step11").GetComponent<Step11>().selectShape = m_selectShape;
				transform.parent.Find("Step12").GetComponent<Step12>().selectShape = m_selectShape;
				transform.parent.Find("Step13").GetComponent<Step13>().selectShape = m_selectShape;

				m_currentvMold = go;
			}
			if (m_prevMold != null)
				m_prevMold.transform.Find("ok").gameObject.SetActive(false);
			m_prevMold = go;
			m_prevMold.transform.Find("ok").gameObject.SetActive(true);
			// m_isNextReady limits the finish mark and StepEnd to the first pick; later picks only
			// change the shape.
			if (!m_isNextReady)
			{
				m_isNextReady = true;
				if(menuLayer){
					menuLayer.MakeFinish(MenuLayer.coloring30);
				}

				StepEnd();
			}
			m_isSelectMold = false;
		}


		void nextButtonClick()
		{
			if(IceShapeScroll){
				IceShapeScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
			}
			goStep(7);
		}
	}
}
