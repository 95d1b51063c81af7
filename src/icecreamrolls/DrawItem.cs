/*
 * Drops a sticker at the press point when this object's collider is pressed, the component is
 * enabled, the pointer is not over UI, and displayIndex is at least 1. Each sticker is an instance
 * of the prefab named by prefabName, placed under container. It grows from zero to full scale in
 * 0.5 s, turns to a random angle, and takes sprite resourcePath + displayIndex, after which the
 * container restacks depth. Stickers are kept oldest first, and at maxCount the oldest is
 * destroyed before a new one is added. OnClick fires after each drop, and ClearAll removes them
 * all.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace icecreamrolls
{
    public class DrawItem : MonoBehaviour
    {
        public int displayIndex;
        public string resourcePath;
        public string prefabName;
        public Transform container;
        public int maxCount = 20;
        private List<Transform> dropItems = new List<Transform>();

        public event Action OnClick;

        // Use this for initialization
        void Start()
        {

        }

        public void OnMouseDown()
        {
            // A disabled component ignores presses.
            if (base.enabled == false) return;
            if (!InputUtil.CheckMouseOnUI())
            {
                AddSticker();
            }
        }
        private void AddSticker()
        {
            if (displayIndex <= 0)
            {
                return;
            }
            // With maxCount 20 the 21st press destroys the oldest sticker first, so at most 20
            // stay in the scene.
            if (dropItems.Count >= maxCount)
            {
                removeFrontItem();
            }
            // The prefab must have a SpriteRenderer, which the lines below set up.
            var prefab = Resources.Load<Transform>(prefabName);
            Transform sticker = GameObject.Instantiate<Transform>(prefab);
            sticker.parent = container;
            sticker.localScale = Vector3.zero;
            sticker.GetComponent<SpriteRenderer>().sortingOrder = 10;
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The sticker takes the container's z, so the restack below orders depth by child
            // index.
            pos.z = container.position.z;
            sticker.position = pos;
            sticker.DOScale(Vector3.one, 0.5f);
            dropItems.Add(sticker);
            sticker.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
            // displayIndex is appended straight to resourcePath with no separator inserted between
            // them.
            sticker.GetComponent<SpriteRenderer>().sprite = SpriteLoader.LoadSprite(resourcePath + displayIndex);
            container.GetComponent<DecorationContainer>().RefreshChildZPosition();
            if (OnClick != null)
                OnClick();
        }
        /// <summary>
        /// The front of the list is the oldest sticker, since new ones are appended.
        /// </summary>
        private void removeFrontItem()
        {
            Transform trans = dropItems[0];
            dropItems.RemoveAt(0);
            GameObject.Destroy(trans.gameObject);
        }

        /// <summary>
        /// Destroys every tracked sticker and empties the list, so the cap count starts again from
        /// zero.
        /// </summary>
        public void ClearAll()
        {
            foreach (Transform item in dropItems)
            {
                GameObject.Destroy(item.gameObject);
            }
            dropItems.RemoveAll((item) => { return true; });
        }
    }
}
