/*
 * Runs the Lv5 step where the filled blender is dragged to the machine and its juice is poured in.
 * Start sets the machine's cup sprite and the blender's content sprite from selectFruit, hooks the
 * drag events and slides the blender in. When the slide-in ends, a guide hint is shown. The
 * machine's hover event calls PourJuice only for an object named "Blender". PourJuice sets up the
 * blender's pour callbacks, starts the pour once, and ends the step when the pour ends. The next
 * button unlocks the fruit in Step2 and returns there.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using spt.scr;
using UnityEngine.Serialization;

namespace module.Lv5
{
    /// <summary>
    /// 放料
    /// </summary>
    public class Step55 : StepBase
    {
        public GameObject bg;
        public GameObject spotLight;
        public CanvasScaler referenceCanvas;
		public GameObject Machine;
		public GameObject Blender;
		/// <summary>
		/// Fruit id chosen earlier; every sprite path in this step ends with it, from the cup front
		/// to the juice and flow frames.
		/// </summary>
		public int selectFruit;//protype选择水果

		/// <summary>
		/// Leaves an inactive copy with the same name under the same parent. Because the source is
		/// deactivated first, the copy's Awake does not run until it is activated.
		/// </summary>
		private void Awake()
		{
			this.gameObject.SetActive(false);
			GameObject newstep = GameObject.Instantiate(this.gameObject);
			this.gameObject.SetActive(true);
			newstep.transform.parent = this.transform.parent;
			newstep.transform.localScale = Vector3.one;
			newstep.name = this.name;
		}
        void Start()
        {
            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "Lv5/bg/bg1.png";
            }
            if (spotLight)
                spotLight.SetActive(true);

			if (Machine) {
				// Example: selectFruit 2 gives the machine front the sprite
				// "Lv5/Lv5_Step2/cup2.png".
				Machine.transform.Find ("front").GetComponent<DynamicAsset> ().url =  "Lv5/Lv5_Step2/cup" + selectFruit + ".png";
			}



			if (Blender&&Blender.GetComponent<MySpriteDrag>()) {
				// This overwrites the first entry, so the blender's Container must already hold at
				// least one texture path.
				Blender.GetComponent<Container> ().m_foodTextureArr [0] = "Lv5/Lv5_Step5/" + selectFruit + ".png";
				//bowl物理松手回弹调用
				Blender.GetComponent<MySpriteDrag> ().OnBeginDragAction += OnBeginDragActionFood;
				Blender.GetComponent<MySpriteDrag> ().OnEndDragAction += OnEndDragActionFood;
				Blender.GetComponent<MySpriteDrag> ().OnTweenBackAction += OnTweenBackActionFood;

				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_tool_slide_in_and_out);

				//添加引导新需求
				_moveinEndAction = delegate {
					GuideManager.Instance.ShowGuideMove (Blender.transform.position, Machine.transform.position, true);
					//遮罩上移
					Blender.transform.Find ("foodmask").GetComponent<SpriteMask> ().maskSize.position = new Vector2 (-2, -1.75f);
				};
				Movein (Blender,0.8f, 10,Vector3.zero);
			}

            // This subscription runs even when the blender setup above is skipped, so Machine must
            // be assigned.
            Machine.GetComponent<PourLogic>().OnHoverEvent += OnMachineHover;

            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update()
        {

        }
        private void OnMachineHover(GameObject go)
        {
            // Only an object named exactly "Blender" starts a pour; any other hovered object is
            // ignored.
            switch (go.name)
            {
				case "Blender":
					{
						PourJuice ();
					}
                    break;
                default:
                    break;
            }
        }
		/// <summary>
		/// Guards PourJuice so repeated hover events over the machine start the pour only once.
		/// </summary>
		private bool m_isPourJuice = false;
		private bool m_isPourJuiceFinish = false;
		private  void PourJuice(){
			if (m_isPourJuice) {
				return;
			}
			m_isPourJuice = true;
			Blender.GetComponent<MySpriteDrag> ().releaseAutoBack = false;

			// Order 200 keeps the blender drawn above other items until onPouring lowers it to 40.
			Blender.GetComponent<SpriteRenderer> ().sortingOrder = 200;
			Vector3 dropOffset = new Vector3 ();
			Vector3 startPos = new Vector3 (), endPos = new Vector3 ();
			if (Blender.GetComponent<MyPourTool> ()) {
				// Captured by the onPouring and onPourFinish closures; it is null until the
				// sequence callback creates the stream.
				GameObject go = null;
				Blender.GetComponent<MyPourTool> ().onPouring = delegate {
					Blender.transform.Find ("Cup_down").GetComponent<SpriteRenderer> ().sortingLayerName = itemsortingLayerName;
					Blender.GetComponent<SpriteRenderer> ().sortingOrder = 40;
					Sequence s = DOTween.Sequence ();
					s.AppendCallback (delegate () {
						go = GameObject.Instantiate (Resources.Load ("Prefab/" + "blenderdrop")) as GameObject;
						go.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step55/flow"+selectFruit+"_1.png";
						// The stream's two animation frames are the fruit's flow sprites, for
						// example "flow3_1.png" and "flow3_2.png" for fruit 3.
						go.GetComponent<AnimationHelp> ().m_animationPath [0] = "Lv5/Lv5_Step55/flow"+selectFruit+"_1.png";
						go.GetComponent<AnimationHelp> ().m_animationPath [1] = "Lv5/Lv5_Step55/flow"+selectFruit+"_2.png";
						go.transform.SetParent (Blender.transform);
						go.transform.localScale = new Vector3 (1, 0, 1);
						go.transform.position = Blender.transform.Find ("trigger").transform.position;
						dropOffset = Machine.transform.position - Blender.transform.Find ("trigger").transform.position;
						startPos = go.transform.position;
						// With a canvas localScale.y of 0.01 the divisor is 1, so the stream's end
						// point is 1.15 units below the blender's trigger.
						endPos = startPos + new Vector3 (0, -1.15f / (referenceCanvas.transform.localScale.y * 100), 0);
						Debug.Log ("startPos      " + startPos + "     endPos      " + endPos);
						AudioManager.Instance.PlayMusic (SoundConfig.Sound_pouring_juice);
						List<GameObject> leftGos = Blender.GetComponent<Container> ().GetFood ();
						foreach (GameObject item in leftGos) {
							// The blender contents sink by the scaled 1.4 plus a further 1.4 over
							// 3 s; at a scale of 0.01 that is a local Y of −2.8.
							item.transform.DOLocalMoveY (-1.4f / (referenceCanvas.transform.localScale.y * 100)-1.4f, 3.0f);
						}


						go.GetComponent<AnimationHelp> ().PlayAnimation ();
						Sequence s1 = DOTween.Sequence ();
						s1.Append (go.transform.DOMoveY (endPos.y, 1));
						s1.Join (go.transform.DOScale (new Vector3 (1.2f, 1.4f * (referenceCanvas.GetComponent<RectTransform> ().rect.height / referenceCanvas.referenceResolution.y) / (referenceCanvas.transform.localScale.y * 100), 1), 1));
						s1.AppendCallback (delegate {
							// Once the 1 s stream tween ends, the fruit's juice sprite is added to
							// the machine with zero offset.
							Machine.GetComponent<Container> ().AddFood ("Lv5/Lv5_Step2/juice"+selectFruit+".png", null, true, false, 2.5f, Vector2.zero, Vector3.zero, -1);
							// The juice texture and a zero offset are also appended to the Machine
							// under the child named "Step55" of this step's parent.
							Transform targetcon = transform.parent.Find ("Step55").Find ("Machine");
							targetcon.GetComponent<Container> ().m_foodTextureArr.Add ("Lv5/Lv5_Step2/juice" + selectFruit + ".png");
							targetcon.GetComponent<Container> ().m_foodTexturePos.Add (Vector2.zero);
						});
					});
				};
				// Uses go and endPos, so it depends on the onPouring sequence having created the
				// stream. Detaching the stream lets it shrink and fall 1.2 scaled units in place
				// over 0.5 s.
				Blender.GetComponent<MyPourTool> ().onPourFinish = delegate {
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_kids_laughing_2);
					go.transform.SetParent (Blender.transform.parent);
					go.GetComponent<AnimationHelp> ().StopAnimation (true);
					AudioManager.Instance.StopMusicByPath (SoundConfig.Sound_pouring_juice);
					Sequence s2 = DOTween.Sequence ();
					s2.Append (go.transform.DOMove (endPos + new Vector3 (0, -1.2f / (referenceCanvas.transform.localScale.y * 100), 0), 0.5f));
					s2.Join (go.transform.DOScale (new Vector3 (1, 0, 1), 0.5f));
				};
				Blender.GetComponent<MyPourTool> ().onPourEnd = delegate {
					Debug.Log ("11111111111111111111111111111111111________________" + Blender.transform.Find ("foodmask").GetComponent<SpriteMask> ().maskSize.position);
					// Any completed pour ends the step, since the juice is the only ingredient in
					// this step.
					m_isPourJuiceFinish = true;
					if (m_isPourJuiceFinish) {
						StepEnd ();
					}
				};
				// Stops tweens still running on the blender, resets its rotation and scale, and
				// turns off dragging before the pour tool starts tilting.
				Blender.transform.DOKill ();
				Blender.GetComponent<MySpriteDrag>().SetDefaultRotation();
				Blender.GetComponent<MySpriteDrag>().SetDefaultScale();
				Blender.GetComponent<MySpriteDrag>().enabled = false;
				Blender.GetComponent<MyPourTool>().DoPourIngredient();
			}

		}
		private void nextButtonClick()
        {
			// The chosen fruit is added to Step2's unlocked machine list before going back to step
			// 2, so Step2 can read it when it runs again.
			transform.parent.Find ("Step2").GetComponent<Step2> ().AddToUnlockedMachineList (selectFruit);

			goStep (2);
            GameObject.Destroy(this.gameObject);
        }
    }
}
