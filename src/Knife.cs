/*
 * Draws a short LineRenderer trail of mouse positions. While the button is held it samples every
 * 0.3 s, and it clears after 0.3 s of idle.
 */
using UnityEngine;

public class Knife : MonoBehaviour {
		private LineRenderer myLinRenderer;
		private int count;
		/// <summary>
		/// Static, so all instances share it; each Start sets it to 0.3.
		/// </summary>
		private static float timeInterval;
		private float time;
	
		void Start () {
				count = 0;
				timeInterval = 0.3F;
				myLinRenderer = GetComponent<LineRenderer> ();
		}
		/// <summary>
		/// z = 1 places the point one unit in front of the camera. The fifth point clears the line,
		/// so at most four stay visible.
		/// </summary>
		private void addline () {
				Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1));
				myLinRenderer.SetVertexCount (count+=1);
				myLinRenderer.SetPosition (count - 1, mouseWorldPos);
				if (count == 5)
						myLinRenderer.SetVertexCount (count = 0);
		}
	
		/// <summary>
		/// Press restarts the trail, holding adds points on the timer, and release adds a final
		/// point.
		/// </summary>
		void Update () {
				if (Input.GetMouseButtonDown (0)) { //预留cut啥的入口
						myLinRenderer.SetVertexCount (count = 0);
						time = timeInterval;
						addline ();
				} else if (Input.GetMouseButton (0)) {
						time -= Time.deltaTime;	
						if (time <= 0.0F) {
								addline ();
								time = timeInterval;
						}
				} else if (Input.GetMouseButtonUp (0)) {
						addline ();
						time = timeInterval;
				} else {
						time -= Time.deltaTime;	
						if (time <= 0.0F) {
								myLinRenderer.SetVertexCount (count = 0);
						}
				}
		}
}
