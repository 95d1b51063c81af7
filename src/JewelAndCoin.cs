/*
 * A collectible pops up, lands at a random spot, then flies into the object named "wallet" and is
 * removed, either when clicked or on its own after a delay. Start plays a short jump, and when it
 * finishes it sends the item to a random point inside x_vec and y_vec, enables the collider and
 * starts the timer. Update calls TweenMove once the timer passes 1.6 seconds, and OnMouseDown
 * calls it directly. TweenMove runs two tween sequences at the same time, one for the flight and
 * wallet pulse and one for the shrink and Destroy.
 */
using UnityEngine;
using DG.Tweening;
public class JewelAndCoin : MonoBehaviour
{
	/// <summary>
	/// x_vec and y_vec are (min, max) pairs for the landing point: x from -2.5 to 2.5 and y from -3
	/// to 1.
	/// </summary>
	public Vector2 x_vec = new Vector2(-2.5f,2.5f);
	public Vector2 y_vec = new Vector2(-3f, 1f);
	GameObject wallet;
	Vector3 boxWorldPos;
    private float time = 1.6f;
    private float timer=0.0f;
    private bool m_canCaucualteTime = false;

	void Start ()
	{
		// The scene must hold an object named "wallet" when Start runs, because Find returns null
		// otherwise and the .gameObject access throws.
		wallet = GameObject.Find ("wallet").gameObject;
        transform.DOJump(transform.position + new Vector3(0, 0.3f, 0), 1f, 1, 0.3f).OnComplete(() =>
            {
                transform.DOMove(new Vector3(Random.Range(x_vec.x, x_vec.y), Random.Range(y_vec.x, y_vec.y), 0), 0.6f);
                // OnMouseDown needs this collider, so the item only becomes clickable once the
                // jump has finished.
                transform.GetComponent<BoxCollider2D>().enabled = true;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_pick_up_coins, 1, 0);
                m_canCaucualteTime = true;
            });
	}

	void Update(){
        if (m_canCaucualteTime)
        {
            timer += Time.deltaTime;
			// The timer starts as the 0.6 s landing move begins, so the automatic collect fires
			// about 1.6 s later, well after the item has landed.
			if(timer > time){
                timer=0;
				m_canCaucualteTime = false;
				if(this.gameObject != null){
					TweenMove();
				}
			}
		}
	}

    void OnMouseDown()
    {
		
        if (this.gameObject != null)
        {
			
            TweenMove();
        }
    }

	/// <summary>
	/// Runs once: the flight turns off the collider and the timer, so neither a click nor the
	/// auto-collect starts a second move and destroy.
	/// </summary>
	void TweenMove(){
        transform.GetComponent<BoxCollider2D>().enabled = false;
        m_canCaucualteTime = false;
        // The item flies to the wallet in 0.8 s, then the wallet grows to 1.2 in 0.15 s; the
        // sequence's OnComplete plays the sound and shrinks the wallet back to 1.
        Sequence sequ = DOTween.Sequence();
        sequ.Append(this.transform.DOMove(wallet.transform.position, 0.8f)
            .SetEase(Ease.InOutSine)
            );
        sequ.Append(wallet.transform.DOScale(1.2f, 0.15f)).OnComplete(
			() =>
            {
                 
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_coin_toss_into_piggy_bank, 1, 0);
                wallet.transform.DOScale(1f, 0.15f);
            });
        

        // Both sequences start together: after 0.5 s the item shrinks for 0.3 s, so it is
        // destroyed at about 0.8 s, when the flight ends.
        Sequence sequ2 = DOTween.Sequence();
        sequ2.AppendInterval(0.5f).OnComplete(
          () =>
            {
                this.transform.DOScale(0, 0.3f).OnComplete(
				() =>{Destroy(this.gameObject);});
                
            });
	}
}
