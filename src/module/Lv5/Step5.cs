/*
 * Runs the Lv5 blending step: the player chooses one of two blender prefabs, the chosen one is
 * filled with fruit sprites, and a progress bar follows the crushing. Start clones the step, shows
 * the chooser and wires its two buttons to OnClickBlender. That method can hand the click to a
 * RewardManager; otherwise it stores the choice and calls OnStart. OnStart builds the blender and
 * the cup contents. The blender's crash callbacks drive the progress bar and end the step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using spt.scr;
using System;

namespace module.Lv5
{
    /// <summary>
    /// 放料
    /// </summary>
    public class Step5 : StepBase
    {
        public GameObject bg;
        public GameObject m_blenderNode;
        Blender m_blender;
        GameObject m_cup;
        public GameObject m_progress;
        public GameObject m_ChooseBlender;
        public int m_cupIndex = 0;
        /// <summary>
        /// Fruit id chosen earlier; it is passed to the blender and sets the fruit sprites, and ids
        /// 3 and 6 get more pieces and a smaller collider.
        /// </summary>
        public int selectFruit;//protype选择水果
        void Start()
        {
            // The same clone-while-inactive pattern as the other steps, but run in Start. The copy
            // is created inactive, so its own Start waits until it is activated.
            this.gameObject.SetActive(false);
            GameObject newstep = GameObject.Instantiate(this.gameObject);
            this.gameObject.SetActive(true);
            newstep.transform.parent = this.transform.parent;
            newstep.transform.localScale = Vector3.one;
            newstep.name = this.name;
            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "Lv5/bg/bg1.png";
            }
            m_ChooseBlender.GetComponent<UIEffect>().Show();
            // Item0 and Item1 pass 0 and 1, which later pick the prefab "Prefab/Blender0" or
            // "Prefab/Blender1".
            m_ChooseBlender.transform.Find("Frame").Find("Item0").GetComponent<Button>().onClick.AddListener(() => { OnClickBlender(0); });//百搭
            m_ChooseBlender.transform.Find("Frame").Find("Item1").GetComponent<Button>().onClick.AddListener(() => { OnClickBlender(1); });//私人
            _nextButtonClick += nextButtonClick;
        }

        public void OnClickBlender(int blenderType)
        {
            RewardManager rManager = m_ChooseBlender.GetComponent<RewardManager>();
            if (rManager != null)
            {
                // A true result from Requeset makes the click stop here, so the blender is not
                // chosen on this click.
                bool requested = rManager.Requeset(m_ChooseBlender.transform.Find("Frame").Find("Item"+blenderType).gameObject, 0,true);
                Debug.Log("======request==="+ requested);
                if (requested)
                {
                    return;
                }
            }
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_great_choice);
            // The chosen index is stored before OnStart, which reads it to load and configure the
            // prefab.
            m_cupIndex = blenderType;
            m_ChooseBlender.GetComponent<UIEffect>().Disappear();
            OnStart();
        }
        // Update is called once per frame
        void Update()
        {

        }

        void OnStart()
        {
            GameObject blender = GameObject.Instantiate(Resources.Load("Prefab/" + "Blender" + m_cupIndex)) as GameObject;
            blender.transform.SetParent(m_blenderNode.transform, false);
            blender.transform.localPosition = new Vector3(0, 0, 0);
            // Index 0 is shown at 90% size; index 1 turns off m_autoWork and gets the manual
            // progress handler below.
            if(m_cupIndex==0)
                blender.transform.localScale = Vector3.one * 0.9f;
            m_blender = blender.GetComponent<Blender>();
            if (m_cupIndex == 1)
            {
                m_blender.m_autoWork = false;
            }
            // Both blenders are set to 3 crushes over 15 s.
            m_blender.m_crushNum = 3;
            m_blender.m_crushDuration = 15.0f;
            m_blender.m_blenderType = 0;
            m_blender.selectFruit = selectFruit;
            m_blender.m_pathPre = "Lv5/Lv5_Step5/";
            m_progress.SetActive(true);
			m_progress.GetComponent<Progress>().Reset();
            m_blender.onCrashBeginCallback = delegate
            {
                m_progress.GetComponent<Progress>().m_type = Progress.ProgressType.Normal;
                m_progress.GetComponent<UIEffect>().Show();
                // The bar runs to 100 over 14.8 s, 0.2 s shorter than the crush duration, so it is
                // full before the finish callback hides it.
                m_progress.GetComponent<Progress>().UpdatePercent(100, m_blender.GetComponent<Blender>().m_crushDuration-0.2f);
            };
            m_blender.GetComponent<Blender>().onCrashFinishCallback = delegate
            {
                m_progress.GetComponent<UIEffect>().Disappear();
                StepEnd();
            };
            if (m_cupIndex == 1)
            {
                m_progress.SetActive(true);
                m_progress.GetComponent<UIEffect>().Show();
                m_blender.onCrashingCallback = (int crashCount) =>
                {
                    // Example: with m_crushNum 3 and m_speed 2, finishTime is 6, so a crashCount
                    // of 3 gives 100 × 3 / 6 = 50 percent. The int product is divided by a float,
                    // so the result keeps its fraction.
                    float finishTime = m_blender.m_crushNum * m_blender.m_speed;

                    m_progress.GetComponent<Progress>().UpdateManualPercent(100 * crashCount / finishTime);
                };
            }
            m_cup = m_blender.GetComponent<Blender>().m_cup;
            // A Container is added at run time and given an empty texture list before the fruit is
            // placed in its foodRoot.
            m_cup.AddComponent<Container>();
            Container container = m_cup.GetComponent<Container>();
            container.m_foodTextureArr = new List<string>();
            // Example: selectFruit 6 gives 25 pieces, while other ids give 10.
            int bowl_fruit_max = 10;
			if (selectFruit == 3 || selectFruit == 6) {
				bowl_fruit_max = 25;
			}
            for (int i = 0; i < bowl_fruit_max; ++i)
            {
				string prefabstr = "Prefab/" + "bowl_fruit" ;
                Debug.Log(prefabstr);
                GameObject g_fruit = GameObject.Instantiate(Resources.Load(prefabstr)) as GameObject;

                int pngIndex = UnityEngine.Random.Range(1, 3);
                g_fruit.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step3/" + selectFruit + "_" + pngIndex + ".png";
                if (pngIndex == 2)
                {
                    g_fruit.transform.Find("Triggle").GetComponent<CircleCollider2D>().offset = new Vector2(-0.36f, 0);
                }
                if ((selectFruit == 3 || selectFruit == 6)) {
                    g_fruit.transform.Find ("Triggle").GetComponent<CircleCollider2D> ().radius = 0.2f;
                }


                g_fruit.transform.SetParent(container.foodRoot.transform, false);
                g_fruit.transform.localPosition = new Vector3(0, 1f, 0);
                // Random.Range(5, 10) returns 5 to 9, so the tilt is 5×2−20 = −10 up to 9×2−20 =
                // −2 degrees.
                g_fruit.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(5, 10) * 2 - 20));
                g_fruit.GetComponent<SpriteRenderer>().sortingOrder = 5;
            }

        }

        private void nextButtonClick()
        {
			// Moves on to step 55, which pours the blended juice, and then removes this instance.
			goStep (55);
            GameObject.Destroy(this.gameObject);
        }


    }
}
