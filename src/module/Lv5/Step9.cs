/*
 * Runs the step that tips the frozen ice into the drink. The cup is drawn from the earlier cup and
 * juice choices, and the ice mold with its four ice layers slides in. Dragging the mold over the
 * cup's PourLogic calls OnDragActionTriggerEvent, which sets up the mold's MyPourTool callbacks
 * and starts the pour. The pour empties the mold and spawns four separate ice pieces inside the
 * cup. The step ends when the pour finishes, and the next button goes to step 10.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using LitJson;
using ChiperCostsCode;

namespace module.Lv5
{
    public class Step9 : StepBase
    {
        
        public GameObject m_iceModel;
        public GameObject m_cup;
        public int selectCup;
        public int selectShape;
        public List<JuiceInfo> JuiceInfoList;

        private int m_modelIndex = 0;
        private int m_addCount = 0;
        private int m_group = 0;
        public Step9()
        {
        }
        void Start()
        {
            m_iceModel.SetActive(true);
            m_iceModel.transform.position = new Vector3(0, 3.5f, 0);

			
            m_cup.transform.Find("cup").GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step1/cup" + selectCup + ".png";
            // Each JuiceInfo becomes a juice sprite under the cup's mask, placed at its stored
            // local position and sorting order. A null list leaves the cup without juice.
            if (JuiceInfoList != null)
            {
                for (int i = 0; i < JuiceInfoList.Count; i++)
                {
                    GameObject juice = Instantiate(Resources.Load("Prefab/juice")) as GameObject;
                    juice.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step2/CupJuice/" + JuiceInfoList[i].JuiceId + ".png";
                    juice.transform.parent = m_cup.transform.Find("mask").transform;
                    juice.transform.localPosition = JuiceInfoList[i].Postion;
                    juice.GetComponent<SpriteRenderer>().sortingOrder = JuiceInfoList[i].SortingOrder;

                    // The last entry is handled differently: it loads from the Lv5_Step2 folder
                    // instead of CupJuice and is centred at the mask's origin.
                    if (i == JuiceInfoList.Count - 1)
                    {
                        juice.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step2/" + JuiceInfoList[i].JuiceId + ".png";
                        juice.transform.localPosition = Vector3.zero;
                    }
                }
            }

            Container modelContainer = m_iceModel.GetComponent<Container>();
            // The mold body and ice layers use the same selectShape paths as Step7 and Step8;
            // shape 2, for example, loads mode2.png and ice2_1 to ice2_4.
            modelContainer.AddBody("Lv5/Lv5_Step6/mode" + selectShape + ".png", 1);
            for (int i = 0; i < 4; i++)
            {
				Debug.Log ("Lv5/Lv5_Step6/ice" + selectShape + "_" + (i + 1) + ".png");
                modelContainer.AddFood("Lv5/Lv5_Step6/ice" + selectShape + "_" + (i + 1) + ".png", null, false, false, 3, Vector2.zero);
            }
            CollisionSpriteTool collisionTool = m_iceModel.GetComponent<CollisionSpriteTool>();
            // The tool is given the cup as its collider container and refreshed only after the
            // juice sprites have been parented there.
            collisionTool.collidersContainer = m_cup.transform;
            collisionTool.updateContainer();

			//食物拖拽功能
			m_iceModel.GetComponent<MySpriteDrag>().OnBeginDragAction+=OnBeginDragActionFood;
			m_iceModel.GetComponent<MySpriteDrag>().OnEndDragAction+=OnEndDragActionFood;
			m_iceModel.GetComponent<MySpriteDrag>().OnTweenBackAction+=OnTweenBackActionFood;

            MyPourTool pourTool = m_iceModel.GetComponent<MyPourTool>();
            pourTool.target = m_cup;

			// The guide from mold to cup is added to any existing move-in action, so it shows once
			// the slide-in completes.
			_moveinEndAction += ()=>{
				GuideManager.Instance.ShowGuideMove(m_iceModel.transform.position, m_cup.transform.position,true);
			};
			
			Movein(m_iceModel, 0.8f,10);
			
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);


            m_cup.GetComponent<PourLogic>().OnHoverEvent += OnDragActionTriggerEvent;

			_nextButtonClick += nextButtonClick;
        }
		private bool m_isPour = false;
        public void OnDragActionTriggerEvent(GameObject go)
        {
			// m_isPour is not cleared in this class, so only the first hover starts a pour and
			// later hovers are ignored.
			if (m_isPour)
			{
				return;
			}
			m_isPour = true;


			// With auto-return off, the mold is not sent back on release. It and its container are
			// moved to the front layers while pouring.
			go.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            MyPourTool pourTool = go.GetComponent<MyPourTool>();
			go.GetComponent<SpriteRenderer>().sortingLayerName = frontsortingLayerName;
            Container container = go.GetComponent<Container>();
            if (container != null) container.SetSortLayer("Make");
            pourTool.onPouring = () =>
            {
				
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Ice_cubes_fall);

                Container modelContainer = m_iceModel.GetComponent<Container>();
                // The pour acts on m_iceModel's container, not go's, so it expects the hovering
                // object to be the mold.
                modelContainer.PourFood(true,0.1f,0f, true);

                modelContainer.SetSortLayer(defaultsortingLayerName);
                for (int i = 0; i < 4; i++)
                {
                    GameObject ice = GameObject.Instantiate<GameObject>(Resources.Load("Prefab/ice") as GameObject);
                    // Each of the four pieces uses one ice layer image. It starts at the mold's
                    // world position at half scale and 0.7 alpha, on the item layer at order 50.
                    ice.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step6/ice" + selectShape + "_" + (i + 1).ToString() + ".png";
                    ice.transform.SetParent(m_cup.transform, false);
                    ice.transform.position = m_iceModel.transform.position;
                    ice.transform.localScale = Vector3.one * 0.5f;
                    ice.GetComponent<SpriteRenderer>().sortingOrder = 50;
					ice.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    ice.GetComponent<SpriteRenderer>().color = new Color(ice.GetComponent<SpriteRenderer>().color.r, ice.GetComponent<SpriteRenderer>().color.g, ice.GetComponent<SpriteRenderer>().color.b, 0.7f);
                    // The Triggle collider offsets spread the pieces over a grid: index 0 at
                    // (-2,2), 1 at (2,2), 2 at (-2,0) and 3 at (2,0).
                    switch (i)
                    {
                        case 0:
                            ice.transform.Find("Triggle").GetComponent<CircleCollider2D>().offset = new Vector2(-2f, 2f);
                            Debug.Log("0:   "+ice.transform.Find("Triggle").GetComponent<CircleCollider2D>().offset);
                            break;
                        case 1:
                            ice.transform.Find("Triggle").GetComponent<CircleCollider2D>().offset = new Vector2(2f, 2f);
                            Debug.Log("1:   "+ice.transform.Find("Triggle").GetComponent<CircleCollider2D>().offset);

                            break;
                        case 2:
                            ice.transform.Find("Triggle").GetComponent<CircleCollider2D>().offset = new Vector2(-2f, 0f);
                            Debug.Log("2:   "+ice.transform.Find("Triggle").GetComponent<CircleCollider2D>().offset);

                            break;
                        case 3:
                            ice.transform.Find("Triggle").GetComponent<CircleCollider2D>().offset = new Vector2(2, 0);
                            Debug.Log("3:   "+ice.transform.Find("Triggle").GetComponent<CircleCollider2D>().offset);

                            break;
                    }
                }
            };
            // When the pour finishes, the mold and its container return to the item layer and the
            // step ends.
            pourTool.onPourFinish = () =>
            {
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_talented);

				go.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                if (container) container.SetSortLayer(itemsortingLayerName);
                StepEnd();
            };
            // Tweens are killed, rotation and scale are reset and drag is disabled before
            // DoPourIngredient runs the pour.
            go.transform.DOKill();
            go.GetComponent<MySpriteDrag>().SetDefaultRotation();
            go.GetComponent<MySpriteDrag>().SetDefaultScale();
            go.GetComponent<MySpriteDrag>().enabled = false;
            go.GetComponent<MyPourTool>().DoPourIngredient();
        }
        void nextButtonClick()
		{
			goStep(10);
		}
    }
}
