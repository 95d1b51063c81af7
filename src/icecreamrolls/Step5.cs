/*
 * Runs the step where five ice cream rolls are dragged into a container. Start loads each
 * draggable roll's image and tag from the shared game data, hooks the drag-start handler, and
 * shows a drag hint at the third roll. When the container logic reports a hovered roll,
 * enterIceRoll hides it, and beginEnterIceRoll fills the next container slot with the same
 * flavour. showStar ends the step once five slots are filled. The next button then moves on to
 * step 6.
 */
namespace icecreamrolls
{
	using UnityEngine;
	using UnityEngine.UI;
    using System.Collections.Generic;
    using DG.Tweening;

    public class Step5 : StepBase
    {
        public IceScrollGameData m_rollData;

        public List<GameObject> m_iceRolls = new List<GameObject>();

        public List<GameObject> m_dragIceRolls = new List<GameObject>();

        public List<GameObject> m_stars = new List<GameObject>();

        public IceRollLogic m_iceRollLogic;

        public GameObject m_starParticle;

        private int m_count;

        void Start()
        {
            // The loop reads indexes 0 to 4 of m_dragIceRolls and m_rollData.m_iceList, so both
            // must hold at least five entries.
            for (int i = 0; i < 5; i++)
            {
                Debug.Log(m_rollData.m_iceList[0] + m_rollData.m_iceList[1] + m_rollData.m_iceList[2] + m_rollData.m_iceList[3] + m_rollData.m_iceList[4]);

                m_dragIceRolls[i].GetComponent<DynamicAsset>().url = "cream/rolls" + m_rollData.m_iceList[i] + ".png";
                // The tag carries the flavour to enterIceRoll, which reads it back when the roll
                // is dropped.
                m_dragIceRolls[i].GetComponent<BaseObject>().tag = m_rollData.m_iceList[i];
                m_dragIceRolls[i].GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
            }

            m_iceRollLogic.OnHoverEvent += enterIceRoll;

            _nextButtonClick += nextBtnClick;
            GuideManager.Instance.ShowGuideMove(m_dragIceRolls[2].transform.position, new Vector3(1f, -2.2f, 0), true, 0f);
        }

        protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnBeginDragActionFood(spriteDrag);
            print("－－－－－－－－托");

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn, 1f, 0f);

            // Any drag start removes the move hint, whichever roll is dragged.
            GuideManager.Instance.RemoveGuideMove(-1);
        }

        void nextBtnClick()
        {
            goStep(6);
        }

        void enterIceRoll(GameObject go)
        {
            print("----盒子-----");
            // Objects without a BaseObject are ignored, so no slot is filled and no sound plays.
            if (go.GetComponent<BaseObject>())
            {
                beginEnterIceRoll(go.GetComponent<BaseObject>().tag);

                go.SetActive(false);

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bread_fall, 1f, 0);

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_1(), 1f, 0);
            }
        }

        void beginEnterIceRoll(int tag)
        {
            // Slots fill in list order, and m_count is the next free index, so m_iceRolls needs a
            // slot for every accepted drop.
            m_iceRolls[m_count].SetActive(true);
            m_iceRolls[m_count].GetComponent<DynamicAsset>().url = "cream/" + tag + ".png";
            m_count++;

            showStar();
        }

        void showStar()
        {
            m_starParticle.GetComponent<Particle2DSystem>().Play();

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling, 1f, 0);

            // This check runs after every drop, so the fifth drop ends the step.
            if (m_count == 5)
            {
                StepEnd();
            }
        }
    }
}
