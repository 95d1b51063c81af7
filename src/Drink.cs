/*
 * Animates a layered juice cup and its straw for a drink-making scene. AddJuice builds sprite
 * layers under m_juice and loads their textures from StreamingAssets through SpriteLoader. The
 * UpdateJuice coroutine then raises the "back" layer by m_drainV every 0.1 s until it reaches
 * local Y 0, after which onAddJuiceFinish fires. DoDrink and StopDrink run UpdateDrinkJuice, which
 * lowers the whole m_juice container while drinkEnable is set, and DrinkAgain puts it back. Both
 * coroutines are started and stopped by string name, so the stop calls only reach runs started
 * that way.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class Drink:MonoBehaviour {
		public GameObject m_shadow;
		public UICup m_cup;
		public GameObject m_juice;
		public GameObject m_top;
		public GameObject m_straw;
	
		/// <summary>
		/// Material for the layers AddJuice creates; AddJuiceFinish loads Material/JuiceCup from
		/// Resources instead.
		/// </summary>
		public Material m_cupMat;

		/// <summary>
		/// m_minY is where the first "back" layer starts and the container level at which drinking
		/// reports done; filling ends at Y 0.
		/// </summary>
		public float m_minY;
		public float m_maxY;
		/// <summary>
		/// Step per tick for both filling (every 0.1 s) and drinking (every 0.3 s); from m_minY =
		/// -2 at 0.01, filling takes about 200 ticks, roughly 20 seconds.
		/// </summary>
		public float m_drainV = 0.01f;

		/// <summary>
		/// Folder prefix for the juiceN.png textures; Start copies it into m_pathStrawPre when that
		/// is empty.
		/// </summary>
		public string m_pathPre;
		public string m_pathStrawPre;

		public delegate void VoidDelegate();
		public VoidDelegate onAddJuiceFinish;
		public VoidDelegate onDrinkJuiceFinish;

		/// <summary>
		/// Layers added since the last reset; it names each "juiceN" layer and sets its
		/// sortingOrder to 99 minus the count, so each new layer sorts one lower than the one
		/// before.
		/// </summary>
		private int m_juiceCount = 0;
		/// <summary>
		/// -1 means no flavor yet and -1 for the straw means none, so removeStraw does nothing.
		/// </summary>
		private int m_flavorIndex = -1;
		private int m_cupIndex = 0;
		private int m_strawIndex = -1;

		/// <summary>
		/// Resting local position of the straw, captured in Start and used as the target of both
		/// straw animations.
		/// </summary>
		private Vector3 m_stickPosition;
		private GameObject m_curentJuice;

		private bool m_drinkEnable = false;
		/// <summary>
		/// Set while a fill is requested; texture-load callbacks check it, so a load that finishes
		/// after StopAddJuice does not restart filling.
		/// </summary>
		private bool m_addJuice = false;
		public bool drinkEnable{
		set{m_drinkEnable = value;}
		get{return m_drinkEnable;}
		}
		void Start(){
		if(m_straw){
			// Captured before any tween moves the straw away from its rest position.
			m_stickPosition = m_straw.transform.localPosition;
			}
			if(m_pathStrawPre == string.Empty){
				m_pathStrawPre = m_pathPre;
			}
		}
	
		void Update () {
	
		}

	/// <summary>
	/// Destroys every layer and clears the counters, so the next AddJuice builds a fresh "back" at
	/// m_minY; the cup index is kept.
	/// </summary>
	public void ResetAddJuice(){
		foreach(Transform child in m_juice.transform)
		{
			Destroy(child.gameObject);
		}
		m_juiceCount = 0;
		m_flavorIndex = -1;
		m_strawIndex = -1;
	}

	/// <summary>
	/// The same index returns early; m_cupIndex starts at 0, so a first UpdateCup(0) loads nothing.
	/// </summary>
	public void UpdateCup(int index){
		if(m_cupIndex == index)
			return;
		m_cupIndex = index;
		m_cup.UpdateCup(index);
	}

	//animation 先隐藏->拉上来
	public void UpdateStraw(int index,bool animation = false){
		// Animated mode skips the same-index check so the same straw can replay: the old one flies
		// off as a copy, and the real straw starts tilted at (-1,5,0), glides to rest in 0.6 s and
		// straightens over 1 s.
		if(animation){
			removeStraw();
			m_straw.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-20));
			m_straw.transform.localPosition = new Vector3(-1,5,0);
			m_straw.transform.DOLocalMove(m_stickPosition,0.6f).SetEase(Ease.InOutQuad);
			m_straw.transform.DOLocalRotate(new Vector3(0,0,0),1);

		}else if(m_strawIndex ==index){
			return ;
		}
		// Files are numbered from 1, so index 0 loads straw1.png.
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathStrawPre + "straw" +  (index+1) + ".png",m_straw));
		m_strawIndex = index;
	}
	
		/// <summary>
		/// Adds a back layer and a half-transparent front layer at m_maxY without changing
		/// m_juiceCount.
		/// </summary>
		public void AddJuiceFinish(){
		GameObject objJuiceBack = new GameObject("back");
		var sp1 = objJuiceBack.AddComponent<SpriteRenderer>();
		sp1.material = Resources.Load("Material/JuiceCup") as Material;
		objJuiceBack.transform.SetParent(m_juice.transform,false);
		objJuiceBack.transform.localPosition = new Vector3(0,m_maxY,0);
		
		
		GameObject objJuiceFront = new GameObject("front");
		var sp2 = objJuiceFront.AddComponent<SpriteRenderer>();
		sp2.material = Resources.Load("Material/JuiceCup") as Material;
		objJuiceFront.transform.SetParent(m_juice.transform,false);
		objJuiceFront.transform.localPosition = new Vector3(0,m_maxY,0);
		SpriteRenderer spFront = objJuiceFront.GetComponent<SpriteRenderer>();
		Color color = spFront.color;
		color.a = 0.5f;
		spFront.color = color;
		sp2.sortingOrder = 99-m_juiceCount;
	}

		/// <summary>
		/// A new flavor adds a layer and the same flavor only resumes filling. After the first
		/// layer, a new "juiceN" copies back's current height and takes the previous flavor's _h
		/// texture, while back takes the new flavor. Example: flavor 2 then 0 loads juice3_h.png
		/// for juice1, and back reloads juice1.png.
		/// </summary>
		public void AddJuice(int flavorIndex,float delt = .01f){
		m_addJuice = true;
		if(flavorIndex != m_flavorIndex){
				// The first layer starts at m_minY; filling begins only after its sprite has
				// loaded, unless StopAddJuice came first.
				if(m_juiceCount == 0){
					GameObject objJuiceBack = new GameObject("back");
					var sp1 = objJuiceBack.AddComponent<SpriteRenderer>();
					sp1.material = m_cupMat;
					objJuiceBack.transform.SetParent(m_juice.transform,false);
					objJuiceBack.transform.localPosition = new Vector3(0,m_minY,0);
				

					StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + "juice" + (flavorIndex+1) + ".png",objJuiceBack,()=> { 
						if(m_addJuice)
							StartCoroutine("UpdateJuice");
					}));
					

				}else{
					Transform transBack = m_juice.transform.Find("back");
					GameObject objJuice = new GameObject("juice"+m_juiceCount);
					var sp = objJuice.AddComponent<SpriteRenderer>();
					sp.material = m_cupMat;
					objJuice.transform.SetParent(m_juice.transform,false);
					objJuice.transform.localPosition = transBack.localPosition;

					SpriteRenderer spJuice = objJuice.GetComponent<SpriteRenderer>();
					spJuice.sortingOrder = 99-m_juiceCount;
					//back->juice
					StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + "juice" + (m_flavorIndex+1)+ "_h" + ".png",objJuice,()=> {
						if(m_addJuice)
							StartCoroutine("UpdateJuice");
					}));


					//back 再换成flavorIndex的颜色
					StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + "juice" + (flavorIndex+1) + ".png",transBack.gameObject));


				}

				// Updated only after the loads above are started, so the else branch still read
				// the previous flavor.
				m_juiceCount ++;
				m_flavorIndex = flavorIndex;
			}else{
				// Same flavor needs no new sprite, so filling restarts at once.
				StartCoroutine("UpdateJuice");
			}



	}

		/// <summary>
		/// When the next step would reach 0, back snaps to 0; from -0.005 with step 0.01, -0.005 +
		/// 0.01 = 0.005 &gt;= 0 ends the fill. StopAddJuice halts this loop only at its next yield,
		/// so the callback still runs.
		/// </summary>
		IEnumerator UpdateJuice(){
		while(true){
			Transform backTrans = m_juice.transform.Find("back");
			if(backTrans.localPosition.y + m_drainV >= 0){
					backTrans.localPosition = new Vector3(0,0,0);
				StopAddJuice();
					Debug.Log("=============finish AddJuice "+onAddJuiceFinish);
					
					if(onAddJuiceFinish != null){
						onAddJuiceFinish();
					}
			}
			else{
				backTrans.localPosition+= new Vector3(0,m_drainV,0);
			}
			yield return new WaitForSeconds(0.1f);
		}

	}

		/// <summary>
		/// Clearing the flag first keeps texture callbacks that are still pending from starting a
		/// new fill.
		/// </summary>
		public void StopAddJuice(){
		m_addJuice = false;
		StopCoroutine("UpdateJuice");
	}


	/// <summary>
	/// Does nothing unless drinkEnable has been set.
	/// </summary>
	public void DoDrink(){
		Debug.Log("================dodrink " + m_drinkEnable);
		if (!m_drinkEnable)
			return;
		
		StartCoroutine("UpdateDrinkJuice");
	}

	public void StopDrink(){
		if (!m_drinkEnable)
			return;
		StopCoroutine("UpdateDrinkJuice");
	}

	/// <summary>
	/// Restores the drunk level by moving the container back to its origin; the layers are left as
	/// they are.
	/// </summary>
	public void DrinkAgain(){
		m_juice.transform.localPosition = Vector3.zero;
	}

		/// <summary>
		/// Unlike ResetAddJuice, this keeps the layer count and the flavor and straw indices.
		/// </summary>
		public void ClearJuice(){
		
		foreach(Transform child in m_juice.transform)
		{
			Destroy(child.gameObject);
		}
	}

		/// <summary>
		/// Makes a copy of the current straw at rest with the same sorting order. It tilts the copy
		/// -20° over 1 s while moving it up to Y 5 in 0.3 s and then to X 10 in 1 s, and destroys
		/// it when the sequence ends.
		/// </summary>
		private void removeStraw(){
		if(m_strawIndex <0)
			return ;

		GameObject objTemp = new GameObject("temp");
		objTemp.AddComponent<SpriteRenderer>();
		objTemp.transform.SetParent(this.transform,false);
		objTemp.transform.localPosition = m_stickPosition;
		objTemp.GetComponent<SpriteRenderer>().sortingOrder = m_straw.GetComponent<SpriteRenderer>().sortingOrder;
		//move

		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathStrawPre + "straw" + (m_strawIndex+1)+ ".png",objTemp));

		Sequence seqStraw = DOTween.Sequence ();
		objTemp.transform.DOLocalRotate(new Vector3(0,0,-20),1);
		seqStraw.Append (objTemp.transform.DOLocalMoveY(5,0.3f));
		seqStraw.Append (objTemp.transform.DOLocalMoveX(10,1));
		seqStraw.AppendCallback (delegate {
			Destroy(objTemp);
		});
	}

		/// <summary>
		/// Every 0.3 s the container drops by m_drainV; once Y is at or below m_minY,
		/// onDrinkJuiceFinish fires on that tick and on each later tick until StopDrink.
		/// </summary>
		IEnumerator UpdateDrinkJuice(){
		while(true){
			m_juice.transform.localPosition +=  new Vector3(0,-m_drainV,0);
			if(m_juice.transform.localPosition.y <= m_minY)
			{
				if(onDrinkJuiceFinish != null)
				{
					onDrinkJuiceFinish();
				}
			}
			yield return new WaitForSeconds(0.3f);
		}
		
	}

}
