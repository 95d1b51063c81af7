using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

namespace module.Lv5
{
	/// <summary>
	/// Water pouring step: the kettle is dragged onto the mould four times, each pour adding one
	/// layer of water.
	/// </summary>
	public class Step7 : StepBase
	{
        public GameObject bg;
		public GameObject Bottle;
        public int selectShape = 0;
		public GameObject Shape;
		public CanvasScaler referenceCanvas;//引用分辨率Canvas
        public Step7()
		{

		}
		
		void Start()
		{
			if (bg)
			{
				bg.GetComponent<DynamicAsset>().url = "Lv5/bg/bg2.png";
			}

			if (Shape)
			{
				// selectShape must be set by Step6 before Start runs, or the path uses its default
				// 0.
				Shape.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step6/mode" + selectShape + ".png";
			}

			if (Bottle && Bottle.GetComponent<MySpriteDrag>())
			{
				Bottle.GetComponent<MySpriteDrag>().OnBeginDragAction+=OnBeginDragActionFood;
				Bottle.GetComponent<MySpriteDrag>().OnEndDragAction+=OnEndDragActionFood;
				Bottle.GetComponent<MySpriteDrag>().OnTweenBackAction+=OnTweenBackActionFood;
			
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);


				_moveinEndAction = ()=>{
					GuideManager.Instance.ShowGuideMove(Bottle.transform.position,Shape.transform.position,true);
				};
				Movein(Bottle, 0.8f,10);
			}
            
            Shape.GetComponent<PourLogic>().OnHoverEvent += OnPourWater;

