/*
 * Runs a cheese-pouring step on a bread picture made of three parts. Start loads the sprites,
 * gives each of the three bowls a colour number as its name, and sets the two cut lines pulsing.
 * It also links each bread part's hover event to its own pour handler. A pour handler runs when a
 * kettle hovers over its part and fills in the callbacks on the kettle's MyPourTool before
 * starting the pour. The shared counter and flags allow one pour at a time and one pour per part;
 * after the third pour the step ends, and the next button goes to step 7.
 */
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace module.Lv1
{
    public class Step66 : StepBase
    {
		public GameObject bg;
		/// <summary>
		/// The y scale of this canvas times 100 divides every vertical offset below, so the cheese
		/// stream and the food move by the same share of the screen at any canvas scale.
		/// </summary>
		public CanvasScaler referenceCanvas;

		public GameObject Bowl;
		public GameObject Bread;

		public GameObject cutLine1;
		public GameObject cutLine2;
		public GameObject particle;

		private GameObject m_prevMold;
		private bool m_isSelectMold;
		private bool m_isNextReady;
		/// <summary>
		/// Picks the bread sprite; for example, 2 loads "Lv1_Step5/bread2.png".
		/// </summary>
		public int selectMold = 1;

		private GameObject m_Bowl1;
		private GameObject m_Bowl2;
		private GameObject m_Bowl3;

		private GameObject m_BreadPart1;
		private GameObject m_BreadPart2;
		private GameObject m_BreadPart3;

		/// <summary>
		/// Each value picks a bowl's cheese sprite and becomes that bowl's name, which the pour
		/// callbacks read back with int.Parse.
		/// </summary>
		public int BowlColor1;
		public int BowlColor2;
		public int BowlColor3;
		/// <summary>
		/// Starts at 3, one for each bread part; every onPourEnd takes one off, and reaching 0
		/// finishes the step.
		/// </summary>
		private int m_PourCheeseCount = 3;
		/// <summary>
		/// Each part flag is set when its pour starts, so the same part can't be poured twice.
		/// </summary>
		private bool m_isPouredPart1 = false;
		private bool m_isPouredPart2 = false;
		private bool m_isPouredPart3 = false;
		/// <summary>
		/// Set when a pour starts and cleared in onPourEnd, so a hover on another part is ignored
		/// while a pour runs.
		/// </summary>
		private bool m_isInPouring = false;
		private bool m_isPourCheeseFinish = false;
		// Use this for initialization
		void Start () 
		{
			if (bg)
			{
				bg.GetComponent<DynamicAsset> ().url = "bg/bg2.png";
			}

			// Child names are fixed; if a child is missing, .gameObject throws a
			// NullReferenceException.
			m_Bowl1 = Bowl.transform.Find ("Bowl1").gameObject;
			m_Bowl2 = Bowl.transform.Find ("Bowl2").gameObject;
			m_Bowl3 = Bowl.transform.Find ("Bowl3").gameObject;

			m_BreadPart1 = Bread.transform.Find ("part1").gameObject;
			m_BreadPart2 = Bread.transform.Find ("part2").gameObject;
			m_BreadPart3 = Bread.transform.Find ("part3").gameObject;

			// Each bread part reports a hovering kettle to its own handler, which knows the part's
			// target, angle and colour slots.
			m_BreadPart1.GetComponent<PourLogic>().OnHoverEvent += PourCheese1;
			m_BreadPart2.GetComponent<PourLogic>().OnHoverEvent += PourCheese2;
			m_BreadPart3.GetComponent<PourLogic>().OnHoverEvent += PourCheese3;

			Bread.GetComponent<DynamicAsset>().url = "Lv1_Step5/bread" + selectMold + ".png";
			m_Bowl1.transform.Find ("cheese").GetComponent<DynamicAsset> ().url = "Lv1_Step4/chheese" + BowlColor1 + ".png";
			m_Bowl2.transform.Find ("cheese").GetComponent<DynamicAsset> ().url = "Lv1_Step4/chheese" + BowlColor2 + ".png";
			m_Bowl3.transform.Find ("cheese").GetComponent<DynamicAsset> ().url = "Lv1_Step4/chheese" + BowlColor3 + ".png";
			// The names must stay numeric, because int.Parse on the kettle name would otherwise
			// throw a FormatException.
			m_Bowl1.name = BowlColor1.ToString ();
			m_Bowl2.name = BowlColor2.ToString ();
			m_Bowl3.name = BowlColor3.ToString ();

			// The sequence fades to full alpha in 0.3 s and back to 0.5 in 0.3 s; -1 loops with
			// Yoyo keep the line pulsing until onPourEnd hides it after the last pour.
			if (cutLine1 != null)
			{
				var cutSeq = DOTween.Sequence ();
				cutSeq.Append (cutLine1.GetComponent<SpriteRenderer> ().DOFade (1.0f, 0.3f).SetEase (Ease.Linear));
				cutSeq.Append (cutLine1.GetComponent<SpriteRenderer> ().DOFade (0.5f, 0.3f).SetEase (Ease.Linear));
				cutSeq.SetLoops (-1, LoopType.Yoyo);
			}
			if (cutLine2 != null)
			{
				var cutSeq = DOTween.Sequence ();
				cutSeq.Append (cutLine2.GetComponent<SpriteRenderer> ().DOFade (1.0f, 0.3f).SetEase (Ease.Linear));
				cutSeq.Append (cutLine2.GetComponent<SpriteRenderer> ().DOFade (0.5f, 0.3f).SetEase (Ease.Linear));
				cutSeq.SetLoops (-1, LoopType.Yoyo);
			}

			// Registers the handler that moves on to step 7.
			_nextButtonClick+=nextButtonClick;
		}


		/// <summary>
		/// Handles a kettle over bread part 1. After the guard it marks the part and the pour as
		/// started, wires the onPouring, onPourFinish and onPourEnd callbacks, and only then calls
		/// DoPourIngredient, so the callbacks are in place before the pour starts.
		/// </summary>
		private void PourCheese1(GameObject kettle)
		{
			// Returns if all pours are done, this part is already poured, or another pour is still
			// running.
			if (m_PourCheeseCount <= 0 || m_isPouredPart1 || m_isInPouring) {
				return;
			}

			m_isPouredPart1 = true;
			m_isInPouring = true;
			// The kettle must not snap back when released mid-pour, and order 200 draws it above
			// the scene while it moves.
			kettle.GetComponent<MySpriteDrag>().releaseAutoBack = false;
			kettle.GetComponent<SpriteRenderer> ().sortingOrder = 200;

			// These locals are captured by the closures; cheese and endPos are set only in the
			// delayed callback inside onPouring and are later read by onPourFinish.
			Vector3 startPos = new Vector3(0,0,0);
			Vector3 endPos = new Vector3(0,0,0);
			Vector3 dropOffset = new Vector3(0,0,0);
			GameObject cheese = null;

			if (kettle.GetComponent<MyPourTool>())
			{
				kettle.GetComponent<MyPourTool> ().target = m_BreadPart1;
				// Tilt for this part: 60 here, 30 for part 2 and -60 for part 3.
				kettle.GetComponent<MyPourTool> ().rotateAngle = 60f;
				kettle.GetComponent<MyPourTool>().onPouring = delegate() {				
					// Drops the kettle to order 40 in the item layer while it pours.
					kettle.GetComponent<SpriteRenderer> ().sortingLayerName = itemsortingLayerName;
					kettle.GetComponent<SpriteRenderer> ().sortingOrder = 40;
					kettle.transform.Find ("cheese").GetComponent<SpriteRenderer> ().DOFade (0, 3f);
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_pour_cereal);
					var seq = DOTween.Sequence();
					// A kettle named "2" loads "Lv1_Step6/cheese1_2.png", so the part shows that
					// colour.
					m_BreadPart1.GetComponent<DynamicAsset> ().url = "Lv1_Step6/cheese1_" + kettle.name + ".png";
					// Stores the colour on the sibling Step9 by name; the sibling must exist and
					// the kettle name must be numeric.
					transform.parent.Find ("Step9").GetComponent<Step9> ().selectColor1 = int.Parse(kettle.name);
					// The part fades in over 4 s, and only then does the callback make the falling
					// stream.
					seq.Append (m_BreadPart1.GetComponent<SpriteRenderer> ().DOFade (1f, 4f));
					seq.AppendCallback (delegate {
					// The stream is parented to the kettle and starts with a y scale of 0 so it
					// can grow downward from the spout.
					cheese = GameObject.Instantiate(Resources.Load("Prefab/cheese")) as GameObject;
					cheese.transform.SetParent(kettle.transform);

					cheese.transform.localScale = new Vector3(1,0,1);
					// The stream starts at the kettle's "trigger" child.
					cheese.transform.position = kettle.transform.Find("trigger").transform.position + new Vector3(0, 0, 0);
					dropOffset = m_BreadPart1.transform.position - kettle.transform.Find("trigger").transform.position;

					startPos = cheese.transform.position;
					// The end point lies 1.15 / (scaleY * 100) below the start; with a canvas y
					// scale of 0.005 the divisor is 0.5, so the stream falls 2.3 units.
					endPos = startPos + new Vector3(0 , -1.15f / (referenceCanvas.transform.localScale.y *100) , 0);
					Debug.Log("startPos      " + startPos + "     endPos      " + endPos);
					List<GameObject> Foods = kettle.GetComponent<Container>().GetFood() ;

					// Each item in the kettle's container sinks to local y -1.4 / (scaleY * 100)
					// over 2.5 s, while the fill sprite fades out over 3 s.
					foreach(GameObject food in Foods)
					{
						food.transform.DOLocalMoveY(-1.4f/(referenceCanvas.transform.localScale.y *100), 2.5f);
					}

						cheese.GetComponent<AnimationHelp> ().PlayAnimation ();
						var seq2 = DOTween.Sequence();
						seq2.Append(cheese.transform.DOMoveY(endPos.y, 1f));
						// The y scale is 1.4 * canvas height / reference height / (scaleY * 100);
						// for example, a height of 1920 with a reference of 1280 and a scale of
						// 0.01 gives 1.4 * 1.5 / 1 = 2.1.
						seq2.Join(cheese.transform.DOScale(new Vector3(1.2f,1.4f *  referenceCanvas.GetComponent<RectTransform> ().rect.height  / referenceCanvas.referenceResolution.y / (referenceCanvas.transform.localScale.y * 100), 1), 1f));

				});
				};

				// Moves the stream to the kettle's parent so it stays put as the kettle leaves,
				// then over 0.5 s slides it 1.2 / (scaleY * 100) lower while its y scale shrinks
				// to 0.
				kettle.GetComponent<MyPourTool>().onPourFinish = delegate() {
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Great4_1());
					cheese.transform.SetParent(kettle.transform.parent);
					cheese.GetComponent<AnimationHelp> ().StopAnimation ();
					if (menuLayer) {
						// Marks an entry as finished in the menu layer, if there is one.
						menuLayer.MakeFinish (MenuLayer.water500ml);
					}
					var seq = DOTween.Sequence();
					seq.Append(cheese.transform.DOMove(endPos + new Vector3(0 , -1.2f / (referenceCanvas.transform.localScale.y *100) , 0), 0.5f));
					seq.Join(cheese.transform.DOScale(new Vector3(1,0,1), 0.5f));
				};
				kettle.GetComponent<MyPourTool>().onPourEnd = delegate()
				{
					// Stores the part's colour on the sibling Step7.
					transform.parent.Find ("Step7").GetComponent<Step7> ().part1Color = int.Parse(kettle.name);
				
					// The count goes down before the flag is cleared and the check is made, so
					// only the third finished pour runs the closing block.
					m_PourCheeseCount--;
					m_isInPouring = false;
					// Last pour: hide both cut lines, play the particle effect and sound, mark the
					// cheese entry, and end the step.
					if (m_PourCheeseCount <= 0) {
						cutLine1.SetActive (false);
						cutLine2.SetActive (false);
						particle.GetComponent<ParticleSystem> ().Play ();
						AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_bling);

						if (menuLayer) {
							menuLayer.MakeFinish (MenuLayer.cheese50g);
						}
						StepEnd ();
					}
				};

				// Kills any running tweens on the kettle and resets its rotation and scale, so
				// leftover drag motion doesn't fight the pour; dragging stays off during the pour.
				kettle.transform.DOKill();
				kettle.GetComponent<MySpriteDrag>().SetDefaultRotation();
				kettle.GetComponent<MySpriteDrag>().SetDefaultScale();
				kettle.GetComponent<MySpriteDrag>().enabled = false;
				kettle.GetComponent<MyPourTool>().DoPourIngredient();
			}
		}


		/// <summary>
		/// Handles part 2 the same way as part 1, with a 30 degree tilt, the cheese2_ sprites,
		/// selectColor2 on Step9 and part2Color on Step7.
		/// </summary>
		private void PourCheese2(GameObject kettle)
		{
			if (m_PourCheeseCount <= 0 || m_isPouredPart2 || m_isInPouring) {

				// Logs the ignored kettle and the remaining count.
				Debug.Log ("2 " + kettle.name + "       " + m_PourCheeseCount);
				return;
			}

			m_isPouredPart2 = true;
			m_isInPouring = true;
			kettle.GetComponent<MySpriteDrag>().releaseAutoBack = false;
			kettle.GetComponent<SpriteRenderer> ().sortingOrder = 200;

			Vector3 startPos = new Vector3(0,0,0);
			Vector3 endPos = new Vector3(0,0,0);
			Vector3 dropOffset = new Vector3(0,0,0);
			GameObject cheese = null;

			if (kettle.GetComponent<MyPourTool>())
			{
				kettle.GetComponent<MyPourTool> ().target = m_BreadPart2;
				// Part 2 tilts less than the outer parts.
				kettle.GetComponent<MyPourTool> ().rotateAngle = 30;
				kettle.GetComponent<MyPourTool>().onPouring = delegate() {
					kettle.GetComponent<SpriteRenderer> ().sortingLayerName = itemsortingLayerName;
					kettle.GetComponent<SpriteRenderer> ().sortingOrder = 40;


					kettle.transform.Find ("cheese").GetComponent<SpriteRenderer> ().DOFade (0, 3f);

					AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_pour_cereal);
					var seq = DOTween.Sequence();
					// For example, a kettle named "3" loads "Lv1_Step6/cheese2_3.png".
					m_BreadPart2.GetComponent<DynamicAsset> ().url = "Lv1_Step6/cheese2_" + kettle.name + ".png";
					transform.parent.Find ("Step9").GetComponent<Step9> ().selectColor2 = int.Parse(kettle.name);


					seq.Append (m_BreadPart2.GetComponent<SpriteRenderer> ().DOFade (1f, 4f));
					seq.AppendCallback (delegate {
						cheese = GameObject.Instantiate(Resources.Load("Prefab/cheese")) as GameObject;
						cheese.transform.SetParent(kettle.transform);

						cheese.transform.localScale = new Vector3(1,0,1);
						cheese.transform.position = kettle.transform.Find("trigger").transform.position + new Vector3(0, 0, 0);
						dropOffset = m_BreadPart2.transform.position - kettle.transform.Find("trigger").transform.position;

						startPos = cheese.transform.position;
						endPos = startPos + new Vector3(0 , -1.15f / (referenceCanvas.transform.localScale.y *100) , 0);
						Debug.Log("startPos      " + startPos + "     endPos      " + endPos);
						List<GameObject> Foods = kettle.GetComponent<Container>().GetFood() ;

						foreach(GameObject food in Foods)
						{
							food.transform.DOLocalMoveY(-1.4f/(referenceCanvas.transform.localScale.y *100), 2.5f);
						}

						cheese.GetComponent<AnimationHelp> ().PlayAnimation ();
						var seq2 = DOTween.Sequence();
						seq2.Append(cheese.transform.DOMoveY(endPos.y, 1f));
						seq2.Join(cheese.transform.DOScale(new Vector3(1.2f,1.4f *  referenceCanvas.GetComponent<RectTransform> ().rect.height  / referenceCanvas.referenceResolution.y / (referenceCanvas.transform.localScale.y * 100), 1), 1f));

					});

				};

				kettle.GetComponent<MyPourTool>().onPourFinish = delegate() {
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Great4_1());
					cheese.transform.SetParent(kettle.transform.parent);
					cheese.GetComponent<AnimationHelp> ().StopAnimation ();
					if (menuLayer) {
						menuLayer.MakeFinish (MenuLayer.water500ml);
					}
					var seq = DOTween.Sequence();
					seq.Append(cheese.transform.DOMove(endPos + new Vector3(0 , -1.2f / (referenceCanvas.transform.localScale.y *100) , 0), 0.5f));
					seq.Join(cheese.transform.DOScale(new Vector3(1,0,1), 0.5f));
				};
				kettle.GetComponent<MyPourTool>().onPourEnd = delegate()
				{
					// Writes part 2's colour into Step7 before counting the pour.
					transform.parent.Find ("Step7").GetComponent<Step7> ().part2Color = int.Parse(kettle.name);
					m_PourCheeseCount--;
					m_isInPouring = false;
					if (m_PourCheeseCount <= 0) {
						cutLine1.SetActive (false);
						cutLine2.SetActive (false);
						particle.GetComponent<ParticleSystem> ().Play ();
						AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_bling);

						if (menuLayer) {
							menuLayer.MakeFinish (MenuLayer.cheese50g);
						}

						StepEnd ();

					}
				};

				kettle.transform.DOKill();
				kettle.GetComponent<MySpriteDrag>().SetDefaultRotation();
				kettle.GetComponent<MySpriteDrag>().SetDefaultScale();
				kettle.GetComponent<MySpriteDrag>().enabled = false;
				kettle.GetComponent<MyPourTool>().DoPourIngredient();
			}
		}
		/// <summary>
		/// Handles part 3 the same way as part 1, with a -60 degree tilt, the cheese3_ sprites,
		/// selectColor3 on Step9 and part3Color on Step7.
		/// </summary>
		private void PourCheese3(GameObject kettle)
		{
			if (m_PourCheeseCount <= 0 || m_isPouredPart3 || m_isInPouring) {
				return;
			}

			m_isPouredPart3 = true;
			m_isInPouring = true;
			kettle.GetComponent<MySpriteDrag>().releaseAutoBack = false;
			kettle.GetComponent<SpriteRenderer> ().sortingOrder = 200;

			Vector3 startPos = new Vector3(0,0,0);
			Vector3 endPos = new Vector3(0,0,0);
			Vector3 dropOffset = new Vector3(0,0,0);
			GameObject cheese = null;

			if (kettle.GetComponent<MyPourTool>())
			{
				kettle.GetComponent<MyPourTool> ().target = m_BreadPart3;
				// The negative angle tilts the kettle the other way.
				kettle.GetComponent<MyPourTool> ().rotateAngle = -60;
				kettle.GetComponent<MyPourTool>().onPouring = delegate() {
					kettle.GetComponent<SpriteRenderer> ().sortingLayerName = itemsortingLayerName;
					kettle.GetComponent<SpriteRenderer> ().sortingOrder = 40;

					kettle.transform.Find ("cheese").GetComponent<SpriteRenderer> ().DOFade (0, 3f);


					AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_pour_cereal);
					var seq = DOTween.Sequence();
					// For example, a kettle named "1" loads "Lv1_Step6/cheese3_1.png".
					m_BreadPart3.GetComponent<DynamicAsset> ().url = "Lv1_Step6/cheese3_" + kettle.name + ".png";
					transform.parent.Find ("Step9").GetComponent<Step9> ().selectColor3 = int.Parse(kettle.name);
					seq.Append (m_BreadPart3.GetComponent<SpriteRenderer> ().DOFade (1f, 4f));
					seq.AppendCallback (delegate {
						cheese = GameObject.Instantiate(Resources.Load("Prefab/cheese")) as GameObject;
						cheese.transform.SetParent(kettle.transform);

						cheese.transform.localScale = new Vector3(1,0,1);
						cheese.transform.position = kettle.transform.Find("trigger").transform.position + new Vector3(0, 0, 0);
						dropOffset = m_BreadPart3.transform.position - kettle.transform.Find("trigger").transform.position;

						startPos = cheese.transform.position;
						endPos = startPos + new Vector3(0 , -1.15f / (referenceCanvas.transform.localScale.y *100) , 0);
						Debug.Log("startPos      " + startPos + "     endPos      " + endPos);
						List<GameObject> Foods = kettle.GetComponent<Container>().GetFood() ;

						foreach(GameObject food in Foods)
						{
							food.transform.DOLocalMoveY(-1.4f/(referenceCanvas.transform.localScale.y *100), 2.5f);
						}

						cheese.GetComponent<AnimationHelp> ().PlayAnimation ();
						var seq2 = DOTween.Sequence();
						seq2.Append(cheese.transform.DOMoveY(endPos.y, 1f));
						seq2.Join(cheese.transform.DOScale(new Vector3(1.2f,1.4f *  referenceCanvas.GetComponent<RectTransform> ().rect.height  / referenceCanvas.referenceResolution.y / (referenceCanvas.transform.localScale.y * 100), 1), 1f));
					});

				};
					
				kettle.GetComponent<MyPourTool>().onPourFinish = delegate() {
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Great4_1());
					cheese.transform.SetParent(kettle.transform.parent);
					cheese.GetComponent<AnimationHelp> ().StopAnimation ();

					if (menuLayer) {
						menuLayer.MakeFinish (MenuLayer.water500ml);
					}
					
					var seq = DOTween.Sequence();
					seq.Append(cheese.transform.DOMove(endPos + new Vector3(0 , -1.2f / (referenceCanvas.transform.localScale.y *100) , 0), 0.5f));
					seq.Join(cheese.transform.DOScale(new Vector3(1,0,1), 0.5f));
				};
				kettle.GetComponent<MyPourTool>().onPourEnd = delegate()
				{
					transform.parent.Find ("Step7").GetComponent<Step7> ().part3Color = int.Parse(kettle.name);
					// Clears the flag before the count goes down; both happen before the check, so
					// the result is the same as for the other parts.
					m_isInPouring = false;
					m_PourCheeseCount--;
					if (m_PourCheeseCount <= 0) {
						cutLine1.SetActive (false);
						cutLine2.SetActive (false);
						particle.GetComponent<ParticleSystem> ().Play ();
						AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_bling);

						if (menuLayer) {
							menuLayer.MakeFinish (MenuLayer.cheese50g);
						}
						StepEnd ();
					}
				};

				kettle.transform.DOKill();
				kettle.GetComponent<MySpriteDrag>().SetDefaultRotation();
				kettle.GetComponent<MySpriteDrag>().SetDefaultScale();
				kettle.GetComponent<MySpriteDrag>().enabled = false;
				kettle.GetComponent<MyPourTool>().DoPourIngredient();
			}
		}





		/// <summary>
		/// Runs from the next button hooked up in Start and opens step 7.
		/// </summary>
		private void nextButtonClick()
		{
			goStep (7);
		}
    }

}
