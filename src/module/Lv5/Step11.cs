/*
 * Runs the step where the cap goes onto the finished cup. Start rebuilds the cup with the same
 * juice layers, four translucent ice pieces and cup sprite as the previous step, then points a
 * guide arrow at the cap. The cap uses MySpriteDrag, and when the cup's PourLogic raises its hover
 * event, MoveCap takes the cap from the player. The cap then jumps into place, and the sounds,
 * particles and StepEnd run only when that jump ends. The next button moves to step 12.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace module.Lv5
{
    public class Step11 : StepBase
    {
        public GameObject bg;

        public GameObject Cup;
        public GameObject Cap;

        public ParticleSystem particleObj;

        public List<JuiceInfo> JuiceInfoList;

        public int selectCup = 1;

        public int selectShape = 1;

        /// <summary>
        /// Makes MoveCap run only once, even when the hover event fires again during or after the
        /// jump.
        /// </summary>
        bool m_isCapReady = false;

        /// <summary>
        /// Target of the cap's jump; DOJump moves in world space, so this is the world origin.
        /// </summary>
        Vector3 m_EndPos = new Vector3(0,0,0);
        void Start()
        {

            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "Lv5/bg/bg4.png";
            }

            // Juice layers go under the cup's "mask"; the last one uses the non-"CupJuice" sprite
            // and is centred.
            if (JuiceInfoList != null)
            {
                for (int i = 0; i < JuiceInfoList.Count; i++)
                {
                    GameObject juice = Instantiate(Resources.Load("Prefab/juice")) as GameObject;
                    juice.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step2/CupJuice/" + JuiceInfoList[i].JuiceId + ".png";
                    juice.transform.parent = Cup.transform.Find("mask").transform;
                    juice.transform.localPosition = JuiceInfoList[i].Postion;
                    juice.GetComponent<SpriteRenderer>().sortingOrder = JuiceInfoList[i].SortingOrder;
                    if (i == JuiceInfoList.Count - 1)
                    {
                        juice.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step2/" + JuiceInfoList[i].JuiceId + ".png";
                        juice.transform.localPosition = Vector3.zero;
                    }
                }
            }
            for (int i = 0; i < 4; i++)
            {
                GameObject ice = Instantiate(Resources.Load("Prefab/ice")) as GameObject;
                ice.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step6/ice" + selectShape + "_" + (i+1) + ".png";
                ice.transform.localPosition = new Vector3(0,0,10);
                switch (i)
                {
                    case 0:
                        // Int ranges exclude the maximum: x is -0.3 to 1.1 and y -0.20 to 0.19
                        // here, so pieces spread left and right.
                        ice.transform.localPosition = new Vector3(Random.Range(-3, 12) / 10f, Random.Range(-20, 20) / 100f, 10);
                        break;
                    case 1:
                        ice.transform.localPosition = new Vector3(Random.Range(-12, 3) / 10f, Random.Range(-20, 20) / 100f, 10);
                        break;
                    case 2:
                        ice.transform.localPosition = new Vector3(Random.Range(-2, 11) / 10f, Random.Range(-20, 20) / 100f, 10);
                        break;
                    case 3:
                        ice.transform.localPosition = new Vector3(Random.Range(-11, 2) / 10f, Random.Range(-20, 20) / 100f, 10);
                        break;
                }
                ice.transform.Find("Triggle").gameObject.SetActive(false);
                ice.transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                // With worldPositionStays false, the random position becomes an offset inside the
                // cup.
                ice.transform.SetParent(Cup.transform, false);
                ice.GetComponent<SpriteRenderer>().sortingOrder = 50;
                ice.GetComponent<SpriteRenderer>().color = new Color(ice.GetComponent<SpriteRenderer>().color.r, ice.GetComponent<SpriteRenderer>().color.g, ice.GetComponent<SpriteRenderer>().color.b, 0.7f);
            }

            Cup.transform.Find("cup").GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step1/cup" + selectCup + ".png";

            // Any hover report from the cup's PourLogic triggers the cap move; the object passed
            // in is not checked.
            Cup.GetComponent<PourLogic>().OnHoverEvent += OnCapHover;
            Cap.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
            Cap.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
            // The arrow sits one unit left of the cap and points down to show where to start
            // dragging.
            Vector3 arrowPos = new Vector3(Cap.transform.position.x - 1.0f, Cap.transform.position.y, 0);

            GuideManager.Instance.ShowGuideArrow(arrowPos,GuideManager.Direction.down);

            _nextButtonClick += nextButtonClick;
        }
        void OnCapHover(GameObject go)
        {
            MoveCap();
        }
        void MoveCap()
        {
            if (m_isCapReady) return;
            m_isCapReady = true;
            if (Cap && Cap.GetComponent<MySpriteDrag>())
            {
                // Turning off auto-return and disabling the drag stops the player from pulling the
                // cap back during the jump.
                Cap.GetComponent<MySpriteDrag>().releaseAutoBack = false;
                // Killing running tweens first keeps a drag-return tween from fighting the jump.
                Cap.transform.DOKill();
                Cap.GetComponent<MySpriteDrag>().SetDefaultRotation();
                Cap.GetComponent<MySpriteDrag>().SetDefaultScale();
                Cap.GetComponent<MySpriteDrag>().enabled = false;                
                Sequence mySequence = DOTween.Sequence();                
                // One jump of height 1 lasting 0.5 s, from wherever the cap is to m_EndPos.
                mySequence.Append(Cap.transform.DOJump(m_EndPos, 1, 1, 0.5f));
                mySequence.AppendCallback(() => 
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_soda_cup, 1, 0);
                    // Moves the cap to the item sorting layer once it lands, so it draws with the
                    // cup.
                    Cap.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    particleObj.Play();
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling, 1, 0);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_nice, 1, 0);
                    // The step finishes only after the landing callback, not when the hover
                    // starts.
                    StepEnd();
                });
            }
        }

        private void nextButtonClick()
        {
            goStep(12);
        }
    }
}
