/*
 * Spawns falling sprinkle objects at the mouse when the player clicks on this object and tracks
 * them until they are destroyed. Setting displayIndex loads that variant's sprites. Once an index
 * is chosen, Update calls generateDropItem on each left click outside the UI. Each spawned
 * DropItem gets this object's polygon collider as its landing area and reports back through
 * OnDestory, which keeps the list current. RefreshSprinkleArea rebuilds that collider, and
 * ClearAll removes every tracked sprinkle.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace icecreamrolls
{
    public class DrawSprinkle : MonoBehaviour
    {
        public int generateCount = 10;

        public Transform dropSprinklePrefab;

        private List<Transform> dropSprinkles = new List<Transform>();

        private SpriteRenderer renderDisplay;

        private List<Sprite> dropSprinkleSprites = new List<Sprite>();

        /// <summary>
        /// Number of sprite frames per sprinkle variant, indexed by displayIndex - 1, so valid
        /// indices run from 1 to 12; for example index 5 loads sprinkleCount[4] = 1 sprite.
        /// </summary>
        private int[] sprinkleCount = { 2, 2, 2, 3, 1, 1, 2, 3, 2, 2,5,2 };

        /// <summary>
        /// 当放置洒屑成功的时候触发
        /// </summary>
        public event System.Action OnClick;

        private int _displayIndex;

        /// <summary>
        /// 装饰显示的索引
        /// </summary>
        public int displayIndex
        {
            get { return _displayIndex; }
            // Reloads sprites only when the value actually changes, so setting the same index
            // again keeps the current list.
            set
            {
                if (_displayIndex != value)
                {
                    _displayIndex = value;
                    loadSprinkleSprite();
                }
            }
        }

        void Start()
        {
            if (renderDisplay == null)
            {
                renderDisplay = GetComponent<SpriteRenderer>();
            }

            if (col == null)
            {
                col = GetComponent<PolygonCollider2D>();
            }
        }

        /// <summary>
        /// 洒屑美术资源路径前缀
        /// </summary>
        /// <returns></returns>
        private string getSprinkleUrl()
        {
            // For index 3 this gives decorations/sprinkles/sprinkle3_, to which loadSprinkleSprite
            // appends 1, 2 and so on.
            return "decorations/sprinkles/sprinkle" + _displayIndex + "_";
        }

        /// <summary>
        /// 载入洒屑纹理
        /// </summary>
        private void loadSprinkleSprite()
        {
            // Clears the previous variant first so sprites from two indices never mix.
            dropSprinkleSprites.RemoveAll(spr => true);
            // An index of 0 or below means no sprinkle is chosen, so there is nothing to load.
            if (_displayIndex <= 0)
                return;
            for (int i = 0; i < sprinkleCount[_displayIndex - 1]; i++)
            {
                string url = getSprinkleUrl() + (i + 1);
                Sprite sprite = SpriteLoader.LoadSprite(url);
                dropSprinkleSprites.Add(sprite);
            }
        }

        /// <summary>
        /// 生成甜筒表面装饰
        /// </summary>
        private void generateDropItem()
        {
            Transform parent = container;

            for (int i = 0; i < generateCount; i++)
            {
                var dropItem = Instantiate(dropSprinklePrefab);
                dropItem.parent = parent;
                // Every item starts from the same mouse point; only x is spread by up to half a
                // unit each way, and z matches the container so the item sorts with the other
                // decorations.
                var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                pos.z = parent.position.z;

                pos.x = UnityEngine.Random.Range(-0.5f, 0.5f) + pos.x;
                dropItem.position = pos;

                DropItem dropItemComponent = dropItem.GetComponent<DropItem>();
                // DropItem stops falling when it enters a collider with this collider's name, and
                // calls back here if it is destroyed after its lifetime so it leaves the list.
                dropItemComponent.triggerCollider = col;
                dropItemComponent.OnDestory += this.onDropItemDestory;

                dropItem.localScale = Vector3.one;

                dropItem.GetComponent<SpriteRenderer>().sortingOrder = 10;

                // With no sprites loaded the prefab's own sprite stays.
                if (dropSprinkleSprites.Count > 0)
                {
                    dropItem.GetComponent<SpriteRenderer>().sprite =
                        dropSprinkleSprites[UnityEngine.Random.Range(0, dropSprinkleSprites.Count)];
                }
                dropSprinkles.Add(dropItem);

            }

            // Runs once after all items are added so the container can reorder the new children's
            // depth.
            container.GetComponent<DecorationContainer>().RefreshChildZPosition();

            if (OnClick != null) OnClick();
        }

        /// <summary>
        /// 当洒屑被删除时触发
        /// </summary>
        /// <param name="go">洒屑GameObject对象</param>
        private void onDropItemDestory(GameObject go)
        {
            dropSprinkles.Remove(go.transform);
        }

        /// <summary>
        /// 清理所有洒屑
        /// </summary>
        public void ClearAll()
        {
            // Destroy does not raise OnDestory, so the list has to be emptied here by hand.
            foreach (var dropItem in dropSprinkles)
                Destroy(dropItem.gameObject);

            dropSprinkles.RemoveAll( dropItem=> true);
        }

        /// <summary>
        /// 刷新装饰区域
        /// </summary>
        public void RefreshSprinkleArea()
        {
            if (col)
            {
                // The old collider is removed and a new PolygonCollider2D is added, which Unity
                // shapes from the current sprite, so the landing area follows a changed display.
                Destroy(col);
                col = null;
            }

            col = gameObject.AddComponent<PolygonCollider2D>();
            col.isTrigger = false;
        }

        private PolygonCollider2D col;

        public Transform container;

        void Update()
        {
            // Does nothing until a sprinkle is chosen, or while the pointer is over the UI.
            if (_displayIndex <= 0)
                return;

            //点击到了界面
            if (InputUtil.CheckMouseOnUI())
                return;

            //如果按下了鼠标，并且装饰trigger有效时生成洒屑
            if (Input.GetMouseButtonDown(0) && GetComponent<Collider2D>().enabled)
            {
                generateDropItem();
            }
        }
    }
}
