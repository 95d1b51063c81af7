/*
 * Drives a blender with an on/off switch. Start finds the switchOn, switchOff and blender children
 * and gives the blender texture path to AnimationHelp. The switch methods then keep the two switch
 * sprites and the animation in step with m_isSwitch.
 */
using UnityEngine;
using DG.Tweening;

public class BlenderMachine : MonoBehaviour
{
    private GameObject m_switchOn;
    private GameObject m_switchOff;
    private GameObject m_blender;
    private AnimationHelp m_animHelp;
    private bool m_isSwitch;
	public bool isCanSwitch = true;
    private string m_path = "Texture/macaron/2/blender";

    // Use this for initialization
    void Start()
    {
        // Transform.Find returns null for a missing child, so these names must match the children
        // or Start throws.
        m_switchOn = transform.Find("switchOn").gameObject;
        m_switchOff = transform.Find("switchOff").gameObject;
        m_blender = transform.Find("blender").gameObject;
        m_animHelp = m_blender.GetComponent<AnimationHelp>();
        m_animHelp.SetAnimationList(m_path, 1, 3, true);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The toggle does nothing while isCanSwitch is false, and the state and sprites stay as they
    /// are.
    /// </summary>
    public void OnSwitch()
    {
        if(!isCanSwitch)
            return;
        m_isSwitch = !m_isSwitch;
        if (m_isSwitch)
        {
            m_switchOn.SetActive(true);
            m_switchOff.SetActive(false);
            StartBlend();
        }
        else
        {
            m_switchOff.SetActive(true);
            m_switchOn.SetActive(false);
            StopBlend();
        }
    }

    /// <summary>
    /// TurnOn and TurnOff return early when already in the requested state, so the animation is
    /// never started or stopped twice.
    /// </summary>
    public void TurnOn()
    {
        if (m_isSwitch)
            return;
        m_isSwitch = true;
        m_switchOn.SetActive(true);
        m_switchOff.SetActive(false);
        StartBlend();
    }

    public void TurnOff()
    {
        if (!m_isSwitch)
            return;
        m_isSwitch = false;
        m_switchOff.SetActive(true);
        m_switchOn.SetActive(false);
        StopBlend();
    }

    public void StartBlend()
    {
        m_animHelp.PlayAnimation();
    }

    public void StopBlend()
    {
        m_animHelp.StopAnimation();
    }


}
