/*
 * Runs the bread cutting step. Start sets the three bread part images for the chosen mold and
 * registers one cut point as the knife's drag target. When the dragged knife enters a target, it
 * is paused, slid so its trigger point sits on the target, and plays a down-up cut.
 * onToolAnimationDone then removes that target, registers the next cut point and re-enables
 * dragging. The hover listener's removed count serves as the index into cutPoints, so cuts follow
 * array order. After the last cut the knife hides, and finishCutting clears the board and shows
 * the next button, which goes to step 3.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace module.Lv1
{
    public class Step2 : StepBase
    {
        public GameObject Part1;
        public GameObject Part2;
        public GameObject Part3;
        public GameObject bg;

        public Transform cutBoard;
        [Space]
        public SpriteDrag toolKnife;
        [Space]
        public Transform cutCarrot;
        public Rigidbody2D[] carrotRigidbody;
        public Collider2D[] cutPoints;
        public SpriteRenderer cutLine;

        /// <summary>
        /// Mold number in the bread paths, e.g. 1 gives Lv1_Step2/bread1_1.png to bread1_3.png.
        /// </summary>
        public int selectMold = 1;
        
        IEnumerator Start()
        {
            
            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "bg/bg1.png";
            }
            Part1.GetComponent<DynamicAsset>().url = "Lv1_Step2/bread" + selectMold + "_1.png";
            Part2.GetComponent<DynamicAsset>().url = "Lv1_Step2/bread" + selectMold + "_2.png";
            Part3.GetComponent<DynamicAsset>().url = "Lv1_Step2/bread" + selectMold + "_3.png";
            // Registers the cut point at the listener's current removed count before the knife
            // slides in after 0.5 s, so the first drag already has a target.
            addToolKnifeTarget();
            
            yield return new WaitForSeconds(0.5f);
            showTransform(toolKnife.transform);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1f, 0f);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_firstly_we_need, 1f, 0f);

            if (cutLine != null)
            {
                cutLine.gameObject.SetActive(true);

                Sequence seqCutLine = DOTween.Sequence();
                seqCutLine.Append(cutLine.DOFade(1, 0.3f).SetEase(Ease.Linear));
                seqCutLine.Append(cutLine.DOFade(0.5f, 0.3f).SetEase(Ease.Linear));
                seqCutLine.SetLoops(-1, LoopType.Restart);
                // Has the line as its id, so the DOKill on the first cut stops the loop too.
                seqCutLine.SetId(cutLine);
            }

            _nextButtonClick += nextButtonClick;
        }

        public void OnToolKnifeEnterTarget(GameObject tool, GameObject target)
        {
            // Every entry hides the cut line; after the first, this only repeats the hide.
            if (cutLine != null)
            {
                cutLine.DOKill();
                cutLine.gameObject.SetActive(false);
            }

            if (target.name == "2_collider") {
                toolKnife.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 35;
            }
            // Dragging is paused while the tweened cut plays; ResetDragState in
            // onToolAnimationDone resumes it.
            toolKnife.PauseDragState();
            moveToTargetPosition(tool, target);
        }

        protected void moveToTargetPosition(GameObject tool, GameObject target)
        {
            SpriteDrag spd = tool.GetComponent<SpriteDrag>();
            // Offset that brings the knife's trigger point onto the target; e.g. a target at (1,
            // 0) and a trigger at (0.4, 0.2) give a move of (0.6, -0.2).
            Vector3 toMove = (target.transform.position) - (spd.triggerPos.position);
            tool.transform.DOLocalMove(toMove, 0.35f).SetRelative().OnComplete(() => {
                onMoveToTargetPositionDone(tool, target);
            });
        }

        protected void onMoveToTargetPositionDone(GameObject tool, GameObject target)
        {
            // Only the knife gets the cut animation; any other tool stops here and never reaches
            // onToolAnimationDone.
            if (tool.name == "tool_knife")
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_rubbing, 1f, 0);
                tool.transform.DOLocalMoveY(-2, 0.5f).SetRelative().OnComplete(() => {
                    tool.transform.DOLocalMoveY(2, 0.5f).SetRelative().OnComplete(() => {
                        onToolAnimationDone(tool, target);
                    });
                });
            }
        }

        protected void onToolAnimationDone(GameObject tool, GameObject target)
        {
            SpriteDragHoverListener sdhl = tool.GetComponent<SpriteDragHoverListener>();
            sdhl.removeSpecifiedTarget(target.GetComponent<Collider2D>());
            // With no registered target left, the next cut point is added, and dragging resumes
            // unless that was the last cut, where addToolKnifeTarget hides the knife instead.
            if (sdhl.specifiedTargetCount() == 0)
            {
                if (tool.name == "tool_knife")
                {
                    addToolKnifeTarget();

                    int removedCount = toolKnife.GetComponent<SpriteDragHoverListener>().RemovedSpecifiedTargetCount;
                    if (removedCount != cutPoints.Length)
                    {
                        toolKnife.ResetDragState();
                    }
                }
            }
            else
            {
                SpriteDrag spd = tool.GetComponent<SpriteDrag>();
                spd.ResetDragState();
            }

            if (tool.name == "tool_knife")
            {
                int removedCount = tool.GetComponent<SpriteDragHoverListener>().RemovedSpecifiedTargetCount;
                // Shifts the cut piece's parent right, less for later cuts: with 3 cut points,
                // removed counts 1, 2 and 3 give 0.3, 0.2 and 0.1.
                target.transform.parent.DOLocalMoveX(0.1f * ((cutPoints.Length - removedCount) + 1), 0.3f).SetRelative();
            }
            
        }

        private void showHalfPeach()
        {
            cutBoard.DOLocalMoveX(7.68f, 0.5f).SetRelative().SetDelay(0.5f).OnComplete(() => {
                cutCarrot.gameObject.SetActive(true);
                cutBoard.DOLocalMoveX(-7.68f, 0.5f).SetRelative().SetDelay(0.5f).OnComplete(() => {
                    showTransform(toolKnife.transform);
                });

                addToolKnifeTarget();
            });
        }

        /// <summary>
        /// The removed count is the index of the next cut point; when it equals the number of
        /// points, cutting is complete.
        /// </summary>
        private void addToolKnifeTarget()
        {
            int removedCount = toolKnife.GetComponent<SpriteDragHoverListener>().RemovedSpecifiedTargetCount;
            if (removedCount == cutPoints.Length)
            {
                hideTransform(toolKnife.transform);
                StartCoroutine(finishCutting());
            }
            else
            {
                SpriteDragHoverListener sdhl = toolKnife.GetComponent<SpriteDragHoverListener>();
                sdhl.addSpecifiedTarget(cutPoints[removedCount]);
            }
        }

        /// <summary>
        /// Marks the step finished in the menu, waits 1 s, then hides the board and bread parts and
        /// shows the next button.
        /// </summary>
        private IEnumerator finishCutting()
        {
            if (menuLayer)
            {
                menuLayer.MakeFinish(MenuLayer.toasts2);
            }
            yield return new WaitForSeconds(1);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_fabulous, 1f, 0f);

            hideTransform(cutBoard);
            hideTransform(Part1.transform);
            hideTransform(Part2.transform);
            hideTransform(Part3.transform);

            
            showNextButton();
        }

        private void nextButtonClick()
        {
            goStep(3);
        }
    }
}
