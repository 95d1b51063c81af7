/*
 * Animates a dropped chocolate piece: it moves left with a small random upward speed and fades out
 * over 1.1 seconds, then destroys itself, or sooner on entering a collider named Pot.
 */
using UnityEngine;
using DG.Tweening;

namespace marshmallow {
	public class DropChocolate : MonoBehaviour {

		protected Rigidbody2D body;
		protected SpriteRenderer render;

		private bool canDestroySelf;

		// Use this for initialization
		void Start () {

			body = this.GetComponent<Rigidbody2D>();
			render = this.GetComponent<SpriteRenderer>();

			render.DOFade(0,1.1f).OnComplete(delegate {
				// The flag moves the destruction into Update.
				canDestroySelf=true;
			});

			body.velocity = new Vector2(-1,Random.Range(0.1f,0.8f));

			body.angularDrag = 10;

		}

		void OnTriggerEnter2D(Collider2D collider) {

			if (collider.name.Equals("Pot")) {
				
				GameObject.Destroy(this.gameObject);

			}

		}

		void Update()
		{
			if(canDestroySelf)
				GameObject.Destroy(this.gameObject);
		}
	}
}
