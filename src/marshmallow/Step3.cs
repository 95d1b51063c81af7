/*
 * Lets the player pick a dye colour from a scrolling list, drag the matching bottle onto the bowl,
 * tap its cap and pour drops in. SelectColor sets m_SelectMold, which every later asset path uses,
 * and passes it to Step4. OnPotHover unlocks the cap through iscanPour, CrackBottleTop_Step2
 * starts PourWater, and PourWater wires pour-tool callbacks that spawn drops through DropColor and
 * end the step. m_isOnDrag is shared by the drag handlers, ChangePos and SelectColor, so the
 * bottle follows its slot only while not held and the colour cannot change mid-drag.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

namespace marshmallow
{
    public class Step3 : StepBase
    {
        public GameObject moldScroll;
        public GameObject bowl;
        public CanvasScaler referenceCanvas;
        public GameObject bottle;
        public GameObject top1;
        /// <summary>
        /// The slot whose colour is currently out as the bottle; its image is faded back in when
        /// another colour is chosen.
        /// </summary>
        GameObject m_prevMold;

        /// <summary>
        /// Colour number parsed from the chosen slot's name; in the 1 to 8 range it selects the
        /// bottle, drop and colour sprites.
        /// </summary>
        int m_SelectMold;


        bool m_isOnDrag;
        bool m_isPourWater;
        bool m_isPourWaterFinish;
        bool iscanPour;



        void Start()
        {
            _nextButtonClick += nextButtonClick;

            if (moldScroll)
            {
                moldScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_dye_the_marshmallow);

            }
            if (bottle && bottle.GetComponent<MySpriteDrag>())
            {
                bottle.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                bottle.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                bottle.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

            }
            bowl.GetComponent<PourLogic>().OnHoverEvent += OnPotHover;

        }

        void Update()
        {
            ChangePos();
        }






        void ChangePos()
        {
            if (bottle != null)
            {
                if (bottle.activeSelf && !m_isOnDrag)
                {
                    // Pins the idle bottle to its slot each frame so it moves with the list while
                    // scrolling; SelectColor sets m_prevMold before it activates the bottle.
                    bottle.transform.position = m_prevMold.transform.position;
                }
                
            }
        }



        public void SelectColor(GameObject go)
        {
           
			// Choosing the already selected slot again is ignored.
			if (m_prevMold != null)
			{
				if (m_prevMold.name == go.name)
				{
					return;
				}
			}
            RewardManager rewardManager = moldScroll.GetComponent<RewardManager>();
            if (rewardManager != null)
            {
                // When the reward manager's request for this slot returns true, selection stops
                // here and nothing below runs.
                bool  isValid = rewardManager.Requeset(go);
                Debug.Log("======request==="+isValid);
                if (isValid)
                {
                    return;
                }
            }

      

            if (m_isOnDrag)
            {
                return;
            }
            // Restores the previous slot: shows it, makes it tappable again and fades its image
            // back in.
            if (m_prevMold != null)
            {
                m_prevMold.SetActive(true);
                m_prevMold.GetComponentInChildren<BoxCollider2D>().enabled = true;
                m_prevMold.transform.Find(m_prevMold.name).GetComponent<Image>().DOFade(1, 0.1f);
                
            }
            AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound());
            GuideManager.Instance.ShowGuideMove(go.transform.position, bowl.transform.position, true, 0);
            // int.Parse throws a FormatException when the slot name is not a number, so slot names
            // must be plain digits.
            m_SelectMold = int.Parse(go.name);
            // Scrolling stays off until the slot image below has faded out.
            moldScroll.GetComponent<ScrollRectExtends>().enabled = false;

            if (m_SelectMold > 0 && m_SelectMold <= 8)
            {
                m_prevMold = go;
                bottle.SetActive(true);
                bottle.transform.position = go.transform.position;

                // The slot's collider is disabled so the taken colour cannot be chosen again while
                // its bottle is out; e.g. choosing 5 hides child "5" and loads bottle5.png.
                go.GetComponentInChildren<BoxCollider2D>().enabled = false;

                m_prevMold.transform.Find(m_SelectMold.ToString()).GetComponent<Image>().DOFade(0, 0.1f).OnComplete(() =>
                {
                    moldScroll.GetComponent<ScrollRectExtends>().enabled = true;
                });

                bottle.GetComponent<DynamicAsset>().url = "4MarshmallowWands/4/bottle" + m_SelectMold + ".png";
            }
            // Step4, found by name under the same parent, reads the chosen colour from its
            // seletColor field.
            transform.parent.Find("Step4").GetComponent<Step4>().seletColor = m_SelectMold;


        }


        /// <summary>
        /// Once the bottle is dropped on the bowl it is fixed in place, the bowl stops reacting to
        /// further hovers, and a tap guide points at the cap top1.
        /// </summary>
        void OnPotHover(GameObject go)
        {
            switch (go.name)
            {
                case "bottle":
                    CrackBottleTop_Step1();
                    if (bowl.GetComponent<BoxCollider2D>())
                    {
                        bowl.GetComponent<BoxCollider2D>().enabled = false;
                    }
                    GuideManager.Instance.ShowGuideTouch (top1.transform.position, true, 0);
                    break;
            }
        }





        protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnBeginDragActionFood(spriteDrag);

            // Stops ChangePos from snapping the bottle back to its slot while it is held, and
            // makes SelectColor return early.
            m_isOnDrag = true;


            moldScroll.GetComponent<ScrollRectExtends>().enabled = false;

            GuideManager.Instance.RemoveGuideMove();

           

        }

        protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
        {

            base.OnTweenBackActionFood(spriteDrag);


            m_isOnDrag = false;

      
            moldScroll.GetComponent<ScrollRectExtends>().enabled = true;
        }

        protected override void OnEndDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnEndDragActionFood(spriteDrag);

            switch (spriteDrag.gameObject.name)
            {
                case "bottle":
                    print("OnEndDragActionFood");
                    // Reloads the plain bottle sprite after a drop, for the colour currently in
                    // m_SelectMold.
                    bottle.GetComponent<DynamicAsset>().url = "4MarshmallowWands/4/bottle" + m_SelectMold + ".png";
                    break;
            }
        }



        void CrackBottleTop_Step1()
        {
            if (bottle && bottle.GetComponent<MySpriteDrag>())
            {

                // With auto-return off and dragging disabled, the bottle stays where it was
                // released over the bowl; iscanPour then lets a tap on top1 start the pour.
                bottle.GetComponent<MySpriteDrag>().releaseAutoBack = false;

         
                bottle.GetComponent<MySpriteDrag>().enabled = false;
                iscanPour = true;
            }
        }

        public void CrackBottleTop_Step2(GameObject go)
        {
            switch (go.name)
            {
                case "top1":
                    if (iscanPour)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bottle_open);
                        GuideManager.Instance.RemoveGuideTouch();
                        PourWater();
                    }
                    break;

            }

        }

        void PourWater()
        {
            // Guards against a second pour from repeated taps.
            if (m_isPourWater)
            {
                return;
            }
            if (top1)
            {
                Moveout(top1, 0.8f);
                moldScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
            }

            // While pouring, the bottle shows the _1 variant, e.g. bottle5_1.png for colour 5;
            // onPourFinish switches back to bottle5.png.
            bottle.GetComponent<DynamicAsset>().url = "4MarshmallowWands/4/bottle" + m_SelectMold + "_1.png";
            m_isPourWater = true;
            bottle.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            bottle.GetComponent<SpriteRenderer>().sortingOrder = 200;


            // The callbacks capture these locals. DropColor gets copies of the vectors, so only
            // its onDrop callback writes back here, setting go, go1 and endPos.
            Vector3 startPos = new Vector3();
            Vector3 endPos = new Vector3();
            Vector3 dropOffset = new Vector3();
            GameObject go = null;
            GameObject go1 = null;
            if (bottle.GetComponent<MyPourTool>())
            {
                bottle.GetComponent<MyPourTool>().onPouring = delegate ()
                {

                    bottle.GetComponent<SpriteRenderer>().sortingOrder = 40;

                    Sequence seq1 = DOTween.Sequence();
                    seq1.AppendCallback(() =>
                    {

                        // Two drops fall, the second 0.5 s later; whichever callback runs last
                        // sets endPos.
                        StartCoroutine(DropColor((drop, end) => { go = drop; endPos = end; }, dropOffset, startPos, endPos));
                        StartCoroutine(DropColor((drop, end) => { go1 = drop; endPos = end; }, dropOffset, startPos, endPos, 0.5f));

                    });





                };

                bottle.GetComponent<MyPourTool>().onPourFinish = delegate ()
                {
                    bottle.GetComponent<DynamicAsset>().url = "4MarshmallowWands/4/bottle" + m_SelectMold + ".png";
                    Destroy(go1);
                    // The surviving drop is detached so it stays put while the bottle moves, then
                    // squashed flat as it sinks: with a canvas scale y of 0.01 the divisor is 1,
                    // so it ends 1.2 units below endPos.
                    go.transform.SetParent(bottle.transform.parent);
                    go.GetComponent<AnimationHelp>().StopAnimation(true);

                    Sequence seq1 = DOTween.Sequence();
                    seq1.Append(go.transform.DOMove(endPos + new Vector3(0, -1.2f/(referenceCanvas.transform.localScale.y * 100), 0), 0.5f));
                    seq1.Join(go.transform.DOScale(new Vector3(1f, 0f, 1f), 0.5f));
                    seq1.OnComplete(() => Destroy(go));
                   




                };
              
                bottle.GetComponent<MyPourTool>().onPourEnd = delegate ()
                {
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.marshmallowmixture300ml);
                    }

                    // StepEnd runs once the pour tool reports the end of the pour.
                    m_isPourWaterFinish = true;
                    if (m_isPourWaterFinish)
                    {
                        StepEnd();
                    }


                };
                // Stops running tweens on the bottle and resets its rotation and scale, so the
                // pour starts from the default pose.
                bottle.transform.DOKill();
                bottle.GetComponent<MySpriteDrag>().SetDefaultRotation();
                bottle.GetComponent<MySpriteDrag>().SetDefaultScale();

                bottle.GetComponent<MySpriteDrag>().enabled = false;

                bottle.GetComponent<MyPourTool>().DoPourIngredient();
               
            }
        }


        /// <summary>
        /// Spawns one drop sprite at the bottle's trigger after timeValue seconds and reports the
        /// drop and its landing point through onDrop. It then lowers the bottle's contents,
        /// animates the drop falling and fading, and adds one colour layer to the bowl. dropOffset,
        /// startPos and endPos are value copies, so changes to them stay inside this coroutine.
        /// </summary>
        IEnumerator DropColor(System.Action<GameObject, Vector3> onDrop,Vector3 dropOffset,Vector3 startPos,Vector3 endPos,float timeValue = 0)
        {
            yield return new WaitForSeconds(timeValue);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_water_drop);
            GameObject go =
           Instantiate(Resources.Load("Prefab/color")) as GameObject;

          

            go.GetComponent<DynamicAsset>().url = "4MarshmallowWands/4/drop" + m_SelectMold + ".png";
            go.GetComponent<AnimationHelp>().m_animationPath[0] = "4MarshmallowWands/4/drop" + m_SelectMold + ".png";
            go.GetComponent<AnimationHelp>().m_animationPath[1] = "4MarshmallowWands/4/drop" + m_SelectMold + ".png";
            go.GetComponent<AnimationHelp>().m_animationPath[2] = "4MarshmallowWands/4/drop" + m_SelectMold + ".png";


            go.transform.SetParent(bottle.transform);
            // Starts with zero height so the scale tween below grows it out of the bottle.
            go.transform.localScale = new Vector3(1f, 0f, 1f);
            go.transform.position = bottle.transform.Find("trigger").transform.position + new Vector3(-1f, -1f, 0);
            dropOffset = bowl.transform.position -
                             bottle.transform.Find("trigger").transform.position;
            startPos = go.transform.position + new Vector3(0.6f, 1.3f, 0);
            // endPos sits below startPos by 1.75 / (canvas scale y * 100); with a scale of 0.01
            // that is 1.75 units.
            endPos = startPos + new Vector3(0, -1.75f / (referenceCanvas.transform.localScale.y * 100), 0);
            // The caller gets the drop and where it falls to.
            onDrop(go, endPos);

            Debug.Log ("startPos      " + startPos + "     endPos      " + endPos);

            List<GameObject> foodlist = bottle.GetComponent<Container>().GetFood();
            foreach (var item in foodlist)
            {
                // Every item in the bottle sinks to the same local y over 2.5 s.
                item.transform.DOLocalMoveY(-1.4f/(referenceCanvas.transform.localScale.y * 100) , 2.5f);
            }



            go.GetComponent<AnimationHelp>().PlayAnimation();
            go.GetComponent<SpriteRenderer>().DOFade(0,2.8f);
            Sequence seq1 = DOTween.Sequence();
            seq1.Append(go.transform.DOMoveY(endPos.y, 0.6f));
            // The y scale follows the ratio of the canvas's actual height to its reference height;
            // e.g. height 1920, reference 1920 and scale 0.01 give 1.4 * 1 / 1 = 1.4.
            seq1.Join(go.transform.DOScale(new Vector3(1.2f, 1.4f*(referenceCanvas.GetComponent<RectTransform>().rect.height / referenceCanvas.referenceResolution.y / (referenceCanvas.transform.localScale.y * 100)), 1), 1f));
            seq1.AppendCallback(() => {
                string path = "4MarshmallowWands/4/color" + m_SelectMold + ".png";
                // Each drop adds one colour layer to the bowl at sorting order 100, so the two
                // drops of one pour add two layers.
                GameObject food = bowl.GetComponent<Container>().AddFood(path);
                food.GetComponent<SpriteRenderer>().sortingOrder = 100;

                // The texture path is also recorded, with a zero offset, on the Bowl container
                // under the object named Step3 beside this one, so its texture and position lists
                // stay the same length.
                var step3 = transform.parent.Find("Step3");
                var step3Bowl = step3.Find("Bowl");
                step3Bowl.GetComponent<Container>().m_foodTextureArr.Add(path);
                step3Bowl.GetComponent<Container>().m_foodTexturePos.Add(Vector2.zero);
             
            });

            
          

        }



        void nextButtonClick()
        {
            goStep(4);
        }
    }
}
