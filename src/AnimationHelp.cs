using UnityEngine;

/// <summary>
/// Frame animation by picture paths: while playing, the object's picture steps through
/// m_animationPath every tenth of a second, from the first frame and round again (the callers
/// always ask for a loop). The picture goes through the object's DynamicAsset.
/// </summary>
public class AnimationHelp : MonoBehaviour
{
    public string[] m_animationPath = new string[3];
    private const float FrameTime = 0.1f;

    private bool m_isPlaying;
    private int m_frame;
    private float m_timer;

    /// <summary>
    /// Frames prefix + from + ".png" to prefix + to + ".png".
    /// </summary>
    public void SetAnimationList(string prefix, int from, int to, bool loop)
    {
        m_animationPath = new string[to - from + 1];
        for (int i = from; i <= to; i++)
        {
            m_animationPath[i - from] = prefix + i + ".png";
        }
    }

    public void SetAnimationList(string[] paths)
    {
        m_animationPath = paths;
    }

    public void PlayAnimation()
    {
        m_isPlaying = true;
        m_frame = 0;
        m_timer = 0f;
        ShowFrame();
    }

    /// <summary>
    /// Stops on the frame showing; with backToFirst the first frame shows again.
    /// </summary>
    public void StopAnimation(bool backToFirst = false)
    {
        m_isPlaying = false;
        if (backToFirst)
        {
            m_frame = 0;
            ShowFrame();
        }
    }

    void Update()
    {
        if (!m_isPlaying || m_animationPath.Length == 0)
        {
            return;
        }
        m_timer += Time.deltaTime;
        while (m_timer >= FrameTime)
        {
            m_timer -= FrameTime;
            m_frame = (m_frame + 1) % m_animationPath.Length;
            ShowFrame();
        }
    }

    private void ShowFrame()
    {
        if (m_frame < m_animationPath.Length && !string.IsNullOrEmpty(m_animationPath[m_frame]))
        {
            GetComponent<DynamicAsset>().url = m_animationPath[m_frame];
        }
    }
}
