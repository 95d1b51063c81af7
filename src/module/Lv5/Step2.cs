/*
 * Runs the juice-machine screen of level 5: a scrolling row of machines, each locked or unlocked,
 * and a cup that fills while a machine's press button is held over it. OnEnable locks or unlocks
 * every machine in the row and, when AddToUnlockedMachineList has set an id, scrolls that machine
 * under the cup and reveals it there. A press creates a falling flow sprite and, if the machine is
 * within one unit of the cup, AddJuice starts the IncreaseJuice coroutine. The release calls
 * StopAddJuice, which records the layer in m_JuiceInfoList, and that list is handed to Steps 9–13
 * when the player moves on.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

namespace module.Lv5
{

	public class Step2 : StepBase
	{
		public GameObject bg;
		public CanvasScaler referenceCanvas;
		public GameObject Cup;
		public GameObject MachineScroll;
		public GameObject MachineMask;
		public ParticleSystem particleObj;
		public int selectCup=0;
		#region 声明变量

		private GameObject m_prevMold;
		private GameObject m_currentvMold;
		private bool m_isSelectMold;
		private bool m_isNextReady;

		private int m_selectFruit;

		private bool m_isOnDrag;

		private bool m_isFinish;

		private List<JuiceInfo> m_JuiceInfoList=new List<JuiceInfo>();
		/// <summary>
		/// Machine ids whose press button OnEnable enables; id 1 is unlocked from the start.
		/// </summary>
		private List<int> m_UnlockedMachineList = new List<int>{1};
		
		/// <summary>
		/// Id of the most recently unlocked machine; 0 means none, so OnEnable does no scroll.
		/// </summary>
		private int m_NewAddJuiceId;
		private GameObject m_CenterMachine;

		private bool m_isPouringJuice=false;
		private Vector3 m_Pos = new Vector3(0,-1,0);
		private Vector3 startPos;
		private Vector3 endPos;
		private Vector3 dropOffset;
		private GameObject m_flow;
		private int m_currentJuiceId;
		/// <summary>
		/// Juice id of the last recorded cup layer; pouring the same juice again grows that layer
		/// instead of adding a new one.
		/// </summary>
		private int m_preJuiceId;
		/// <summary>
		/// Sorting order for the next cup layer; it starts at 49 and drops by one per recorded
		/// layer, so each newer layer sorts behind the earlier ones.
		/// </summary>
		private int m_sortingOrder=49;
		private GameObject m_currentJuiceObj;

		#endregion

		void Start()
		{
			if (bg) 
			{
				bg.GetComponent<DynamicAsset> ().url = "Lv5/bg/bg2.png";
			}
			// The cup sprite follows selectCup, e.g. selectCup 2 loads cup2.png.
			Cup.transform.Find ("cup").GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step1/cup"+selectCup+".png";
			AudioManager.Instance.PlaySoundEffect( SoundConfig.Vo_wow_so_many_flavors, 1, 0f );
			_nextButtonClick += nextButtonClick;
		}

		protected override void OnEnable ()
		{
			base.OnEnable ();

			if (MachineScroll) {
				
				// Set before calling Init below so the callback is already in place when
				// initialisation ends.
				MachineScroll.GetComponent<ScrollRectExtends>().OnInitEndCallBack = ()=>{
					
					if(m_NewAddJuiceId!=0){
						MachineMask.SetActive(true);
						// isCenter compares this machine's x with the cup's x on each scroll step.
						m_CenterMachine=MachineScroll.GetComponent<ScrollRectExtends>().content.transform.Find(m_NewAddJuiceId.ToString()).gameObject;
						StartCoroutine("ScrollContent");
					}				
				};
				
				MachineScroll.GetComponent<ScrollRectExtends>().Init();

				foreach (Transform item in MachineScroll.GetComponent<ScrollRectExtends>().content) {
					// A machine stays locked when its id is not in the list; the just-added one is
					// also shown locked here so isCenter can reveal it once it reaches the cup.
					if(!m_UnlockedMachineList.Contains(int.Parse(item.name))||int.Parse(item.name)==m_NewAddJuiceId){
						item.Find("shadow").gameObject.SetActive(true);
						item.Find("add_btn").gameObject.SetActive(true);
						item.Find("juice").gameObject.SetActive(false);
						item.Find("press_btn").gameObject.GetComponent<BoxCollider2D>().enabled=false;
					}else{
						item.Find("shadow").gameObject.SetActive(false);
						item.Find("add_btn").gameObject.SetActive(false);
						item.Find("juice").gameObject.SetActive(true);
						item.Find("press_btn").gameObject.GetComponent<BoxCollider2D>().enabled=true;
					}
				}

				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_slide_sight, 1, 0f);

			}


		}

		/// <summary>
		/// Moves the content 0.05 units per step until isCenter reports the new machine under the
		/// cup; ids above 4 move the row left, the others right.
		/// </summary>
		IEnumerator ScrollContent(){
			while(!isCenter()){
				if(m_NewAddJuiceId>4){
					MachineScroll.GetComponent<ScrollRectExtends>().content.transform.position-=new Vector3(0.05f,0,0);
				}else{
					MachineScroll.GetComponent<ScrollRectExtends>().content.transform.position+=new Vector3(0.05f,0,0);
				}
				
				yield return new WaitForSeconds(0.0001f);
			}
		}

		/// <summary>
		/// True once the new machine's x lies within 0.06 of the cup's x, e.g. cup at 0 and machine
		/// at 0.05. On that hit it also stops ScrollContent, unlocks the machine's visuals and
		/// press collider, plays the particle and sounds, and hides MachineMask, which the init
		/// callback showed for the scroll.
		/// </summary>
		bool isCenter(){
			Vector3 centerMachinePos=m_CenterMachine.transform.position;

			if(centerMachinePos.x>=Cup.transform.position.x-0.06f && centerMachinePos.x<=Cup.transform.position.x+0.06f){
				StopCoroutine("ScrollContent");
				particleObj.transform.position=MachineScroll.GetComponent<ScrollRectExtends>().content.transform.Find(m_NewAddJuiceId.ToString()).position;
				MachineScroll.GetComponent<ScrollRectExtends>().content.transform.Find(m_NewAddJuiceId.ToString()).Find("shadow").gameObject.SetActive(false);
				MachineScroll.GetComponent<ScrollRectExtends>().content.transform.Find(m_NewAddJuiceId.ToString()).Find("add_btn").gameObject.SetActive(false);
				MachineScroll.GetComponent<ScrollRectExtends>().content.transform.Find(m_NewAddJuiceId.ToString()).Find("juice").gameObject.SetActive(true);
				MachineScroll.GetComponent<ScrollRectExtends>().content.transform.Find(m_NewAddJuiceId.ToString()).Find("press_btn").gameObject.GetComponent<BoxCollider2D>().enabled=true;
				particleObj.Play();
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling,1,0f);
				AudioManager.Instance.StopSoundEffect( SoundConfig.Vo_wow_so_many_flavors );
				AudioManager.Instance.PlaySoundEffect( SoundConfig.Vo_oh_yeah_a_new_flavor, 1, 0f );
				MachineMask.SetActive(false);
				return true;
			}
			return false;
		}

		/// <summary>
		/// For OnEnable to scroll to this machine, this must run before the screen is enabled.
		/// </summary>
		public void AddToUnlockedMachineList(int id){
			m_NewAddJuiceId=id;
			m_UnlockedMachineList.Add(id);
		}

		void Update ()
		{
			
		}

		public void ClickAddBtn(int id)
		{
			RewardManager rm=MachineScroll.GetComponent<RewardManager>();
	
			if (null != rm)
			{
				// If the reward manager returns true this method ends here; otherwise the machine
				// is chosen at once and play moves on to Step3.
				bool ret = rm.Requeset(MachineScroll.GetComponent<ScrollRectExtends>().content.transform.Find (id.ToString()).gameObject, 0, true);
				Debug.Log("======request==="+ret);
				if (ret)
				{
					return;
				}
			}
		

			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_sparkle_pop_bonus, 1, 0f);
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_lets_start_to_make, 1, 0f);

			// The same id selects the mold and the fruit for Steps 3, 4, 5 and 55.
			base.transform.parent.Find("Step3").GetComponent<Step3>().selectMold=id;
			base.transform.parent.Find("Step4").GetComponent<Step4>().selectFruit=id;
			base.transform.parent.Find("Step5").GetComponent<Step5>().selectFruit=id;
			base.transform.parent.Find("Step55").GetComponent<Step55>().selectFruit=id;

			GameObject particleObj = Instantiate (Resources.Load ("Prefab/Particle") as GameObject);
			particleObj.transform.SetParent (MachineScroll.GetComponent<ScrollRectExtends>().content.transform.Find (id.ToString()));
			particleObj.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
			particleObj.GetComponent<ParticleSystem> ().Play ();
			particleObj.GetComponent<ParticleSystem> ().transform.localPosition = Vector3.zero;

			// GoStep3 runs after a 3 second delay, leaving time for the particle and sounds.
			Invoke ("GoStep3",3f);
		}

		void GoStep3(){
			if(MachineScroll){	MachineScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false); }
			AudioManager.Instance.StopSoundEffect (SoundConfig.Vo_wow_so_many_flavors);
			AudioManager.Instance.StopSoundEffect (SoundConfig.Vo_wow_so_many_flavors);

			goStep (3);
		}



		void nextButtonClick()
		{
			if(MachineScroll){	MachineScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false); }
			
			// Steps 9–13 are given m_JuiceInfoList, the layers recorded by StopAddJuice, before
			// moving to step 6.
			base.transform.parent.transform.Find ("Step9").GetComponent <Step9>().JuiceInfoList = m_JuiceInfoList;
			base.transform.parent.transform.Find ("Step10").GetComponent <Step10>().JuiceInfoList = m_JuiceInfoList;
			base.transform.parent.transform.Find ("Step11").GetComponent <Step11>().JuiceInfoList = m_JuiceInfoList;
			base.transform.parent.transform.Find ("Step12").GetComponent <Step12>().JuiceInfoList = m_JuiceInfoList;
			base.transform.parent.transform.Find ("Step13").GetComponent <Step13>().JuiceInfoList = m_JuiceInfoList;
			goStep (6);
		}

		public void OnPressButton(GameObject _mold){
			// m_flow stays set from the press until the release tween destroys it, so a second press
			// during that time is ignored.
			if(m_flow!=null){
				return;
			}
			AudioManager.Instance.PlaySoundEffect( SoundConfig.Sound_open_close_door, 1, 0f );
			m_isPouringJuice=true;
			_mold.transform.Find("press_btn").GetComponent <DynamicAsset>().url="Lv5/Lv5_Step2/1-3-0.png";
			// Scrolling is off while pouring so the machine stays over the cup until OnUpButton
			// turns it back on.
			MachineScroll.GetComponent<ScrollRectExtends>().enabled=false;
			Sequence pressSeq=DOTween.Sequence();
			pressSeq.AppendCallback(()=>{
				m_flow = Instantiate (Resources.Load ("Prefab/juicedrop") )as GameObject;

				// The flow starts with zero height at the press button and grows in the tween
				// below.
				m_flow.transform.localScale = new Vector3 (1, 0, 1);
				m_flow.transform.position=_mold.transform.Find("press_btn").transform.position;
				// The frames follow the machine's name, e.g. machine "3" uses flow3_0 to
				// flow3_2.png.
				m_flow.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step2/flow"+_mold.name+"_0.png";
				m_flow.GetComponent<AnimationHelp>().m_animationPath[0]="Lv5/Lv5_Step2/flow"+_mold.name+"_0.png";
				m_flow.GetComponent<AnimationHelp>().m_animationPath[1]="Lv5/Lv5_Step2/flow"+_mold.name+"_1.png";
				m_flow.GetComponent<AnimationHelp>().m_animationPath[2]="Lv5/Lv5_Step2/flow"+_mold.name+"_2.png";

				dropOffset=Cup.transform.position-_mold.transform.position;
				startPos=m_flow.transform.position;
				// The offset is divided by the canvas y scale times 100; with a scale of 0.01 that
				// factor is 1 and the flow drops 1.15 units.
				endPos=startPos+new Vector3 (0,-1.15f/(referenceCanvas.transform.localScale.y*100f),0);
				Debug.Log("startPos      "+startPos+"     endPos      "+endPos);


				// Juice is added only when the machine's x is within one unit of the cup's x; a
				// press elsewhere shows the flow without filling the cup.
				if(_mold.transform.position.x>=Cup.transform.position.x-1f && _mold.transform.position.x<=Cup.transform.position.x+1f){
					AddJuice(int.Parse(_mold.name));
				}
				
				m_flow.GetComponent<AnimationHelp>().PlayAnimation();
				AudioManager.Instance.PlayMusic( SoundConfig.Sound_Pouring_soda, 1 ,true, false);
				
				Sequence flowSeq=DOTween.Sequence();
				
				flowSeq.Append(m_flow.transform.DOMoveY(endPos.y,1f));
				// Example: rect height 768, reference height 768 and canvas y scale 0.01 give 1.4
				// × 1 / 1 = 1.4.
				flowSeq.Join(m_flow.transform.DOScale(new Vector3(1.2f,1.4f*(referenceCanvas.GetComponent<RectTransform>().rect.height/referenceCanvas.referenceResolution.y/(referenceCanvas.transform.localScale.y*100f)),1),1f));
				flowSeq.AppendCallback(()=>{
				});
			});
		}
		
		public void OnUpButton(GameObject _mold){

			if(m_flow==null){
				return; 
			}
			// Clearing this ends the loop in IncreaseJuice.
			m_isPouringJuice=false;
			MachineScroll.GetComponent<ScrollRectExtends>().enabled=true;
			m_flow.GetComponent<AnimationHelp>().StopAnimation(true);
			AudioManager.Instance.StopMusicByPath( SoundConfig.Sound_Pouring_soda );		
			
			
			// Uses the same one-unit test as the press, so a pour that started filling the cup is
			// closed out by StopAddJuice.
			if(_mold.transform.position.x>=Cup.transform.position.x-1f && _mold.transform.position.x<=Cup.transform.position.x+1f){
				StopAddJuice(int.Parse(_mold.name));
			}
			
			
			Sequence backseq=DOTween.Sequence();
			// The tail falls a further 1.2-scaled units while shrinking to zero height over 0.5 s;
			// the callback then restores the button sprite and clears m_flow, which lets the next
			// press through.
			backseq.Append(m_flow.transform.DOMove(endPos+new Vector3 (0,-1.2f/(referenceCanvas.transform.localScale.y*100f),0),0.5f));
			
			backseq.Join(m_flow.transform.DOScale(new Vector3(1,0,1),0.5f));
			backseq.AppendCallback(()=>{
				_mold.transform.Find("press_btn").GetComponent <DynamicAsset>().url="Lv5/Lv5_Step2/1-3-1.png";
				Destroy(m_flow.gameObject);
				m_flow=null;
			});
		}

		public void AddJuice(int juiceId){

			m_currentJuiceId=juiceId;

			// A new layer sprite is made only when the juice differs from the last recorded one;
			// otherwise m_currentJuiceObj keeps rising.
			if(m_currentJuiceId!=m_preJuiceId){

				GameObject juiceObj = Instantiate (Resources.Load ("Prefab/juice") )as GameObject;

				juiceObj.GetComponent <DynamicAsset>().url="Lv5/Lv5_Step2/CupJuice/"+juiceId+".png";
				

				juiceObj.transform.parent=Cup.transform.Find("mask").transform;
				
				// The first layer starts at y -2.6; later ones start at the last recorded layer's
				// position, so each rises from where the previous one stopped.
				if (m_JuiceInfoList.Count == 0) {
					juiceObj.transform.localPosition = new Vector3(0, -2.6f, 0);
				}else{			
					juiceObj.transform.localPosition=m_JuiceInfoList[m_JuiceInfoList.Count-1].Postion;					
				}
				juiceObj.GetComponent<SpriteRenderer>().sortingOrder=m_sortingOrder;
				m_currentJuiceObj=juiceObj;
			}
				
			// Started by name so StopAddJuice can stop it with StopCoroutine by the same name.
			StartCoroutine("IncreaseJuice");

		}

		public void StopAddJuice(int juiceId){
			
			// A new juice is recorded as a new JuiceInfo and the sorting order drops by one; the
			// same juice only updates the last entry's position.
			if(m_currentJuiceId!=m_preJuiceId){
				JuiceInfo _juiceInfo=new JuiceInfo();
				_juiceInfo.JuiceId=juiceId;
				_juiceInfo.Postion=m_currentJuiceObj.transform.localPosition;
				_juiceInfo.SortingOrder=m_sortingOrder;
				m_JuiceInfoList.Add(_juiceInfo);
				m_sortingOrder--;
				m_preJuiceId=m_currentJuiceId;
			}else{
				m_JuiceInfoList[m_JuiceInfoList.Count-1].Postion=m_currentJuiceObj.transform.localPosition;
			}

			StopCoroutine("IncreaseJuice");
			
		}


		/// <summary>
		/// Every 0.1 s while pouring, the current layer rises 0.05 until its local y reaches 0.1;
		/// from -2.6 that is 54 steps, about 5.4 s of pouring.
		/// </summary>
		IEnumerator IncreaseJuice(){

			while(m_isPouringJuice){
				if(m_currentJuiceObj.transform.localPosition.y<0.1f){
					m_currentJuiceObj.transform.localPosition+=new Vector3(0,0.05f,0);
				}else{	
					// At the top, a "lastOne" sprite for the current juice fades in over one
					// second and StepEnd is called; m_isFinish makes this happen once.
					if(!m_isFinish){

						GameObject juiceObj = Instantiate (Resources.Load ("Prefab/juice") )as GameObject;
						juiceObj.name="lastOne";
						juiceObj.GetComponent <DynamicAsset>().url="Lv5/Lv5_Step2/"+m_currentJuiceId+".png";
						juiceObj.transform.parent=Cup.transform.Find("mask").transform;
						juiceObj.transform.localPosition = Vector3.zero;
						juiceObj.GetComponent<SpriteRenderer>().color = new Color(juiceObj.GetComponent<SpriteRenderer>().color.r,juiceObj.GetComponent<SpriteRenderer>().color.g,juiceObj.GetComponent<SpriteRenderer>().color.b,0);
						
						juiceObj.GetComponent<SpriteRenderer>().DOFade(1,1);

						juiceObj.GetComponent<SpriteRenderer>().sortingOrder=m_sortingOrder;
						m_isFinish=true;
						StepEnd();
					}
				}
				yield return new WaitForSeconds(0.1f);
			}
		
		}

	}
}
