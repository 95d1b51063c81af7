/*
 * Runs the first machine step: a tap hint points at the switch, and the public startMachine turns
 * the machine on, starts the frost overlay pulsing, then after half a second starts the looping
 * freezer sound and snow particles. A repeating timer blinks the machine light while the switch is
 * on. The next-button handler stops the sound and particles and moves to step 2.
 */
namespace icecreamrolls
{

	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	using DG.Tweening;

	public class Step1 : StepBase {

		public GameObject m_switchbtn;

		public GameObject m_swithlight;


		private bool m_isSwitchOn = false;

		public GameObject m_ice;

		private bool m_isWorking;

		private GameObject m_snowParticle;

		public GameObject[]m_snows;


		private bool m_swithBtngreen=true;

		// Use this for initialization
		void Start() {
			// The tap hint sits slightly left of and above the switch, offset by (-0.2, 0.1) from
			// its local position.
			Messenger.DispatchEvent<Vector3>(MessageEvent.EVENT_SHOW_TAP, m_switchbtn.transform.localPosition + new Vector3(-0.2f,0.1f,0));
			_nextButtonClick+=nextButtonClick;

			// Ticks every 0.3 s from 0.5 s on for the life of the step; a tick only changes
			// anything while m_isSwitchOn is true.
			InvokeRepeating ("showSwitchLight", 0.5f, 0.3f);

			// The particle child is looked up only here, and ShowSnow and nextButtonClick both use
			// it, so they rely on Start having run.
			m_snowParticle = transform.Find ("snow_particle").gameObject;
		}

		private void showSwitchLight()
		{
			if (m_isSwitchOn) {
				// Each tick swaps between the two light images, so one full blink takes two ticks,
				// or 0.6 s.
				if (m_swithBtngreen) {
					m_swithlight.GetComponent<DynamicAsset> ().url = "machine/machine_ligth2.png";
					m_swithBtngreen = false;
				} else {
					m_swithlight.GetComponent<DynamicAsset> ().url = "machine/machine_ligth1.png";
					m_swithBtngreen = true;
				}
			}
		}

		private void nextButtonClick()
		{   
			AudioManager.Instance.StopMusicByPath (SoundConfig.Sound_freezer_running);

			m_snowParticle.GetComponent<Particle2DSystem> ().Stop (false);
			goStep(2);
		}

		public void startMachine()
		{    
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_nice);

			m_ice.gameObject.SetActive(true);
			// Loops forever between full and 0.3 alpha, 0.3 s each way; stopMachine does not kill
			// it.
			m_ice.transform.GetComponent<SpriteRenderer>().DOFade(0.3f,0.3f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.InOutCubic);
			m_switchbtn.GetComponent<DynamicAsset>().url = "machine/off.png";
			Messenger.DispatchEvent(MessageEvent.EVENT_HIDE_TAP);
			m_isSwitchOn=true;
			m_isWorking=true;

			StartCoroutine (ShowSnow ());

			// StepEnd runs at once, before ShowSnow's half-second wait is over.
			StepEnd();
		}

		public void stopMachine()
		{
			// Only the switch image and flags are reset; the frost tween, freezer sound and
			// particles keep running.
			m_switchbtn.GetComponent<DynamicAsset>().url = "machine/on.png";
			m_isSwitchOn=false;
			m_isWorking=false;

		}

		private void showSnow()
		{
			m_snowParticle.GetComponent<Particle2DSystem> ().Play ();

			AudioManager.Instance.StopMusicByPath (SoundConfig.Sound_freezer_running);
		}

		IEnumerator ShowSnow()
		{

			yield return new WaitForSeconds(0.5f);
			AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running,1f,true);
			m_snowParticle.GetComponent<Particle2DSystem> ().Play ();
		}


	}
}
