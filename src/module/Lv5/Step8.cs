/*
 * Runs the freezing step: the filled mold sits in a freezer, and the player closes the door and
 * switches the freezer on, then off in time. Freezer state callbacks drive the Progress bar and
 * swap the mold's four water layers for ice layers when freezing starts. Stopping ends the step
 * with the mold lowered and a particle burst. Reaching FreezeBad hides the freezer, mold and
 * progress bar, and their OnDisappearEnd handlers rebuild everything for another try.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace module.Lv5
{
	public class Step8 : StepBase
	{
		public GameObject m_freezer;
		public GameObject m_model; 
        public GameObject m_progress;
		public GameObject bg;
        public ParticleSystem particleObj;

		private int m_flavorIndex = 0;
		private int m_modelIndex = 0;
		public int selectShape = 1;
        public Step8()
		{
		}
		void Start()
		{
			if (bg)
			{
				bg.GetComponent<DynamicAsset>().url = "Lv5/bg/bg2.png";
			}
			// The mold image and its four layers water{shape}_1 to _4 rebuild what Step7 poured;
			// selectShape defaults to 1 here.
			StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "Lv5/Lv5_Step6/mode" + selectShape + ".png", m_model));

			for (int i = 0; i < 4; i++)
			{
				m_model.GetComponent<Container>().AddFood("Lv5/Lv5_Step6/water" + selectShape + "_" + (i + 1) + ".png", null, false, false, 3f, Vector2.zero);
			}

            Freezer freezer = m_freezer.GetComponent<Freezer>();
            freezer.OpenDoor(true);//开门
            // Closing the door replaces any guides with a touch hint beside the switch and enables
            // the switch. Opening it does nothing.
            freezer.onDoorState = (open) =>
            {
				
				if (open)
				{
				}
				else
				{
				
					GuideManager.Instance.RemoveAllGuides();
					GuideManager.Instance.ShowGuideTouch(freezer.m_switch.transform.position + new Vector3(2f, -1.25f, 0f), true);
                    freezer.SetSwitchEnable(true);
				}
            };
			m_freezer.GetComponent<UIEffect>().OnShowEnd+=()=>{
				GuideManager.Instance.ShowGuideTouch(m_freezer.transform.position+new Vector3(0f,2f,0f),true);
			};
			// This handler runs after the FreezeBad disappear. The mold is emptied and refilled
			// with water, the freezer is reset with its door open, and both are shown again, which
			// brings back the guide through OnShowEnd.
			m_freezer.GetComponent<UIEffect>().OnDisappearEnd+=()=>{
				
				Container modelContainer =  m_model.GetComponent<Container>();
				modelContainer.Reset ();
				for (int i = 0; i < 4; i++)
				{
					modelContainer.AddFood("Lv5/Lv5_Step6/water" + selectShape + "_" + (i + 1) + ".png", null, false, false, 3f, Vector2.zero);
				}
				m_freezer.GetComponent<Freezer>().Reset ();
				m_freezer.GetComponent<Freezer>().OpenDoor(true);
				m_freezer.GetComponent<Freezer>().SetDoorEnable(true);
				m_freezer.GetComponent<UIEffect>().Show();
				m_model.GetComponent<UIEffect>().Show();
			};
			m_progress.GetComponent<UIEffect>().OnDisappearEnd+=()=>{
				m_progress.GetComponent<Progress>().Reset();
			};
            freezer.onFreezeState = (Freezer.FreezeState state) =>
            {
                if (state == Freezer.FreezeState.FreezeStart)
                {
					GuideManager.Instance.RemoveAllGuides();
                    m_progress.SetActive(true);
					m_progress.GetComponent<UIEffect>().Show();
                    Progress progress = m_progress.GetComponent<Progress>();
                    // Freezing fills the bar to 70 percent over m_freezeDuration. The water layers
                    // are poured out and the ice layers are added in their place.
                    progress.UpdatePercent(70, freezer.m_freezeDuration);

                    Container modelContainer = m_model.GetComponent<Container>();
					modelContainer.PourFood(true,5f,0f, true);

					for (int i = 0; i < 4; i++)
					{
                        m_model.GetComponent<Container>().AddFood("Lv5/Lv5_Step6/ice" + selectShape + "_" + (i + 1) + ".png", null, true, false, 4, Vector2.zero);
					}
                }
                else if (state == Freezer.FreezeState.FreezeOk)
                {
                    Progress progress = m_progress.GetComponent<Progress>();
                    // The last 30 percent runs over the OK and bad durations together, so a full
                    // bar lines up with the end of both.
                    progress.UpdatePercent(100, freezer.m_freezeBadDuration + freezer.m_freezeOKDuration);
                    freezer.DoFreezeBad();
					GuideManager.Instance.RemoveAllGuides();
					GuideManager.Instance.ShowGuideTouch(freezer.m_switch.transform.position + new Vector3(2f, -1.25f, 0f), true);
                    freezer.SetSwitchEnable(true);//可以关机

					// After m_freezeOKDuration the switch is disabled again and the hint is
					// cleared, which closes the time in which the switch can be used.
					Sequence seq = DOTween.Sequence ();
					seq.PrependInterval (freezer.m_freezeOKDuration);
					seq.AppendCallback (() => {
						freezer.SetSwitchEnable(false);//关机
						GuideManager.Instance.RemoveAllGuides ();
					});

                }
                else if (state == Freezer.FreezeState.FreezeStop)
                {
					Debug.Log("=============FreezeStop======");
					GuideManager.Instance.RemoveAllGuides ();
                    Progress progress = m_progress.GetComponent<Progress>();
                    progress.StopUpdate();
                    freezer.StopFreeze();

					// The stop runs in order: wait 0.5 s, then hide the bar and open the door.
					// After a further 1 s wait, the mold is lowered and shrunk over 0.5 s. Finally
					// the freezer moves out and the step ends.
					Sequence seq = DOTween.Sequence ();
					seq.PrependInterval (0.5f);
					seq.AppendCallback (() => {
						m_progress.GetComponent<UIEffect>().Disappear();
						m_freezer.GetComponent<Freezer>().OpenDoor(true, true);

					});
					seq.AppendInterval (1f);
                    seq.Append(m_model.transform.DOLocalMove(new Vector3(0f, -2f, 0f), 0.5f));
                    seq.Join(m_model.transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.5f));
                    seq.AppendCallback(() => {
						Moveout(m_freezer, 0.8f,false,10);

						m_progress.GetComponent<UIEffect>().Disappear();
						particleObj.Play();
						
						AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);

						AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_well_done);

						StepEnd();
                    });
                }
                else if (state == Freezer.FreezeState.FreezeBad)
                {
					
					AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_oops_its_turned);

					
					AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Ice_craking);

                    // Hiding all three triggers the OnDisappearEnd handlers above, so a spoiled
                    // batch restarts this step instead of ending it.
                    m_freezer.GetComponent<UIEffect>().Disappear();
                    m_model.GetComponent<UIEffect>().Disappear();
                    m_progress.GetComponent<UIEffect>().Disappear();
                }
            };

            _nextButtonClick += nextButtonClick;
        }
        void nextButtonClick()
		{
			goStep(9);
		}
	}
}
