/*
 * Runs the dipping stage. The pot is refilled with the final chocolate mix for the number Step8
 * writes into m_selectChocholateNum, and the player drags the marshmallow stick into it. Start
 * sets the stick and marshmallow images from the public indices, so those fields must be set
 * before it runs; it also hooks the tool's drag callbacks and the pot hover event. A hover with
 * the tool calls DipMarshmallow, which bobs the tool and swaps in the coated image. When the
 * bobbing ends, MoveToPosition lifts the tool clear and calls StepEnd.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 界面九
/// </summary>
namespace marshmallow
{
    /// <summary>
    /// 处理棉花糖蘸巧克力的逻辑
    /// </summary>
    public class Step9 : StepBase
    {
        public int m_selectChocholateNum = 0;
        //记录选中的模具
        public int mouldIndex = 0;
        //记录选中的棍子的资源
        public int slectStickIndex = 0;
        //记录选中的模具内棉花糖的颜色
        public int colorIndex = 0;
        //锅
        public GameObject pot;
        //小工具
        public GameObject marshmallowTool;
        private GameObject marshmallow_1;
        private GameObject marshmallow_2;
        // 是否已经蘸过巧克力
        private bool m_isDipMarshmallow = false;
        //记录工具开始拖拽的坐标
        private Vector3 m_dragStartPos;
        private List<string> mixerList = new List<string>();
        private GameObject triggerAnimtation;
        [Tooltip("需要搅拌时间")]
        public float mixTime = 2.5f;
        private float mixTimer = 0f;
        private bool calculateTime = false;
        private bool canChangeColor = false;
        private bool m_isShowMusic = false;

        bool canRotate;
        float time = 0f;

        private void Start()
        {
            // Pot and tool slide in from opposite sides. Once the move-in ends, the drag hint runs
            // from just right of the tool to the pot.
            Movein(pot, 0.8f, -10);
            Movein(marshmallowTool, 0.8f, 10);
            _moveinEndAction = () =>
            {
                GuideManager.Instance.ShowGuideMove(marshmallowTool.transform.position + new Vector3(1, 0, 0), pot.transform.position);
            };
            // The plain and coated marshmallow children must be named marshmallow_1 and
            // marshmallow_2; _2 replaces _1 after dipping.
            marshmallow_1 = marshmallowTool.transform.Find("marshmallow_1").gameObject;
            marshmallow_2 = marshmallowTool.transform.Find("marshmallow_2").gameObject;
            _nextButtonClick += nextButtonClick;

            if (pot)
            {
                // Uses the same _7 image Step8 ends on, so the pot looks as it did when mixing
                // finished.
                string url = "4MarshmallowWands/8/mix/chocolate" + m_selectChocholateNum + "_7.png";

                Vector2 tTargetOffset = new Vector2(0f, 0f);
                tTargetOffset = tTargetOffset + new Vector2(0.05f, -0.4f);

                pot.GetComponent<Container>().PourFood(true, 0.5f, 0, true);
                GameObject food = pot.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, tTargetOffset, new Vector3(1, 1, 1));
                food.transform.localPosition = new Vector3(0, 0, 0);
                pot.GetComponent<PourLogic>().OnHoverEvent += OnMarshmallowHover;
            }

            if (marshmallowTool && marshmallowTool.GetComponent<MySpriteDrag>())
            {
                marshmallowTool.transform.Find("stick").GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/stick" + slectStickIndex + ".png";
                marshmallowTool.transform.Find("marshmallow_1").GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/" + mouldIndex + "/" + colorIndex + ".png";
                marshmallowTool.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                marshmallowTool.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                marshmallowTool.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            // Child that plays the chocolate drip frames during dipping.
            triggerAnimtation = marshmallowTool.transform.Find("triggerAnimation").gameObject;
        }

        private void Update()
        {
            // mixTimer counts only while calculateTime is set, and canChangeColor becomes true
            // once it passes mixTime.
            if (calculateTime)
            {
                mixTimer += Time.deltaTime;
                if (mixTimer > mixTime)
                {
                    canChangeColor = true;
                }
            }
        }
        /// <summary>
        /// 鼠标拖动棉花糖鼠标移上去事件
        /// </summary>
        private void OnMarshmallowHover(GameObject go)
        {
            // Matched on the exact object name MashmallowToll. Dragging is switched off so the
            // bobbing tween controls the tool, and canChangeColor is set so the coating change
            // goes ahead.
            switch (go.name)
            {
                case "MashmallowToll":
                    marshmallowTool.GetComponent<MySpriteDrag>().enabled = false;
                    canChangeColor = true;
                    DipMarshmallow(go);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 食材开始拖拽
        /// </summary>
        protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnBeginDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "MashmallowToll":
                    GuideManager.Instance.RemoveGuideMove();
                    // The start position is kept so a drag that ends without dipping puts the tool
                    // back.
                    m_dragStartPos = marshmallowTool.transform.position;
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn);
                    break;
                default:
                    break;
            }
        }

        //拖拽返回
        protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
        {
            base.OnTweenBackActionFood(spriteDrag);
        }

        /// <summary>
        /// 食材拖拽结束
        /// </summary>
        protected override void OnEndDragActionFood(MySpriteDrag spriteDrag)
        {
            switch (spriteDrag.gameObject.name)
            {
                case "MashmallowToll":
                    calculateTime = false;
                    // Snaps the tool back to the drag start and clears the drip animation.
                    marshmallowTool.transform.position = m_dragStartPos;
                    triggerAnimtation.GetComponent<DynamicAsset>().url = string.Empty;
                    triggerAnimtation.GetComponent<AnimationHelp>().enabled = false;
                    triggerAnimtation.GetComponent<AnimationHelp>().StopAnimation(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 用棉花糖浸入巧克力
        /// </summary>
        private void DipMarshmallow(GameObject go)
        {
            // Returns early once the coating has been applied.
            if (m_isDipMarshmallow) return;
            marshmallowTool.transform.eulerAngles = new Vector3(0, 0, 180);
            marshmallowTool.transform.localPosition = new Vector3(0, -0.5f, 0);
            // Bobs 0.5 units for 30 yoyo loops of 0.2 s, about 6 s, before the tool is lifted and
            // the pot leaves.
            marshmallowTool.transform.DOLocalMove(new Vector3(0, -1f, 0), 0.2f).SetLoops(30, LoopType.Yoyo).OnComplete(() =>
            {
                StartCoroutine(MoveToPosition());
                Moveout(pot, 0.8f, false, 10f);
            });
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_liquid_hit);
            string url1 = "4MarshmallowWands/8/flow/" + m_selectChocholateNum + "_1.png";
            string url2 = "4MarshmallowWands/8/flow/" + m_selectChocholateNum + "_2.png";
            string url3 = "4MarshmallowWands/8/flow/" + m_selectChocholateNum + "_3.png";
            // 动画
            mixerList.Add(url1);
            mixerList.Add(url2);
            mixerList.Add(url3);
            triggerAnimtation.GetComponent<DynamicAsset>().url = url1;
            triggerAnimtation.GetComponent<AnimationHelp>().SetAnimationList(mixerList.ToArray());
            triggerAnimtation.GetComponent<AnimationHelp>().PlayAnimation();

            // The coat swap needs canChangeColor, and the dip flag is set only past this point.
            if (canChangeColor == false) return;
            m_isDipMarshmallow = true;
            marshmallow_2.GetComponent<DynamicAsset>().url = "4MarshmallowWands/8/" + mouldIndex + "/" + "chocolate" + m_selectChocholateNum + ".png";
            marshmallow_2.SetActive(true);
            marshmallow_1.SetActive(false);
            // The coating fades in after 1.1 s over 0.6 s, and only then is dragging locked with
            // canDrag.
            Sequence s2 = DOTween.Sequence();
            s2.AppendInterval(1.1f);
            s2.Append(marshmallow_2.GetComponent<SpriteRenderer>().DOFade(1, 0.6f)).OnComplete(() =>
            {
                marshmallowTool.GetComponent<MySpriteDrag>().canDrag = false;
            });
        }

        private IEnumerator MoveToPosition()
        {
            // Waits before the lift; the sound swap runs only the first time.
            yield return new WaitForSeconds(0.4f);
            if (m_isShowMusic == false)
            {
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_hit);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_delicious);
                m_isShowMusic = true;
            }
            triggerAnimtation.GetComponent<DynamicAsset>().url = string.Empty;
            triggerAnimtation.GetComponent<AnimationHelp>().enabled = false;
            triggerAnimtation.GetComponent<AnimationHelp>().StopAnimation(true);
            // Turns the tool back upright and moves it to world position (0, 1.81, 0) in 0.3 s,
            // then ends the step.
            marshmallowTool.transform.DOLocalRotateQuaternion(Quaternion.Euler(-180, 0, 180), 0.2f);
            marshmallowTool.transform.DOMove(new Vector3(0, 1.81f, 0), 0.3f);
            StepEnd();
        }


        //点击下一步按钮
        private void nextButtonClick()
        {
              // Bound to the next button in Start.
              goStep(10);
        }
    }
}
