/*
 * Drives a freezer prop: a door that slides 3 units, a toggle switch, and glass sprites that fade
 * in with DOTween to show freezing progress. Results go out through onFreezeState and, for
 * animated door moves, onDoorState. The switch starts non-interactive and is disabled again on
 * every click, so the caller re-enables it with SetSwitchEnable. DoFreeze runs the normal freeze
 * and DoFreezeBad runs a separate over-freeze timeline. Their tweens carry string ids so
 * StopFreeze and Reset can kill them.
 */
using UnityEngine;
using DG.Tweening;

public class Freezer : MonoBehaviour {
	public GameObject m_door;
	public GameObject m_badIce;
	public GameObject m_glass;
	public GameObject m_glass2;
	public GameObject m_switch;

	/// <summary>
	/// Seconds. With the defaults, DoFreezeBad sounds the alarm at 4 s and reports FreezeBad at 9
	/// s; glass2 fades over 9 s and the bad ice over 5 s, starting at 4 s.
	/// </summary>
	public float m_freezeDuration = 7f;
	public float m_freezeOKDuration = 4f;
	public float m_freezeBadDuration = 5f;
	/// <summary>
	/// FreezeStart and FreezeOk come from DoFreeze, FreezeStop from switching off in OnSwitchClick,
	/// and FreezeBad from DoFreezeBad.
	/// </summary>
	public enum FreezeState{
		FreezeStart,
		FreezeOk,
		FreezeStop,
		FreezeBad
	}
	public delegate void VoidDelegate(FreezeState state);
	public delegate void VoidDelegateDoor(bool open);
	public VoidDelegateDoor onDoorState;
	public VoidDelegate onFreezeState;
	
	private bool m_doorOpen = false;
	private bool m_switchOn = false;
	/// <summary>
	/// True while a door tween runs; OnDoorMoveEnd ignores calls during that time.
	/// </summary>
	private bool m_doorIsAnimaion = false;
	private static TweenCallback pc;
	void Start () {
		SetSwitchEnable(false);
	}
	
	
	void Update () {
		
	}

	/// <summary>
	/// Moves the door relative to where it is now, so two calls with the same flag move it twice.
	/// The state flag is set first, so the animated callback reports the requested state. The
	/// instant path fires no callback.
	/// </summary>
	public void OpenDoor(bool open = true,bool animation = false){
		m_doorOpen = open;
		Debug.Log("======set door state ==="+open);
		float len = 3f;
		if(open){
			if(animation){
				AudioManager.Instance.PlaySoundEffect( SoundConfig.Sound_open_close_door,1f);
				m_doorIsAnimaion = true;
				Sequence seq = DOTween.Sequence ();
				// The target is taken from the position at call time, 0.5 s tween.
				seq.Append (m_door.transform.DOLocalMoveY(m_door.transform.localPosition.y + len,0.5f));
				seq.AppendCallback (delegate {
					if(onDoorState != null){
						onDoorState(m_doorOpen);
					}
					m_doorIsAnimaion = false;
				});
			}else{
				m_door.transform.localPosition+=new Vector3 (0,len,0);
			}
		}else{
			if(animation){
				AudioManager.Instance.PlaySoundEffect( SoundConfig.Sound_open_close_door,1f);
				m_doorIsAnimaion = true;
				Sequence seq = DOTween.Sequence ();
				seq.Append (m_door.transform.DOLocalMoveY(m_door.transform.localPosition.y - len,0.5f));
				seq.AppendCallback (delegate {
					if(onDoorState != null){
						onDoorState(m_doorOpen);
					}
					m_doorIsAnimaion = false;
				});
			
			}else{
				m_door.transform.localPosition-= new Vector3 (0,len,0);
			}
		
		}
	}
	/// <summary>
	/// Turns both the touch component and the 2D collider on or off together.
	/// </summary>
	public void SetSwitchEnable(bool enable = true){
		Debug.Log("=========="+"SetSwitchEnable======"+enable);
		m_switch.GetComponent<SpriteTouch>().enabled = enable;
		m_switch.GetComponent<BoxCollider2D>().enabled = enable;
	}
	public void SetDoorEnable(bool enable = true){
		m_door.GetComponent<SpriteTouch>().enabled = enable;
		m_door.GetComponent<BoxCollider2D>().enabled = enable;
	}

