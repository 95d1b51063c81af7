/*
 * Runs the fruit-cutting game of level 5: every 0.9 s a fruit of the selected mold is launched
 * upward from below the screen, and each call to AddCutFruitCout advances a five-stage progress
 * bar until the fifth cut ends the step. Start first leaves an inactive copy of this object under
 * the same parent, and nextButtonClick resets the progress UI, moves to step 4 and destroys this
 * instance, leaving the copy in its place.
 */
using UnityEngine;
using DG.Tweening;

namespace module.Lv5
{
	public class Step3 : StepBase
	{

		public GameObject bg;

	
		public ParticleSystem particleObj;
		public GameObject FruitProgress;
		
		#region 声明变量

		public int selectMold=0;
		public int CutFruitCount;
		private bool m_isFinish;

		private static float interval;
		private float time=0;
		public float tempNinjaAudioTime=4f;
		#endregion

		void Start()
		{
			
			// Deactivating before Instantiate makes the copy inactive, so its Start does not run
			// and it does not clone itself again.
			gameObject.SetActive (false);
			
			GameObject go = Instantiate (gameObject);
			
			gameObject.SetActive (true);
			
			go.transform.parent = transform.parent;
			go.transform.localScale = Vector3.one;
			go.name = name;
			
			if (bg) {
				bg.GetComponent<DynamicAsset> ().url="Lv5/Lv5_Step3/bg.png";
			}
	
			interval=0.9f;
			// The first fruit comes after 0.9 s, then one every 0.9 s until CancelInvoke on the
			// fifth cut.
			InvokeRepeating("Create",interval,interval);

			FruitProgress.SetActive(true);
			FruitProgress.GetComponent<Progress>().Reset();
			FruitProgress.GetComponent<Progress>().m_type=Progress.ProgressType.Manual;
			FruitProgress.GetComponent<UIEffect>().Show();

			_nextButtonClick += nextButtonClick;
						
		}

		void Update(){
			tempNinjaAudioTime += Time.deltaTime;
		}




		void Create(){

			AudioManager.Instance.PlaySoundEffect (SoundConfig.LoadingSound(), 1, 0f);

			float y=-5.75f;
			float x=Random.Range(-6.5f,6.5f);

			GameObject item = Resources.Load ("Prefab/fruit") as GameObject;
		    // The url is set on the loaded prefab, so the instance made from it shows the selected
		    // mold's sprite.
		    item.GetComponent <DynamicAsset>().url="Lv5/Lv5_Step3/"+selectMold+".png";

			GameObject go = Instantiate (item);

			go.name=selectMold.ToString();
			
			go.transform.parent = transform;
			
			go.transform.position=new Vector3(x,y,0);

			float xSpeed=0;
			
			// Fruit launched near an edge gets a sideways speed toward the middle, e.g. x -5 gets
			// 2 to 4; all fruit go up at 14.
			if(x<=-3f){
				xSpeed=Random.Range(2f,4f);
			}else if(x<3f){
				xSpeed=Random.Range(-1f,1f);
			}else{
				xSpeed=Random.Range(-4f,-2f);			
			}
			
			go.GetComponent<Rigidbody2D> ().velocity = new Vector2(xSpeed, 14);

		}

		
		public void AddCutFruitCout(){

			if(m_isFinish){return;}
			// The percent uses the count before the increment: first cut 0, second 35, third 55,
			// fourth 80, fifth 100.
			switch (CutFruitCount){
			case 0:FruitProgress.GetComponent<Progress>().UpdateManualPercent(0);break;
			case 1:FruitProgress.GetComponent<Progress>().UpdateManualPercent(35);break;
			case 2:FruitProgress.GetComponent<Progress>().UpdateManualPercent(55);break;
			case 3:FruitProgress.GetComponent<Progress>().UpdateManualPercent(80);break;
			case 4:FruitProgress.GetComponent<Progress>().UpdateManualPercent(100);break;
			}

			
			CutFruitCount++;		
			
			// Marker children named "1" to "5" are shown one per cut.
			FruitProgress.transform.Find(CutFruitCount.ToString()).gameObject.SetActive(true);

			GameObject clickObj = Instantiate (Resources.Load ("Prefab/Start") )as GameObject;
			clickObj.transform.SetParent (FruitProgress.transform.Find (CutFruitCount.ToString()));
			clickObj.GetComponent<Particle2DSystem>().sortingLayerName = "FrontUI";
			clickObj.GetComponent<Particle2DSystem>().sortingOrder = 100;
			clickObj.GetComponent<Particle2DSystem>().transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
			clickObj.GetComponent<Particle2DSystem>().Play ();
			clickObj.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_magic_effect, 1, 0f);
			
			if(CutFruitCount>=5)
			{
				CancelInvoke();
				m_isFinish=true;
				particleObj.Play();
				AudioManager.Instance.PlaySoundEffect( SoundConfig.Vo_talented, 1, 0f );
				StepEnd();
			}

		}

		void nextButtonClick()
		{
			m_isFinish=false;
			CutFruitCount=0;
			FruitProgress.SetActive(false);

			// Turns off the five markers that AddCutFruitCout showed.
			for (int i = 1; i < 6; i++) {
				FruitProgress.transform.Find(i.ToString()).gameObject.SetActive(false);
			}
			AudioManager.Instance.StopSoundEffect( SoundConfig.Vo_talented );			
			AudioManager.Instance.StopSoundEffect(SoundConfig.Sound_Ninja_scream1);			
			AudioManager.Instance.StopSoundEffect(SoundConfig.Sound_Ninja_scream2);			
			goStep (4);
			Destroy(gameObject);
		}
		
	}
}
