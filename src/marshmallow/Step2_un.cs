/*
 * Runs a two-stage drag step. First the marshmallow object ms is dropped on the bowl, which then
 * slides away. Only after that does dropping ms on the mould fade in the flow and sugar sprites
 * and end the step. m_isStep1Fish carries the first stage's completion to the mould hover handler,
 * so the bowl must be visited before the mould.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace marshmallow
{
    public class Step2_un : StepBase
    {
        public int selectMold;

        public GameObject bowl;
        public GameObject ms;
        public GameObject mould;
        public GameObject flow;
        public GameObject sugar;

        bool m_isPanintSugarinish;
        bool m_isStep1Fish;



        void Start()
        {
            _nextButtonClick += nextButtonClick;

            if (bowl)
            {
                bowl.GetComponent<PourLogic>().OnHoverEvent += OnBowlHover;
                Movein(bowl, 0.8f, 10f);
                
            }
            if (ms && ms.GetComponent<MySpriteDrag>())
            {
                ms.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                ms.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                ms.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

                Movein(ms, 0.8f, 10f);
                // Once ms has moved in, a finger guide points from it to the bowl; m_Step1 removes
                // that guide.
                _moveinEndAction = () =>
                {
                    GuideManager.Instance.ShowGuideMove (ms.transform.position, bowl.transform.position, true, 0);

                };
            }

            if (mould)
            {
                // The mould sprite is picked by selectMold, e.g. 3 loads
                // 4MarshmallowWands/1/3.png, so selectMold must be set before Start runs.
                mould.GetComponent<DynamicAsset>().url = "4MarshmallowWands/1/" + selectMold + ".png";

                mould.GetComponent<PourLogic>().OnHoverEvent += OnMouldHover;

            }
        }




        void OnBowlHover(GameObject go)
        {
            switch (go.name)
            {
                case "ms":
                    StartCoroutine(m_Step1());
                    break;

            }
        }

        void OnMouldHover(GameObject go)
        {
            switch (go.name)
            {
                case "ms":
                    // Hovering the mould before the bowl stage has finished does nothing.
                    if (m_isStep1Fish)
                    {
                        StartCoroutine(ShakeMs());
                    }
                    break;
            }
        }
        IEnumerator ShakeMs()
        {
            yield return new WaitForSeconds(1.1f);
            flow.GetComponent<SpriteRenderer>().DOFade(1, 1.2f).OnComplete(() =>
            {
                flow.SetActive(false);
                ms.GetComponent<MySpriteDrag>().canDrag = false;
                // After flow has faded in and been hidden, ms is locked and slid out of view, then
                // marked finished in the menu and destroyed.
                ms.transform.DOMove(new Vector3(100, 0, 0), 1f).SetEase(Ease.OutCubic).OnComplete(() =>
                {
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.icingsugar50g);
                    }
                    Destroy(ms);
                });
            });
            // This fade runs alongside the flow sequence, so StepEnd fires 2 s after the wait,
            // about 0.2 s before ms is destroyed at 1.2 + 1 s.
            sugar.GetComponent<SpriteRenderer>().DOFade(1, 2).OnComplete(() =>
            {
                StepEnd();
            });
        }




        IEnumerator m_Step1()
        {


            yield return new WaitForSeconds(1.1f);
            Moveout(bowl, 0.8f);
            m_isStep1Fish = true;
            GuideManager.Instance.RemoveGuide("finger_move");
        }






        void nextButtonClick()
        {
            goStep(3);
        }
    }
}