	/// <summary>
	/// Disables the switch at once, so a repeated tap cannot toggle it again before the caller
	/// re-enables it. Switching on loads off.png and starts DoFreeze; switching off reports
	/// FreezeStop and loads on.png.
	/// </summary>
	public void OnSwitchClick(){
		Debug.Log("=========="+"OnSwitchClick======");
		SetSwitchEnable(false);
		AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_press_keyboard,1f);
		m_switchOn = !m_switchOn;
		if(m_switchOn){

			StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "Lv5/Lv5_Step6/box/off.png",m_switch));
			DoFreeze();
		}
		else{
			if(onFreezeState != null){
				onFreezeState(FreezeState.FreezeStop);
			}
			StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "Lv5/Lv5_Step6/box/on.png",m_switch));
		}
	}


	/// <summary>
	/// Closes the door with animation and locks it, unless a door tween is already running.
	/// </summary>
	public void OnDoorMoveEnd(){
		Debug.Log("=========="+"OnDoorMoveEnd======");
		
		if(!m_doorIsAnimaion){
			SetDoorEnable(false);
			OpenDoor(false,true);
		}
	}
	/// <summary>
	/// DoFreeze does not start DoFreezeBad; the caller decides when to run it.
	/// </summary>
	public void DoFreeze(){
		Debug.Log("=============="+"onStartFreeze===");
		AudioManager.Instance.PlayMusic( SoundConfig.Sound_freezer_running);
		if(onFreezeState != null){
			onFreezeState(FreezeState.FreezeStart);
		}
		
		Sequence seqFreeze = DOTween.Sequence ();
		seqFreeze.SetId("Freeze");
		// Glass alpha reaches 1 after m_freezeDuration; the ding and FreezeOk follow.
		seqFreeze.Append (m_glass.GetComponent<SpriteRenderer>().DOFade(1,m_freezeDuration));
		seqFreeze.AppendCallback (delegate {
			AudioManager.Instance.PlaySoundEffect( SoundConfig.Sound_ding);
			if(onFreezeState != null){
				onFreezeState(FreezeState.FreezeOk);
			}
		});
	}
	
	
	public void DoFreezeBad(){
		Debug.Log("=============="+"DoFreezeBad===");
		Color color = Color.white;
		color.a = 0;
		// Both sprites restart from transparent white so a repeat run fades in from zero.
		m_glass2.GetComponent<SpriteRenderer>().color = color;
		m_badIce.GetComponent<SpriteRenderer>().color = color;
		

		//ice glass 2
		m_glass2.GetComponent<SpriteRenderer>().DOFade(1,m_freezeBadDuration + m_freezeOKDuration).SetId("glass2").SetEase(Ease.Linear);
		m_badIce.GetComponent<SpriteRenderer>().DOFade(1,m_freezeBadDuration).SetDelay(m_freezeOKDuration).SetId("m_badIce").SetEase(Ease.Linear);
		
		//clock
		Sequence seqFreezeBad = DOTween.Sequence();
		// Ids let StopFreeze and Reset kill these tweens by name.
		seqFreezeBad.SetId("FreezeBad");
		// The opening delay lines the alarm up with the start of the bad-ice fade.
		seqFreezeBad.PrependInterval(m_freezeOKDuration);
		seqFreezeBad.AppendCallback (delegate {
			AudioManager.Instance.PlayMusic( SoundConfig.Sound_Digital_alarm_clock_warning);
		});
		
		seqFreezeBad.AppendInterval(m_freezeBadDuration);
		// Fires at m_freezeOKDuration + m_freezeBadDuration, the same moment the glass2 fade ends.
		seqFreezeBad.AppendCallback (delegate {
			if(onFreezeState != null){
				onFreezeState(FreezeState.FreezeBad);
			}
			AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Digital_alarm_clock_warning);
			AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
		});
		
	}

	/// <summary>
	/// Kills only the bad-freeze tweens and both sounds; the "Freeze" sequence keeps running, and
	/// Reset kills it as well.
	/// </summary>
	public void StopFreeze(){
		AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
		AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Digital_alarm_clock_warning);
		DOTween.Kill("glass2");
		DOTween.Kill("m_badIce");
		DOTween.Kill("FreezeBad");
	}
	

	
	/// <summary>
	/// The door position is not moved back here, only the flags; a running freeze is stopped.
	/// </summary>
	public void Reset(){
		// Besides StopFreeze, also stops the normal freeze and clears all three glass sprites to
		// alpha 0.
		StopFreeze();
		DOTween.Kill("Freeze");

		Color color = Color.white;
		color.a = 0;
		
		m_glass.GetComponent<SpriteRenderer>().color = color;
		m_glass2.GetComponent<SpriteRenderer>().color = color;
		m_badIce.GetComponent<SpriteRenderer>().color = color;
		m_switchOn = false;
		SetSwitchEnable(false);
		m_doorOpen = false;
		m_doorIsAnimaion = false;
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "Lv5/Lv5_Step6/box/on.png",m_switch));
	}
}
