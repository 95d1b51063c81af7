/*
 * Runs the scraping step: the player drags the scoop onto one of five ice-cream columns, and each
 * column is scraped once into a finished roll. A hover from an area passes the scoop's tag to
 * beginGetIceRoll. That method snaps the scoop above the column, plays a stepped downward tween
 * and pulses the column's ice and chocolate sprites, while Update slides their clip rectangles. A
 * 4-second fade on the roll sets the timing. Its completion resets the shared mask state and shows
 * that column's roll item. After the fifth column it ends the step.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace icecreamrolls{
	public class Step4 : StepBase {
		public GameObject m_particle;

		/// <summary>
		/// Ice sprites for columns 1 to 5, indexed by tag - 1; Update matches their names against
		/// iceC1 to iceC5 to choose a clip rectangle.
		/// </summary>
		public GameObject[] m_ices;

		public IceScrollGameData m_iceData;

		/// <summary>
		/// Chocolate overlays, with lists 1 to 5 belonging to columns 1 to 5; only entries below
		/// m_countForChoMask are shown or animated.
		/// </summary>
		public List<GameObject> m_icec1List = new List<GameObject>();

		public List<GameObject> m_icec2List = new List<GameObject>();

		public List<GameObject> m_icec3List = new List<GameObject>();

		public List<GameObject> m_icec4List = new List<GameObject>();

		public List<GameObject> m_icec5List = new List<GameObject>();

		/// <summary>
		/// Finished-roll sprites, one per column, hidden until that column is scraped.
		/// </summary>
		public List<GameObject> m_iceRollItems = new List<GameObject>();

		/// <summary>
		/// Number of active entries in each chocolate list; Start leaves it at 1.
		/// </summary>
		int m_countForChoMask = 0;

		public GameObject m_iceRoll;

		public IceScrollLogic[] m_areaLogic;

		public GameObject m_machine;

		public GameObject m_scoop;

		/// <summary>
		/// 1 while a scrape runs; another scrape cannot start until the roll fade completes and
		/// resets it to 0.
		/// </summary>
		private int m_move = 0;

		/// <summary>
		/// Columns scraped so far; reaching 5 ends the step.
		/// </summary>
		int m_count;

		public int m_time;
		/// <summary>
		/// Sprites whose clip rectangle Update moves; they are non-null whenever m_MaskCanMove is
		/// true.
		/// </summary>
		GameObject m_maskIce;
		GameObject m_maskChocolate;
		bool m_MaskCanMove;
		/// <summary>
		/// Scrape time scaled by 0.9, subtracted from each clip rectangle in Update.
		/// </summary>
		float m_timeMask;

		void Start () {
			// Ice images are reassigned only when the shared list has a positive first entry;
			// otherwise the sprites keep their scene images.
			if (m_ices != null&&m_iceData.m_iceList[0]>0) {
				for (int i = 0;i<5;i++) {
					m_ices [i].GetComponent<DynamicAsset>().url = "iceOnMachine/icecream"+ m_iceData.m_iceList[i] +".png";
				}
			}
			if (m_ices != null) {
				// Runs once with j = 0, so only the first overlay of each column is shown and
				// given the chocolate stored in m_iceData.m_cho.
				for (int j = 0; j < 1; j++) {
					m_icec1List [j].SetActive (true);
					m_icec2List [j].SetActive (true);
					m_icec3List [j].SetActive (true);
					m_icec4List [j].SetActive (true);
					m_icec5List [j].SetActive (true);
					m_countForChoMask++;
					m_icec1List [j].transform.GetComponent<DynamicAsset> ().url = "chocolatePen/chocolate" + m_iceData.m_cho + ".png";
					m_icec2List [j].transform.GetComponent<DynamicAsset> ().url = "chocolatePen/chocolate" + m_iceData.m_cho + ".png";
					m_icec3List [j].transform.GetComponent<DynamicAsset> ().url = "chocolatePen/chocolate" + m_iceData.m_cho + ".png";
					m_icec4List [j].transform.GetComponent<DynamicAsset> ().url = "chocolatePen/chocolate" + m_iceData.m_cho + ".png";
					m_icec5List [j].transform.GetComponent<DynamicAsset> ().url = "chocolatePen/chocolate" + m_iceData.m_cho + ".png";
				}
			}
			for (int i = 0; i < 5; i++) {
				m_areaLogic [i].OnHoverEvent += beginGetIceRoll;
			}
			if (m_iceRoll.activeSelf) {
				m_iceRoll.SetActive (false);
			}
			for (int i = 0; i < 5; i++) {
				m_iceRollItems [i].SetActive (false);
			}
			m_count = 0;
			this._nextButtonClick += onNextClick;
			Movein (m_scoop, 0.8f, 10, new Vector3 ());
			GuideManager.Instance.ShowGuideMove (new Vector3(2.6f,3.8f,0), m_machine.transform.position, true);
		}
		void onNextClick(){
			AudioManager.Instance.StopAll ();
			goStep (5);
		}

		/// <summary>
		/// Only the scoop starts a scrape, and its BaseObject tag is used as the column number.
		/// </summary>
		void beginGetIceRoll(GameObject go){
			GuideManager.Instance . RemoveAllGuides ();
			if (go.name == "scoop") {
				beginGetIceRoll (go.GetComponent<BaseObject> ().tag);
			}
		}

		/// <summary>
		/// Returns for columns already scraped. Otherwise it places the scoop at x = -2.4 + 1.25 *
		/// (tag - 1), so column 1 sits at -2.4 and column 5 at 2.6.
		/// </summary>
		void beginGetIceRoll(int tag){
			AudioManager.Instance.PlayMusic (SoundConfig.Sound_Knife);
			if (m_ices [tag - 1].transform.GetComponent<IsIcePaintFlag> ().m_isIcePaint) {
				return;
			}
			m_scoop.GetComponent<MySpriteDrag> ().enabled = false;
			m_scoop.transform.localPosition = new Vector3 (-2.4f+1.25f*(tag-1),3.37f,0f);
			if (m_move == 0) {
				m_move = 1;
				m_iceRoll.SetActive (true);
				m_iceRoll.GetComponent<DynamicAsset> ().url = "cream/rolls" + m_iceData.m_iceList[tag-1] + ".png";
				// Eleven steps move the scoop down from 3.6 to -0.8 in drops with small rebounds.
				// Six 0.5 s steps and five 0.2 s steps add up to 4 s, the same length as the roll
				// fade that ends the scrape.
				Sequence s = DOTween.Sequence ();
				s.Append (m_scoop.transform.DOLocalMoveY (3.6f, 0.5f));
				s.Append (m_scoop.transform.DOLocalMoveY (3.7f, 0.2f));
				s.Append (m_scoop.transform.DOLocalMoveY (3, 0.5f));
				s.Append (m_scoop.transform.DOLocalMoveY (3.2f, 0.2f));
				s.Append (m_scoop.transform.DOLocalMoveY (2, 0.5f));
				s.Append (m_scoop.transform.DOLocalMoveY (2.3f, 0.2f));
				s.Append (m_scoop.transform.DOLocalMoveY (1, 0.5f));
				s.Append (m_scoop.transform.DOLocalMoveY (1.2f, 0.2f));
				s.Append (m_scoop.transform.DOLocalMoveY (0, 0.5f));
				s.Append (m_scoop.transform.DOLocalMoveY (0.2f, 0.2f));
				s.Append (m_scoop.transform.DOLocalMoveY (-0.8f, 0.5f));
				// Pulses alpha toward 0.4 and back with no end; only the completion handler kills
				// it.
				m_ices [tag - 1].transform.GetComponent<SpriteRenderer> ().DOFade (0.4f, 0.3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
				m_maskIce = m_ices [tag - 1];
				for (int i = 0; i < m_countForChoMask; i++) {
					switch (tag-1) {
					case 0:
						m_maskChocolate = m_icec1List [i];
						m_icec1List [i].transform.GetComponent<SpriteRenderer> ().DOFade (0.4f, 0.2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
						break;
					case 1:
						m_maskChocolate = m_icec2List [i];
						m_icec2List [i].transform.GetComponent<SpriteRenderer> ().DOFade (0.4f, 0.2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
						break;
					case 2:
						m_maskChocolate = m_icec3List [i];
						m_icec3List [i].transform.GetComponent<SpriteRenderer> ().DOFade (0.4f, 0.2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
						break;
					case 3:
						m_maskChocolate = m_icec4List [i];
						m_icec4List [i].transform.GetComponent<SpriteRenderer> ().DOFade (0.4f, 0.2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
						break;
					case 4:
						m_maskChocolate = m_icec5List [i];
						m_icec5List [i].transform.GetComponent<SpriteRenderer> ().DOFade (0.4f, 0.2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
						break;
					default:
						break;
					}
				}
				m_MaskCanMove = true;
				// The roll fading in over 4 s serves as the scrape timer. Its completion is the
				// only place where m_move, the mask state and scoop dragging are restored.
				m_iceRoll.transform.GetComponent<SpriteRenderer> ().DOFade (1, 4f).OnComplete (() => {
					m_MaskCanMove = false;
					m_maskIce = null;
					m_maskChocolate = null;
					m_timeMask = 0;
					m_move = 0;
					m_scoop.GetComponent<MySpriteDrag> ().enabled = true;
					// Marks the column as painted, so later hovers on it return early and each
					// column counts only once toward m_count.
					m_ices [tag - 1].transform.GetComponent<IsIcePaintFlag> ().m_isIcePaint = true;
					m_scoop.GetComponent<MySpriteDrag> ().enabled = true;
					// Stops any remaining scoop tweens before the return move, so they do not
					// compete for its position.
					m_scoop.transform.DOKill (false);
					m_scoop.transform.DOLocalMove (new Vector3 (2.64f, 3.88f, 0), 0.8f);

					m_iceRoll.transform.DOKill(false);

					m_ices [tag - 1].transform.GetComponent<SpriteRenderer> ().DOKill (false);
					m_ices [tag - 1].transform.GetComponent<SpriteRenderer> ().DOFade (0,0.1f);

					for (int i = 0; i < m_countForChoMask; i++) {
						switch (tag-1) {
						case 0:
							m_icec1List [i].transform.GetComponent<SpriteRenderer> ().DOKill (false);
							m_icec1List [i].transform.GetComponent<SpriteRenderer> ().DOFade(0,0.1f);
							break;
						case 1:
							m_icec2List[i].transform.GetComponent<SpriteRenderer> ().DOKill (false);
							m_icec2List[i].transform.GetComponent<SpriteRenderer> ().DOFade(0,0.1f);
							break;
						case 2:
							m_icec3List[i].transform.GetComponent<SpriteRenderer> ().DOKill (false);
							m_icec3List[i].transform.GetComponent<SpriteRenderer> ().DOFade(0,0.1f);
							break;
						case 3:
							m_icec4List[i].transform.GetComponent<SpriteRenderer> ().DOKill (false);
							m_icec4List[i].transform.GetComponent<SpriteRenderer> ().DOFade(0,0.1f);
							break;
						case 4:
							m_icec5List[i].transform.GetComponent<SpriteRenderer> ().DOKill (false);
							m_icec5List[i].transform.GetComponent<SpriteRenderer> ().DOFade(0,0.1f);
							break;
						default:
							break;
						}
					}
					m_iceRoll.GetComponent<SpriteRenderer>().DOFade(0,0.1f);
					m_iceRoll.SetActive (false);
					m_iceRollItems [tag - 1].SetActive (true);
					m_iceRollItems [tag - 1].GetComponent<DynamicAsset> ().url = "cream/rolls" + m_iceData.m_iceList[tag-1] + ".png";
					if (!m_particle.activeSelf) {
						m_particle.SetActive (true);
					}
					m_particle.transform.position = m_iceRollItems [tag - 1].transform.position;
					m_particle.transform.GetComponent<Particle2DSystem> ().Play ();
					m_count++;
					print ("*********分步骤结束**************");
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_ding, 1, 0f);
					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Knife);
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Great4_1(), 1f, 0f);
					// Five distinct columns, each counted once, end the step.
					if (m_count == 5) {
						Moveout (m_scoop, 0.8f, false, 10);
						StepEnd ();
					}
				});
			}
		}

		/// <summary>
		/// While a scrape runs, lowers the second component of the clip rectangle of the scraped
		/// ice and of its chocolate, at a rate set per column, times m_timeMask. For iceC1,
		/// m_timeMask is about 3.6 after the 4 s scrape, moving the ice's value from -2.72 to about
		/// -6.32. Names other than iceC1 to iceC5 change nothing.
		/// </summary>
		void Update () {
			if(m_MaskCanMove){
				m_timeMask += Time.deltaTime * 0.9f;
				switch (m_maskIce.name) {
				case "iceC1":
					// Renderer.material gives each renderer its own material instance, so the clip
					// rectangle affects only that sprite.
					m_maskIce.GetComponent<SpriteRenderer> ().material.SetVector ("_ClipRect", new Vector4(-6.44f,-2.72f-m_timeMask,11.02F,5.39F));
					m_maskChocolate.GetComponent<SpriteRenderer> ().material.SetVector ("_ClipRect", new Vector4(-3.35f,-2.91f-m_timeMask*0.64F,6.29f,4.86f));
					break;
				case "iceC2":
					m_maskIce.GetComponent<SpriteRenderer> ().material.SetVector ("_ClipRect", new Vector4(-3.33f,-3.35f-m_timeMask*1.2F,6.96f,6.32f));
					m_maskChocolate.GetComponent<SpriteRenderer> ().material.SetVector ("_ClipRect", new Vector4(-3.15f,-11.66f-m_timeMask*1.2F,6.29f,14.86f));
					break;
				case "iceC3":
					m_maskIce.GetComponent<SpriteRenderer> ().material.SetVector ("_ClipRect", new Vector4(-2.08f,-5.92f-m_timeMask*1.3F,6.92f,9f));
					m_maskChocolate.GetComponent<SpriteRenderer> ().material.SetVector ("_ClipRect", new Vector4(-3f,-7.42f-m_timeMask*1.6F,6.29f,11.12f));
					break;
				case "iceC4":
					m_maskIce.GetComponent<SpriteRenderer> ().material.SetVector ("_ClipRect", new Vector4(-0.57f,-3.33f-m_timeMask*1.2F,5.81f,6.32f));
					m_maskChocolate.GetComponent<SpriteRenderer> ().material.SetVector ("_ClipRect", new Vector4(-3f,-2.91f-m_timeMask*0.7F,6.29f,4.86f));
					break;
				case "iceC5":
					m_maskIce.GetComponent<SpriteRenderer> ().material.SetVector ("_ClipRect", new Vector4(-0.64f,-2.5f-m_timeMask*0.9F,11.02F,4.86f));
					m_maskChocolate.GetComponent<SpriteRenderer> ().material.SetVector ("_ClipRect", new Vector4(-0.63f,-2.5f-m_timeMask*0.9F,11.02F,4.86f));
					break;
				default:
					break;
				}
			}
		}

		void onScoopDrag(MySpriteDrag drag) {
		}
	}
}
