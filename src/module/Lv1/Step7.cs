/*
 * Assembles the sandwich: Start dresses both slices with the chosen bread shape, adds three cheese
 * layers to the bottom slice, and points a guide arrow near the top slice. Anything hovering over
 * the bottom slice calls MoveBread_up, which locks the top slice, jumps it onto the bottom one and
 * ends the step. The next button then goes to step 8.
 */
using UnityEngine;
using DG.Tweening;

namespace module.Lv1
{
    public class Step7 : StepBase
    {
        public GameObject bg;
        public GameObject Bread_down;
        public GameObject Bread_up;
        public GameObject Star;
        private bool m_isBreadReady;
        private Vector3 m_EndPos = new Vector3(0.0f, -0.3f, 0.0f);

        public int selectMold = 1;
        public int part1Color;
        public int part2Color;
        public int part3Color;

        void Start()
        {
            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "bg/bg2.png";
            }

            // selectMold and the part colors pick files by number: selectMold 1 and part1Color 3
            // give bread1.png and cheese1_3.png.
            Bread_down.GetComponent<DynamicAsset>().url = "Lv1_Step5/bread" + selectMold + ".png";
            Bread_up.GetComponent<DynamicAsset>().url = "Lv1_Step5/bread" + selectMold + ".png";
            Bread_down.transform.Find("part1").GetComponent<DynamicAsset>().url = "Lv1_Step6/cheese1_" + part1Color + ".png";
            Bread_down.transform.Find("part2").GetComponent<DynamicAsset>().url = "Lv1_Step6/cheese2_" + part2Color + ".png";
            Bread_down.transform.Find("part3").GetComponent<DynamicAsset>().url = "Lv1_Step6/cheese3_" + part3Color + ".png";

            // The handler ignores which object arrived, so any hover over the bottom slice starts
            // the drop.
            Bread_down.GetComponent<PourLogic>().OnHoverEvent += OnBreadHover;
            Bread_up.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
            Bread_up.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;

            var pos = new Vector3(Bread_up.transform.position.x - 1, Bread_up.transform.position.y - 1.5f, 0);
            GuideManager.Instance.ShowGuideArrow(pos, GuideManager.Direction.down, true, 0f);

            _nextButtonClick += nextButtonClick;
        }

        private void OnBreadHover(GameObject go)
        {
            MoveBread_up();
        }

        private void MoveBread_up()
        {
            // The flag is set before the component check, so the drop runs at most once however
            // often hover fires.
            if(m_isBreadReady)
            {
                return;
            }

            m_isBreadReady = true;

            if (Bread_up && Bread_up.GetComponent<MySpriteDrag>())
            {
                Bread_up.GetComponent<MySpriteDrag>().releaseAutoBack = false;
                // Stops tweens still running on the top slice so they cannot fight the jump below.
                Bread_up.transform.DOKill();

                Bread_up.GetComponent<MySpriteDrag>().SetDefaultRotation();
                Bread_up.GetComponent<MySpriteDrag>().SetDefaultScale();

                // 设置是否可以拖拽
                Bread_up.GetComponent<MySpriteDrag>().enabled = false;

                Sequence sequence = DOTween.Sequence();

                // One jump of height 1 over 0.5 seconds lands the top slice on the bottom slice's
                // position.
                sequence.Append(Bread_up.transform.DOJump(Bread_down.transform.position, 1, 1, 0.5f));

                sequence.AppendCallback(() =>
                  {
                      Bread_up.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                      Star.GetComponent<ParticleSystem>().Play();
                      AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bread_fall);
                      AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_oh_yeah);
                      AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);

                      StepEnd();
                  });
            }
        }

        private void nextButtonClick()
        {
             goStep(8);
        }

    }
}
