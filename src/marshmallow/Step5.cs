/*
 * Runs a pouring step in which the player scoops mixture from the bowl with a spoon and pours it
 * into the four slots of the chosen mould. A hover from the bowl's PourLogic loads the spoon, and
 * a hover from each slot's MixLogic starts PourMix. PourMix plays DOTween sequences that tip the
 * spoon, return it to its origin, reveal the slot's mixture and fade in its marshmallow sprite.
 * The flags isMixOnSpoon and isPourMix gate scooping and pouring, and m_hoverCount counts finished
 * pours. Mould and colour come in from the previous step and are passed on to Step6.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


namespace marshmallow
{
    /// <summary>
    /// Like Step4_un, this step builds on StepBase; seletMix and mouldIndex must be set before
    /// Start, which uses both right away.
    /// </summary>
    public class Step5 : StepBase
    {
        /// <summary>
        /// Colour index written by Step4_un; it picks the spoon, slot and bowl sprite paths.
        /// </summary>
        public int seletMix;
        public int mouldIndex;//刚才选择的是哪个模具 3/4/5

        public GameObject spoon;//勺子
        public GameObject bowl;//碗
        public GameObject spoon_mixture;//勺子上的混合物

        public GameObject m_particle;

        /// <summary>
        /// Keeps the end-of-step work in Update from repeating every frame after the fourth pour.
        /// </summary>
        private bool m_showParticle = false;

        GameObject target1;
        GameObject target2;
        GameObject target3;
        GameObject target4;
        
        GameObject front1;//用来隐藏加倒上去的混合物
        GameObject front2;
        GameObject front3;
        GameObject front4;

        GameObject marsh1;//加倒上去一次棉花糖渐变一次
        GameObject marsh2;//加倒上去一次棉花糖渐变一次
        GameObject marsh3;//加倒上去一次棉花糖渐变一次
        GameObject marsh4;//加倒上去一次棉花糖渐变一次
        
        /// <summary>
        /// Indexed from 1 by mouldIndex, so mouldIndex 1 picks the first entry; a value of 0, or
        /// one past the list's end, throws.
        /// </summary>
        public List<GameObject> mouldLists;
        GameObject m_Mould;

        /// <summary>
        /// Its position, read once in Start, is where the spoon returns after each pour.
        /// </summary>
        public GameObject origin;
        private Vector3 originPos;

        /// <summary>
        /// Raised by one for each finished pour in PourMix; the step ends when it equals 4.
        /// </summary>
        private int m_hoverCount = 0;


        private bool isMixOnSpoon;//勺子上的是否已经有混合物

        private bool isPourMix;//判断现在是否有倒混合物勺子动画进行中
        private bool isPourMixFinish;

        /// <summary>
        /// Limits the scoop sound to once per load; PourMix clears it, so the next scoop sounds
        /// again.
        /// </summary>
        private bool m_isShowSpoonMixtureSound = false;

        void Start()
        {
            //获取选择哪个模具
            m_Mould = mouldLists[mouldIndex - 1];
            Debug.Log("m_Mould.name-----------" + m_Mould.name);
            m_Mould.SetActive(true);

            originPos = origin.transform.position;
            _nextButtonClick += nextButtonClick;
            // The spoon handlers are attached only if it has a MySpriteDrag, and the bowl block
            // likewise needs a bowl.
            if (spoon && spoon.GetComponent<MySpriteDrag>())
            {
                spoon.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                spoon.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                spoon.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

                //勺子飞入
                Movein(spoon, 0.8f, 10);
            }
            if (bowl)
            {
                // The bowl shows the last mixing stage from Step4_un, built from the same colour
                // index.
                bowl.GetComponent<Container>().m_subfrontTexture = "4MarshmallowWands/5/mixture"+seletMix+"_4.png";
                print("_______________-----");
                bowl.GetComponent<PourLogic>().OnHoverEvent += OnBowlHover;
                //碗飞入
                Movein(bowl, 0.8f, 10);

                _moveinEndAction = () => {
                    GuideManager.Instance.ShowGuideMove(spoon.transform.position,bowl.transform.position,true);
                };
            }

            // Each mould needs children target1 to target4, each with a MixLogic and children
            // frontN and marshN; a Find that returns null makes .gameObject throw.
            target1 = m_Mould.transform.Find("target1").gameObject;
            target2 = m_Mould.transform.Find("target2").gameObject;
            target3 = m_Mould.transform.Find("target3").gameObject;
            target4 = m_Mould.transform.Find("target4").gameObject;
            target1.GetComponent<MixLogic>().OnHoverEvent += OnSpoonHover1;
            target2.GetComponent<MixLogic>().OnHoverEvent += OnSpoonHover2;
            target3.GetComponent<MixLogic>().OnHoverEvent += OnSpoonHover3;
            target4.GetComponent<MixLogic>().OnHoverEvent += OnSpoonHover4;
            
            // The front and marsh sprites of every slot load the same spoon_mixture image for the
            // colour.
            front1 = target1.transform.Find("front1").gameObject;
            front1.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture"+seletMix+".png";
            front2 = target2.transform.Find("front2").gameObject;
            front2.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture"+seletMix+".png";
            front3 = target3.transform.Find("front3").gameObject;
            front3.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture"+seletMix+".png";
            front4 = target4.transform.Find("front4").gameObject;
            front4.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture"+seletMix+".png";

            marsh1 = target1.transform.Find("marsh1").gameObject;
            marsh1.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture"+seletMix+".png";
            marsh2 = target2.transform.Find("marsh2").gameObject;
            marsh2.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture"+seletMix+".png";
            marsh3 = target3.transform.Find("marsh3").gameObject;
            marsh3.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture"+seletMix+".png";
            marsh4 = target4.transform.Find("marsh4").gameObject;
            marsh4.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture"+seletMix+".png";
            //下一步传参数
            transform.parent.Find("Step6").GetComponent<Step6>().mouldIndex = mouldIndex;
            transform.parent.Find("Step6").GetComponent<Step6>().seletMix = seletMix;
        }

        void Update()
        {
            // Checked every frame. After four pours, the step ends, the spoon and bowl move out and
            // the particle and sound play, once.
            if (m_hoverCount == 4 && !m_showParticle)
            {
                StepEnd();
                StartCoroutine(DelayMoveOut());
                if (!m_showParticle)
                {
                    m_particle.GetComponent<Particle2DSystem>().Play();
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_loading1);
                    m_showParticle = true;
                }
            }
        }


        /// <summary>
        /// Waits 0.85 s, so the particle and sound started in Update come before the spoon and bowl
        /// fly out.
        /// </summary>
        IEnumerator DelayMoveOut()
        {
            yield return new WaitForSeconds(0.85f);
            Moveout(spoon, 0.8f, false, -10);
            Moveout(bowl, 0.8f, false, 10);
        }

        /// <summary>
        /// Once the spoon has tweened back, it may be dragged again.
        /// </summary>
        protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
        {
            base.OnTweenBackActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "spoon":
                    spoon.GetComponent<MySpriteDrag>().canDrag = true;
                    break;
            }
        }
        /// <summary>
        /// A loaded spoon released anywhere is moved to local (1.5, 2.5) in 0.2 s; an empty one
        /// gets only the base handling.
        /// </summary>
        protected override void OnEndDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnEndDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "spoon":
                    if (isMixOnSpoon)
                    {
                        spoon.transform.DOLocalMove(new Vector3(1.5f, 2.5f, 0f), 0.2f);
                    }
                    break;
            }
        }


        /// <summary>
        /// Each hover on the bowl loads the spoon. releaseAutoBack is turned off here and turned
        /// back on only after a pour returns the spoon to originPos.
        /// </summary>
        void OnBowlHover(GameObject go)
        {
            switch (go.name)
            {
                case "spoon":
                    isMixOnSpoon = true;
                    spoon_mixture.GetComponent<DynamicAsset>().url = "4MarshmallowWands/6/spoon_mixture" + seletMix + ".png";
                    spoon_mixture.SetActive(true);
                    spoon.GetComponent<MySpriteDrag>().releaseAutoBack = false;
                    GuideManager.Instance.RemoveGuide("finger_move");
                    if (!m_isShowSpoonMixtureSound)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_spoon_icecream);
                        m_isShowSpoonMixtureSound = true;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only a loaded spoon pours; hovers by other objects, or by an empty spoon, are ignored.
        /// The other three handlers do the same for their own slots.
        /// </summary>
        void OnSpoonHover1(GameObject go)
        {
            switch (go.name)
            {
                case "spoon":
                    if (!isMixOnSpoon)
                    {
                        return;
                    }
                    PourMix(go, 1);
                    break;
                default:
                    break;
            }
        }

        void OnSpoonHover2(GameObject go)
        {
            switch (go.name)
            {
                case "spoon":
                    if (!isMixOnSpoon)
                    {
                        return;
                    }
                    PourMix(go, 2);
                    break;
                default:
                    break;
            }
        }

        void OnSpoonHover3(GameObject go)
        {
            switch (go.name)
            {
                case "spoon":
                    if (!isMixOnSpoon)
                    {
                        return;
                    }
                    PourMix(go, 3);
                    break;
                default:
                    break;
            }
        }

        void OnSpoonHover4(GameObject go)
        {
            switch (go.name)
            {
                case "spoon":
                    if (!isMixOnSpoon)
                    {
                        return;
                    }
                    PourMix(go, 4);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// index must be 1 to 4. Any other value leaves front null and the tweens below throw.
        /// </summary>
        void PourMix(GameObject go, int index = 1)
        {
            // The slot index picks the matching front and marsh pair found in Start.
            GameObject front = null;
            GameObject marsh = null;
            if (index == 1)
            {
                front = front1;
                marsh = marsh1;
            }
            else if (index == 2)
            {
                front = front2;
                marsh = marsh2;
            }
            else if (index == 3)
            {
                front = front3;
                marsh = marsh3;
            }
            else if (index == 4)
            {
                front = front4;
                marsh = marsh4;
            }

            // Only one pour runs at a time. The flag is cleared in the spoon-return callback about
            // 2.5 s in, so a second slot can start while the first slot's 4 s front fade is still
            // running.
            if (isPourMix)
            {
                return;
            }
            m_isShowSpoonMixtureSound = false;
            isPourMix = true;

            // Drag is off while the spoon tips. canDrag comes back when the spoon reaches
            // originPos, but the component itself is re-enabled only when the marsh fade ends,
            // about 7 s in.
            spoon.GetComponent<MySpriteDrag>().canDrag = false;
            spoon.GetComponent<MySpriteDrag>().enabled = false;
            Sequence seq = DOTween.Sequence();
            // Timeline: a 0.2 s delay, a 1 s jump 0.3 units up, a 0.5 s tilt of 15 degrees about
            // the local y axis, then a 0.8 s fade of the spoon's mixture.
            seq.Append(spoon.transform.DOJump(spoon.transform.position + new Vector3(0, 0.3f, 0), 1f, 1, 1f)).SetDelay(0.2f);
            seq.Append(spoon.gameObject.transform.DORotate(new Vector3(0, 15, 0), 0.5f, RotateMode.LocalAxisAdd));
            // Once the spoon is empty it goes back to its place and may be dragged again; the slot
            // is counted after the 4 s front fade.
            seq.Append(spoon_mixture.GetComponent<SpriteRenderer>().DOFade(0, 0.8f)).AppendCallback(() =>
            {
                spoon.GetComponent<MySpriteDrag>().dragChangeRotate = 60f;
                spoon.transform.DOMove(originPos, 0.4f).OnComplete(() =>
                {
                    spoon.GetComponent<MySpriteDrag>().releaseAutoBack = true;
                    spoon.GetComponent<MySpriteDrag>().canDrag = true;
                });
                spoon.transform.rotation = Quaternion.Euler(0, 0, -30);
                isMixOnSpoon = false;
                spoon_mixture.SetActive(false);
                spoon_mixture.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
                isPourMix = false;
            });
            // The front fade runs from about 2.5 s to 6.5 s; when it completes, the pour is
            // counted, and 0.6 s later the slot's BoxCollider2D is turned off.
            seq.Append(front.GetComponent<SpriteRenderer>().DOFade(0, 4f)).OnComplete(() =>
            {

                spoon.GetComponent<MySpriteDrag>().dragChangeRotate = 60f;
                spoon.transform.DOMove(originPos, 0.4f);
                spoon.transform.rotation = Quaternion.Euler(0, 0, -30);
                spoon.GetComponent<SpriteRenderer>().sortingLayerName = defaultsortingLayerName;
                isMixOnSpoon = false;
                spoon_mixture.SetActive(false);
                spoon_mixture.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
                m_hoverCount += 1;
                isPourMix = false;
                StartCoroutine(CancelCollider(front.transform.parent.gameObject));
                front = null;
                marsh = null;
            });

            // Runs apart from seq: at 2 s the front appears with two sound effects, and the marsh
            // sprite fades in over 5 s.
            Sequence seq2 = DOTween.Sequence();
            seq2.AppendInterval(2f).OnComplete(() =>
            {
                front.SetActive(true);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_pouring_sauce);
                marsh.GetComponent<SpriteRenderer>().DOFade(1, 5f).OnComplete(() =>
                {
                    spoon.GetComponent<MySpriteDrag>().enabled = true;
                });
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_1());
            });


        }

        /// <summary>
        /// Disables the collider only if the object has a BoxCollider2D; objects without one are
        /// left alone.
        /// </summary>
        IEnumerator CancelCollider(GameObject go)
        {
            yield return new WaitForSeconds(0.6f);
            if (go.GetComponent<BoxCollider2D>())
            {
                go.GetComponent<BoxCollider2D>().enabled = false;
            }
        }

        /// <summary>
        /// The next button hands over to step 6.
        /// </summary>
        void nextButtonClick()
        {
            goStep(6);
        }
    }
}
