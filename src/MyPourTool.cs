/*
 * Animates this object pouring into a target through one DOTween sequence: it jumps to the target
 * plus targetOffset, tilts by rotateAngle about local Z, then waits or hops for pourTime. If
 * canGotoPourFish is set, it tilts back, slides to world point (10,0,0) and may be destroyed.
 * Callbacks fire in stage order: begin, pouring, finish, finish-rotate, end.
 */
using UnityEngine;

using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;


public class MyPourTool : MonoBehaviour {

	/// <summary>
	/// Static, so one flag spans every instance, and whichever pour ends first clears it.
	/// </summary>
	public static bool isPouring = false;

	public GameObject target;

	public GameObject triggle;

	public Vector3 targetOffset = Vector3.zero;

	public float rotateAngle = 90;

	public float pourTime = 3.0f;
	
	public float tweenTimeDisappear = 0.8f;

	public enum PourAnimationType
	{
		Normal,

		Jump,

		Circle
	}
	public PourAnimationType animationType;

	public bool  disAppearAffterEffect = true;

	//倒出材料动画开始回调
	public delegate void VoidDelegate();

	public VoidDelegate onPourBegin;

	//倒入材料的时候 回调
	public VoidDelegate onPouring;


	//倒入动画完成之后的回调
	public VoidDelegate onPourFinish;

	public VoidDelegate onPourFinishRotate;


	public VoidDelegate onPourEnd;

	//是否允许 转回来
	public bool  canGotoPourFish;


	void Start () {
	
		if(target == null)
		{
			// Defaulting target to this object makes the jump land at its own position plus
			// targetOffset.
			target = gameObject;
		}
		if(triggle == null)
		{
			triggle = gameObject;
		}
	}


	public void DoPourIngredient ()
	{
		isPouring = true;
		if (onPourBegin != null) {
			onPourBegin ();
		}

		Sequence pourSeque = DOTween.Sequence();

		// SetDelay here acts on the whole sequence, so the 0.2 s wait comes before the first jump.
		pourSeque.Append (this.gameObject.transform.DOJump ( target.transform.position + targetOffset, 1.0f, 1, 1.0f))
			.SetDelay (0.2f)
			.Append (this.gameObject.transform.DORotate (new Vector3 (0f, 0f, rotateAngle), 0.5f, RotateMode.LocalAxisAdd))
			
			.AppendCallback (() => {
				if (onPouring != null) {
					onPouring ();
				}
			});

		if(animationType == PourAnimationType.Normal)
		{
			pourSeque.AppendInterval(pourTime);
		}
		else if(animationType == PourAnimationType.Jump)
		{


			// Halves only the vertical offset: offset (0,2,0) hops three times to 1 unit above the
			// target.
			Vector3 targetPos = target.transform.position + new Vector3(targetOffset.x,targetOffset.y/2,targetOffset.z);

			pourSeque.Append (this.gameObject.transform.DOJump (targetPos, 1.0f, 3, pourTime));
		}
		else if(animationType == PourAnimationType.Circle)
		{
			Vector3 offset = transform.localPosition;
		}

		pourSeque.AppendCallback (() => {
				
			if(onPourFinish != null)
			{
				onPourFinish();
			}
		});

		// When false, the object stays tilted at the target and is never moved or destroyed.
		if(canGotoPourFish)
		{
		pourSeque.Append (this.gameObject.transform.DORotate (new Vector3 (0f, 0f, - rotateAngle), 0.5f, RotateMode.LocalAxisAdd));
			pourSeque.AppendCallback (() => {
				if (onPourFinishRotate != null) {
					onPourFinishRotate ();
				}
			});

			pourSeque.Append (this.gameObject.transform.DOMove (new Vector3 (10,0,0), tweenTimeDisappear ).SetEase( Ease.InOutBack));


			if(disAppearAffterEffect)
				pourSeque.AppendCallback (() => {
					Destroy(this.gameObject.gameObject);
				});
		}

		// Clearing the flag first lets onPourEnd see isPouring as false.
		pourSeque.AppendCallback (() => {
			isPouring = false;
			if (onPourEnd != null) {
				onPourEnd ();
			}
		});

	}
}
