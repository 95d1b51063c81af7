/*
 * Runs the straw step. Start rebuilds the decorated cup, moves the deco layer onto it and hooks
 * every MySpriteDrag under Straws to the shared drag handlers. When the straws finish sliding in,
 * a guide shows the move to the straw spot. Each time a straw hovers over the cup, OnTriggerEvent
 * locks it in, sends back any straw placed before it and writes its number to the Step13 sibling.
 * The first placement ends the step, and the next button stops the praise voice before going to
 * step 13.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace module.Lv5
{
    public class Step12 : StepBase
    {
        public GameObject Cup;
        public GameObject Straws;
        public GameObject StrawPos;

        public GameObject Deco;

        public List<JuiceInfo> JuiceInfoList;

        /// <summary>
        /// Set on the first straw placement, when StepEnd is called.
        /// </summary>
        bool m_isNextReady = false;

        /// <summary>
        /// Straw currently in the cup; it is sent back when another straw takes its place.
        /// </summary>
        private GameObject pre_Straw = null;

        public int selectCup = 1;

        public int selectShape = 1;

        /// <summary>
        /// Last praise clip started, kept so nextButtonClick can stop it.
        /// </summary>
        string voice = string.Empty;
        // Use this for initialization
        void Start()
        {
            
            // Puts the deco layer from the sprinkle step over the cup.
            if (Deco)
            {
                Deco.transform.position = Cup.transform.position;
            }

            if (JuiceInfoList != null)
            {
                for (int i = 0; i < JuiceInfoList.Count; i++)
                {
                    // Juice layers go under the cup's "mask"; the last one uses the non-"CupJuice"
                    // sprite and is centred.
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
                ice.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step6/ice" + selectShape + "_" + (i + 1) + ".png";
                ice.transform.localPosition = new Vector3(0, 0, 10);
                switch (i)
                {
                    case 0:
                        // Int ranges exclude the maximum: x is -0.3 to 1.1 and y -0.20 to 0.19
                        // here.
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
            // Includes every straw child, so any of them can be dragged and placed.
            MySpriteDrag[] drags = Straws.GetComponentsInChildren<MySpriteDrag>();
            foreach (MySpriteDrag drag in drags)
            {
                drag.OnBeginDragAction += OnBeginDragActionFood;
                drag.OnEndDragAction += OnEndDragActionFood;
                drag.OnTweenBackAction += OnTweenBackActionFood;
            }
            Cup.GetComponent<PourLogic>().OnHoverEvent += OnTriggerEvent;
            // The move guide appears only after the straws finish sliding in.
            _moveinEndAction += () =>
            {
                GuideManager.Instance.ShowGuideMove(Straws.transform.position, StrawPos.transform.position);
            };
            Movein(Straws,0.8f,10);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1, 0);
            _nextButtonClick += nextButtonClick;
        }
        void Update()
        {
           
        }
        public void OnTriggerEvent(GameObject go)
        {
            // The hovering object must have a MySpriteDrag; it is locked so the player cannot drag
            // it back out.
            go.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            go.GetComponent<MySpriteDrag>().enabled = false;
            go.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
            go.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -15));
            // The straw first jumps to local (-3, 5.5) tilted -15°, then over 1 s eases into
            // StrawPos while rotating to -5°.
            go.transform.localPosition = new Vector3(-3, 5.5f, 0);
            go.transform.DOMove(StrawPos.transform.position, 1).SetEase(Ease.InExpo);
            go.transform.DOLocalRotate(new Vector3(0, 0, -5), 1);
            // A straw already in the cup gets its drag and auto-return back and returns to its
            // start; with none there, this is the first placement and the step ends.
            if (pre_Straw != null)
            {
                pre_Straw.GetComponent<MySpriteDrag>().enabled = true;
                pre_Straw.GetComponent<MySpriteDrag>().releaseAutoBack = true;
                pre_Straw.GetComponent<MySpriteDrag>().BackPosition();
            }
            else
            {
                m_isNextReady = true;
                StepEnd();
            }
            
            voice = SoundConfig.Great4_2();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit, 1, 1f);
            AudioManager.Instance.PlaySoundEffect(voice, 1, 1.5f);
            // Step13 is found as a sibling named "Step13"; the straw's name must be an integer or
            // int.Parse throws.
            transform.parent.Find("Step13").GetComponent<Step13>().selectStraw = int.Parse(go.name);
            pre_Straw = go;
        }
        private void nextButtonClick()
        {
            // Stops the praise clip so it does not play over step 13.
            AudioManager.Instance.StopSoundEffect(voice);
            goStep(13);
        }
    }
}
