/*
 * Bounce effect for an item. The first BeginEffect call plays a sound and squashes and stretches
 * the transform on X and Y for one second, then raises OnDown when the X sequence ends. Later
 * calls are ignored because the click flag is only ever set to true.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class ItemEffect : ItemEffectBase
{
    /// <summary>
    /// 邦邦效果
    /// </summary>
    bool is_click = false;
    public delegate void VoidDelegate1();
    public event VoidDelegate1 OnDown;
    Transform m_transform;
    Vector3 m_originalScale;
    // Use this for initialization
    void Start()
    {
        m_transform = transform;
        // Captured in Start, so every bounce settles back to the scale the item had at startup.
        m_originalScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void BeginEffect()
    {
        if (is_click) return;
        is_click = true;
        base.BeginEffect();
        // If Start has not run yet, no tween plays, but the flag stays set.
        if(!m_transform)
            return;
        Sequence sound = DOTween.Sequence();
        sound.AppendCallback(() =>
        {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_glass_cover);
        });
        // A zero scale would make every tween target zero, so one is used instead.
        if(m_originalScale==Vector3.zero)
            m_originalScale = Vector3.one;
        Sequence sx = DOTween.Sequence();
        // Five 0.2 second steps: X goes to 0.7, 1.15, 0.7, 1.15 and 1 times the original while Y
        // runs in opposite phase, so the item squashes and stretches.
        sx.Append(m_transform.DOScaleX(m_originalScale.x * 0.7f, 0.2f));
        sx.Append(m_transform.DOScaleX(m_originalScale.x * 1.15f, 0.2f));
        sx.Append(m_transform.DOScaleX(m_originalScale.x * 0.7f, 0.2f));
        sx.Append(m_transform.DOScaleX(m_originalScale.x * 1.15f, 0.2f));
        sx.Append(m_transform.DOScaleX(m_originalScale.x * 1f, 0.2f));
        sx.Play().OnComplete(() =>
        {
            if (OnDown != null)
                OnDown();
        });



        Sequence sy = DOTween.Sequence();
        sy.Append(m_transform.DOScaleY(m_originalScale.y * 1.15f, 0.2f));
        sy.Append(m_transform.DOScaleY(m_originalScale.y * 0.9f, 0.2f));
        sy.Append(m_transform.DOScaleY(m_originalScale.y * 1.15f, 0.2f));
        sy.Append(m_transform.DOScaleY(m_originalScale.y * 0.9f, 0.2f));
        sy.Append(m_transform.DOScaleY(m_originalScale.y * 1f, 0.2f));
        sy.Play();
    }

    public override void EndEffect()
    {
        base.EndEffect();
       
    }

}
