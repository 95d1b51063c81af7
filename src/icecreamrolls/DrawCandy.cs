/*
 * Drops a candy sprite at the press point when this object's collider is pressed, the component is
 * enabled, the pointer is not over UI, and candyIndex is at least 1. Each candy is a "Candy"
 * prefab under container. It grows from zero to full scale in 0.5 s, turns to a random angle, and
 * shows sprite decorations/candy/<candyIndex>, after which the container restacks depth. Candies
 * are kept oldest first, and at maxCount the oldest is destroyed before a new one is added.
 * OnClick fires after each drop, and ClearAll destroys every candy still kept.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace icecreamrolls
{
    public class DrawCandy : MonoBehaviour
    {
        public int candyIndex;
        public Transform container;
        public int maxCount = 20;
        private List<Transform> dropItems = new List<Transform>();

        public event Action OnClick;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnMouseDown()
        {
            // A disabled component ignores presses.
            if (base.enabled == false) return;
            if (!InputUtil.CheckMouseOnUI())
            {
                AddCandy();
            }
        }
        private void AddCandy()
        {
            if (candyIndex <= 0)
            {
                return;
            }

            // With maxCount 20 the list never holds more than 20: the 21st press destroys the
            // first candy before adding its own.
            if (dropItems.Count >= maxCount)
            {
                removeFrontItem();
            }

            var prefabCandy = Resources.Load<Transform>("Candy");
            Transform candy = GameObject.Instantiate<Transform>(prefabCandy);
            candy.parent = container;
            candy.localScale = Vector3.zero;
            candy.GetComponent<SpriteRenderer>().sortingOrder = 10;
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // The candy takes the container's z, so RefreshChildZPosition then sets depth by child
            // order.
            pos.z = container.position.z;
            candy.position = pos;
            candy.DOScale(Vector3.one, 0.5f);
            dropItems.Add(candy);
            // The int overload of Random.Range gives whole degrees from 0 to 359.
            candy.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
            candy.GetComponent<SpriteRenderer>().sprite = SpriteLoader.LoadSprite("decorations/candy/" + candyIndex);
            container.GetComponent<DecorationContainer>().RefreshChildZPosition();
            if (OnClick != null)
                OnClick();
        }
        /// <summary>
        /// The front of the list is the oldest candy, since new ones are appended.
        /// </summary>
        private void removeFrontItem()
        {
            Transform trans = dropItems[0];
            dropItems.RemoveAt(0);
            GameObject.Destroy(trans.gameObject);
        }

        /// <summary>
        /// Destroys every tracked candy and empties the list, so the cap count starts again from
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
