/*
 * Stamps a sticker sprite at the mouse each time this object's collider is clicked, keeping at
 * most maxCount stickers as children and removing the oldest when full.
 */
using UnityEngine;
using DG.Tweening;

namespace icecreamrolls
{
    public class DrawSticker : MonoBehaviour
    {
        public int displayIndex = 0;
        public string resourcePath;
        public string prefabName;
        public int maxCount = 20;
        public bool drawEnable = true;

        void Start()
        {
        }

        /// <summary>
        /// Unity calls this on a click over this object's collider; clicks over UI, or with
        /// drawEnable off, add nothing.
        /// </summary>
        public void OnMouseDown()
        {
            if (enabled && !InputUtil.CheckMouseOnUI())
            {
                if (drawEnable)
                    AddSticker();
            }
        }

        void AddSticker()
        {
            if (displayIndex < 0)
                return;

            if (transform.childCount >= maxCount)
            {
                // The first child is the oldest sticker, since new ones are appended last.
                Destroy(transform.GetChild(0).gameObject);
            }

            Transform prefab = Resources.Load<Transform>(prefabName);

            Transform sticker = Instantiate(prefab);
            sticker.parent = transform;

            sticker.localScale = Vector3.zero;
            // Grows from zero to full size over half a second.
            sticker.DOScale(Vector3.one, 0.5f);


            var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos.z = -1f;
            sticker.position = pos;
            sticker.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
            // The sprite path is resourcePath followed by the index, so index 4 appends "4".
            sticker.GetComponent<SpriteRenderer>().sprite = SpriteLoader.LoadSprite(resourcePath + displayIndex);
        }

        public void Clear()
        {
            // Destroy takes effect after the frame, so childCount stays fixed through this loop
            // and every child is reached.
            for (int i = 0; i < transform.childCount; i++)
            {
                var childTransform = transform.GetChild(i);
                Destroy(childTransform.gameObject);
            }
        }
    }
}