			_nextButtonClick += nextButtonClick;
        }
		private bool m_isPourWater = false;
        private bool m_isPourWaterFinish = false;
		/// <summary>
		/// Counts pours from 1 to 4; each value picks its own pour offset and water layer image.
		/// </summary>
		private int m_pourCount = 1;
		void OnPourWater(GameObject _bottle)
		{
			// Blocks overlapping pours while one is playing; cleared in onPourEnd unless all four
			// are done.
			if (m_isPourWater)
			{
				return;
			}
			m_isPourWater = true;
			Bottle.GetComponent<MySpriteDrag> ().releaseAutoBack = false;
			Bottle.GetComponent<SpriteRenderer> ().sortingOrder = 200;
			if (m_pourCount == 1)
			{
				Bottle.GetComponent<MyPourTool> ().targetOffset = new Vector3 (1f, 4f, 0f);
			}
			else if (m_pourCount == 2)
			{
				Bottle.GetComponent<MyPourTool> ().targetOffset = new Vector3 (2f, 4f, 0f);
			}
			else if (m_pourCount == 3)
			{
				Bottle.GetComponent<MyPourTool> ().targetOffset = new Vector3 (1f, 3f, 0f);
			}
			else if (m_pourCount == 4)
			{
				Bottle.GetComponent<MyPourTool> ().targetOffset = new Vector3 (2f, 3f, 0f);
			}
			Vector3 startPos = Vector3.zero;
			Vector3 endPos = Vector3.zero;
			Vector3 dropOffset = Vector3.zero;
			// The drop object is shared by onPouring and onPourFinish through this captured local;
			// onPourFinish assumes onPouring already created it.
			GameObject go = null;
			if (Bottle.GetComponent<MyPourTool>())
			{
				Bottle.GetComponent<MyPourTool>().onPouring = () =>
				{
					Bottle.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
					Bottle.GetComponent<SpriteRenderer>().sortingOrder = 40;//ice层级数据

					Sequence seq = DOTween.Sequence();

					seq.AppendCallback (() => {

						//计算起始终止坐标
						go = Instantiate (Resources.Load ("Prefab/waterdrop"))as GameObject;
						go.transform.SetParent (Bottle.transform);
						go.transform.localScale = new Vector3 (1f, 0f, 1f);
						go.transform.position = Bottle.transform.Find ("trigger").transform.position + new Vector3 (-1.5f, -1f, 0f);

						Bottle.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step6/kettle2.png";
						dropOffset = Shape.transform.position - Bottle.transform.Find ("trigger").transform.position;
						startPos = go.transform.position;
						// The fall distance is divided by the canvas scale times 100 so it stays
						// the same on screen at any resolution.
						endPos = startPos + new Vector3 (0f, -1.15f / (referenceCanvas.transform.localScale.y*100), 0f);
						Debug.Log ("startPos      "+startPos+"     endPos      "+ endPos);

						AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_juice);

						//修改配料背景坐标
                        List<GameObject> frozenList = Bottle.GetComponent<Container>().GetFood();
						foreach (GameObject food in frozenList)
						{
							food.transform.DOLocalMoveY(-1.4f / (referenceCanvas.transform.localScale.y * 100), 2.5f);//从初始缩放点offset倒水
						}

						go.GetComponent<AnimationHelp>().PlayAnimation();

						Sequence seq1 = DOTween.Sequence();
						seq1.Append(go.transform.DOMoveY(endPos.y, 1f));
						// The y scale uses the ratio of actual canvas height to reference height,
						// so the stream stretches with the screen.
						seq1.Join(go.transform.DOScale(new Vector3(1.2f, 1.4f * (referenceCanvas.GetComponent<RectTransform>().rect.height / referenceCanvas.referenceResolution.y / (referenceCanvas.transform.localScale.y * 100)), 1f), 1f));
						seq1.AppendCallback (() => {
						
							// The layer image is chosen by shape and pour number, e.g. shape 3 on
							// the second pour loads water3_2.
							Shape.GetComponent<Container>().AddFood("Lv5/Lv5_Step6/water" + selectShape + "_" + m_pourCount + ".png", null, true, false, 2.5f, Vector2.zero);



							//修改配料背景坐标
							Transform waterfood = transform.parent.Find ("Step7").Find("Shape");
							waterfood.GetComponent<Container>().m_foodTextureArr.Add("Lv5/Lv5_Step6/water1_1.png");
							waterfood.GetComponent<Container>().m_foodTexturePos.Add(Vector2.zero);
						});
							
					});
				};
			}
			if (Bottle.GetComponent<MyPourTool>())
			{
				Bottle.GetComponent<MyPourTool>().onPourFinish = () =>
				{
					go.transform.SetParent (Bottle.transform.parent);
					go.GetComponent<AnimationHelp>().StopAnimation(true);
                    
					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_juice);

					Sequence seq1 = DOTween.Sequence();
					seq1.Append(go.transform.DOMove(endPos + new Vector3 (0f, -1.2f / (referenceCanvas.transform.localScale.y * 100), 0f), .5f));
					seq1.Join(go.transform.DOScale(new Vector3(1, 0, 1), .5f));
					seq1.AppendCallback(() => {
						Bottle.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step6/kettle1.png";
					});
				};
			}
			if (Bottle.GetComponent<MyPourTool>())
			{
				Bottle.GetComponent<MyPourTool>().onPourEnd = () =>
					{
					// After the fourth pour the count becomes 5, which ends pouring and leaves
					// m_isPourWater set so no fifth pour starts.
					m_pourCount++;
					if(m_pourCount>4){
						if(menuLayer){
							menuLayer.MakeFinish(MenuLayer.water500ml);
						}
						m_isPourWaterFinish = true;
					}
					else
					{
						m_isPourWater = false;
						Debug.Log("BackPos!!!!");
						Bottle.GetComponent<MySpriteDrag>().releaseAutoBack = true;
						Bottle.GetComponent<MySpriteDrag>().BackPosition();
						
					}

					if(m_isPourWaterFinish){
						Moveout(Bottle, 0.8f,false,10);
						
						AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_nice);

						StepEnd();
					}

					};
			}
			if (Bottle.GetComponent<MyPourTool>())
			{
				// Running tweens are stopped and the drag is disabled so nothing moves the kettle
				// while the pour plays.
				Bottle.transform.DOKill();
				Bottle.GetComponent<MySpriteDrag>().SetDefaultRotation ();
				Bottle.GetComponent<MySpriteDrag>().SetDefaultScale ();
				Bottle.GetComponent<MySpriteDrag> ().enabled = false;
				Bottle.GetComponent<MyPourTool>().DoPourIngredient();
			}
		}
        void nextButtonClick()
		{
			goStep(8);
		}
	}
}
