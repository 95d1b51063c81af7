/*
 * Runs a toast-buttering step: two bread slices, each with a child butter sprite, plus a draggable
 * knife and a butter box that slide in. Start hooks the slices' hover event and the knife's drag
 * events. OnBreadHover then fades in slice 1's butter; once full, it swaps slice 1 out for slice 2
 * one second later and fades in slice 2's butter. When slice 2 is full, the knife and box slide
 * out, the menu entry is marked finished and StepEnd is called. The next button moves to step 6.
 */
using UnityEngine;

namespace module.Lv1
{
	public class Step5 : StepBase 
	{
		public GameObject bg;

		/// <summary>
		/// Both slices get the same sprite path; for example, 1 gives "Lv1_Step5/bread1.png".
		/// </summary>
		public int selectMold = 1;
		public GameObject Bread;
		public GameObject Knife;
		public GameObject Box_Butter;
		public GameObject Star;
		
		private GameObject m_Bread1;
		private GameObject m_Bread2;

		private GameObject m_butter1;
		private GameObject m_butter2;

		/// <summary>
		/// Position of the hovering object at the last butter increase; butter only grows when this
		/// has changed, so a still knife adds nothing.
		/// </summary>
		private Vector3 m_KnifePos = Vector3.zero;
		private bool m_isFinishBread1;
		private bool m_isFinishBread2;
		private bool m_isBread2Enter;
		/// <summary>
		/// Butter alphas count up from 0 toward 1.
		/// </summary>
		private float m_Alpha1;
		private float m_Alpha2;

		void Start()
		{
			if(bg)
			{
				bg.GetComponent<DynamicAsset>().url = "bg/bg2.png";
			}

			m_Bread1 = Bread.transform.Find("Bread1").gameObject;
			m_Bread2 = Bread.transform.Find("Bread2").gameObject;

			m_butter1 = m_Bread1.transform.Find("butter").gameObject;
			m_butter2 = m_Bread2.transform.Find("butter").gameObject;

			m_Bread1.GetComponent<PourLogic>().OnHoverEvent += OnBreadHover;
			m_Bread2.GetComponent<PourLogic>().OnHoverEvent += OnBreadHover;

			m_Bread1.GetComponent<DynamicAsset>().url = "Lv1_Step5/bread" + selectMold +".png";
			m_Bread2.GetComponent<DynamicAsset>().url = "Lv1_Step5/bread" + selectMold +".png";

			if (Knife && Knife.GetComponent<MySpriteDrag>()) 
			{
				Knife.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				Knife.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				Knife.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				Movein(Knife, 0.8f, 10, new Vector3(0, 0, 0));
			}

			if (Box_Butter) 
			{
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1, 0);
				// Set just before the box's Movein so the drag guide from box to bread goes with
				// that move-in.
				_moveinEndAction = ()=>{
					GuideManager.Instance.ShowGuideMove (Box_Butter.transform.position, Bread.transform.position, true, 0);
				};
				Movein(Box_Butter, 0.8f, 10, new Vector3(0, 0, 0));
			}

			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1, 0);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_now_butter_the_toasts, 1, 0);
			_nextButtonClick += nextButtonClick;
		}

		void InvokeMoveIn()
		{
			Moveout(m_Bread1, 0.8f, false, 10);
			Movein(m_Bread2, 0.8f, 10, new Vector3(0, 0, 0));
		}

		void OnBreadHover(GameObject go)
		{
			// Once slice 2 is done the step has ended, and later hovers do nothing.
			if (m_isFinishBread2) return;
			AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_sauce, 1f, true, false);

			if (!m_isFinishBread1 && m_Alpha1<1) 
			{
				if(m_KnifePos != go.transform.position)
				{
					// Each moving hover adds deltaTime × 50/255; at 60 fps that is about 0.0033,
					// so roughly 306 moving frames fill a slice.
					m_Alpha1 += Time.deltaTime / 255f * 50f;
					Color color = m_butter1.GetComponent<SpriteRenderer>().color;
					m_butter1.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, m_Alpha1);
					m_KnifePos = go.transform.position;
				}
			}
			else
			{
				// Reached once alpha hits 1; the knife is sent back only the first time, since the
				// flag is set right after.
				if(!m_isFinishBread1)
				{
					Knife.GetComponent<MySpriteDrag>().BackPosition();
				}

				m_isFinishBread1 = true;
				m_Alpha1 = 0;
			}

			// m_isBread2Enter keeps this swap-in from repeating on later hovers.
			if (m_isFinishBread1 && !m_isFinishBread2 && !m_isBread2Enter) 
			{
				Star.GetComponent<ParticleSystem>().Play();
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_loading3,1,0);
				Debug.Log("完成面包片1");
				// Called by name, so the string must match the InvokeMoveIn method.
				Invoke("InvokeMoveIn",1f);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_it_smells_so_good, 1, 0);
				m_isBread2Enter = true;
			}

			// Also runs on the same hover that finished slice 1.
			if (m_isFinishBread1) 
			{
				if(!m_isFinishBread2 && m_Alpha2<1)
				{
					if(m_KnifePos != go.transform.position)
					{
						m_Alpha2 += Time.deltaTime / 255f * 50f;
						Color color = m_butter2.GetComponent<SpriteRenderer>().color;
						m_butter2.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, m_Alpha2);
						m_KnifePos = go.transform.position;
					}
				}
				else
				{
					m_isFinishBread2 = true;
					m_Alpha2 = 0;

					// Assigned before the knife's Moveout so the box's move-out is tied to that
					// call.
					_moveoutEndAction = ()=>{
						Moveout(Box_Butter, 0.8f, false, 10);	
					};
					Moveout(Knife, 0.8f, false, 10);

					Star.GetComponent<ParticleSystem>().Play();
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_loading3,1,0);
					AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_delicious, 1, 0);
					if(menuLayer)
					{
						menuLayer.MakeFinish(MenuLayer.buer50g);
					}
					Debug.Log("完成面包片2");
				}
			}

			// Reached once, on the hover that finishes slice 2: the pouring sound stops and the
			// step ends.
			if (m_isFinishBread1 && m_isFinishBread2) 
			{
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_sauce);
				StepEnd();
			}
		}

		protected override void OnEndDragActionFood (MySpriteDrag spriteDrag)
		{
			base.OnEndDragActionFood (spriteDrag);

			// Both the end-drag and tween-back handlers stop the pouring sound only for an object
			// named "Knife".
			switch(spriteDrag.gameObject.name)
			{
				case"Knife":
				 	AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_sauce);
					break;
			}
		}

		protected override void OnTweenBackActionFood (MySpriteDrag spriteDrag)
		{
			base.OnTweenBackActionFood (spriteDrag);

			switch(spriteDrag.gameObject.name)
			{
				case"Knife":
				 	AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_sauce);
					break;
			}
		}

		void nextButtonClick()
		{
			goStep(6);
		}
	}
}
