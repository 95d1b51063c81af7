/*
 * Drives one falling sprinkle: it starts with a random downward speed and spin, then slows to a
 * stop and freezes once it enters the named trigger area. If it leaves before stopping, it falls
 * again. Items still moving fast after dropLifeTime are destroyed, after raising OnDestory so the
 * owner can forget them.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace icecreamrolls
{
    public class DropItem : MonoBehaviour
    {
        public event System.Action OnTrigger;
        public event System.Action<GameObject> OnDestory;

        public float dropLifeTime = 2f;

        public PolygonCollider2D triggerCollider;

        private Rigidbody2D body;

        private Tweener tweener;

        private float nowLifeTime;

        void Start()
        {
            body = GetComponent<Rigidbody2D>();
            // Speed is between 0.1 and 0.8 downward, and spin is between -300 and 300 degrees per
            // second.
            body.velocity = new Vector2(0, UnityEngine.Random.Range(-0.1f, -0.8f));
            body.angularVelocity = UnityEngine.Random.Range(-300, 300);
        }

        void OnTriggerEnter2D(Collider2D col)
        {
            // The trigger is matched by name, not by reference.
            if (col.name == triggerCollider.name)
            {
                if (OnTrigger != null)
                    OnTrigger();

                // Eases velocity to zero over 0.1 to 1 second; on completion the physics parts are
                // removed, so the sprinkle stays where it stopped and Update stops ageing it.
                tweener = DOTween.To(getVelocity, setVelocity, Vector2.zero, UnityEngine.Random.Range(0.1f, 1f))
                    .OnComplete(() =>
                    {
                        body = null;
                        Destroy(GetComponent<Collider2D>());
                        Destroy(GetComponent<Rigidbody2D>());
                    });

                body.gravityScale = 0;
            }
        }

        void OnTriggerExit2D(Collider2D col)
        {
            if (col.name == triggerCollider.name)
            {
                // Stops the slow-down without running its completion, so the item keeps its body
                // and falls under gravity again.
                tweener.Kill(false);
                tweener = null;

                //防止当出范围的时候body为null的错误
                if (body)
                {
                    body.gravityScale = 1f;
                }
            }
        }

        //动画

        Vector2 getVelocity()
        {
            return body.velocity;
        }

        void setVelocity(Vector2 speed)
        {
            body.velocity = speed;
        }

        void OnTriggerStay2D(Collider2D collider)
        {
        }

        void Update()
        {
            if (gameObject.activeSelf && body != null)
            {
                nowLifeTime += Time.deltaTime;
                // After the lifetime, only an item still moving faster than 0.2 vertically is
                // removed; a slower one is checked again every frame.
                if (nowLifeTime >= dropLifeTime)
                {
                    if (Math.Abs(body.velocity.y) > 0.2f)
                    {
                        if (OnDestory != null)
                            OnDestory(gameObject);
                        Destroy(gameObject);
                    }
                }
            }
        }
    }
}
