/*
 * Lets the player slice a fruit by holding the mouse button over its BoxCollider2D. A cut spawns
 * two halves flung left and right plus a splash image, plays sounds, reports the cut to the parent
 * Step3 and destroys the fruit. Start loads the three prefabs and points their DynamicAsset urls
 * at images named after this object. A fruit that falls below y = -6 while the button is up is
 * destroyed.
 */
using UnityEngine;

namespace module.Lv5
{
    public class CutFruits : MonoBehaviour
    {
        public GameObject obj1;
        public GameObject obj2;

        public GameObject wz;

        private BoxCollider2D fruitCollider;

        private GameObject scores;

        /// <summary>
        /// Index 0 is left and index 1 is right, so Update sends obj1 right and obj2 left.
        /// </summary>
        Vector2[] directions = new Vector2[] { Vector2.left, Vector2.right };

        // Use this for initialization
        void Start()
        {

            fruitCollider = GetComponent<BoxCollider2D>();

            obj1 = Resources.Load("Prefab/fruit_cut1") as GameObject;
            // The url is set on the loaded prefab before instantiation, so the clones carry it. An
            // object named "apple" gets "Lv5/Lv5_Step3/apple_1.png".
            obj1.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step3/" + this.name + "_1.png";
            obj2 = Resources.Load("Prefab/fruit_cut2") as GameObject;
            obj2.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step3/" + this.name + "_2.png";

            wz = Resources.Load("Prefab/fruit_wz") as GameObject;
            wz.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step3/" + this.name + "_s.png";

        }

        /// <summary>
        /// 实例化切开后的水果
        /// </summary>
        /// <param name="obj">GameObject类型</param>
        /// <param name="index">方向（左或右）</param>
        private void CreateHalf(GameObject obj, int index)
        {
            // The clone gets a random tilt of -30 to 30 degrees and replaces the parameter.
            obj = Instantiate(obj, transform.position, Quaternion.AngleAxis(Random.Range(-30f, 30f), Vector3.back));
            Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
            float speed = Random.Range(2f, 4f);
            body.velocity = directions[index] * speed;
            // The halves disappear after 2 s and the splash after 1 s.
            Destroy(obj, 2);
        }

        //实例化切开之后的图片显示。
        private void Createwz()
        {
            if (null == wz) return;
            GameObject objwz = Instantiate(wz, transform.position, Quaternion.AngleAxis(Random.Range(-30f, 30f), Vector3.back));
            Destroy(objwz, 1);
        }

        // Update is called once per frame
        void Update()
        {
            // GetMouseButton is true on every frame while the button is held, so dragging across a
            // fruit cuts it.
            if (Input.GetMouseButton(0))
            {
                if (fruitCollider.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
                {
                    CreateHalf(obj1, 1);
                    CreateHalf(obj2, 0);
                    Createwz();

                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Knife_cutting);

                    // A scream plays only once the parent's timer reaches 4, then the timer resets
                    // to 0. The integer Range excludes 3, so 1 and 2 are equally likely.
                    if (transform.parent.GetComponent<Step3>().tempNinjaAudioTime >= 4f)
                    {
                        int ninjaIndex = UnityEngine.Random.Range(1, 3);

                        if (ninjaIndex == 1)
                        {
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Ninja_scream1);
                        }
                        else
                        {
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Ninja_scream2);
                        }
                        transform.parent.GetComponent<Step3>().tempNinjaAudioTime = 0;
                    }

                    transform.parent.GetComponent<Step3>().AddCutFruitCout();
                    Destroy(gameObject);
                }

            }
            else
            {
                // The off-screen check runs only on frames when the button is up.
                if (transform.position.y <= -6)
                {
                    Destroy(gameObject);
                }

            }

        }

    }
}
