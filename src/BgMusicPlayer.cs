using DragonU3DSDK;
using UnityEngine;

/// <summary>
/// Class BgMusicPlayer.
/// </summary>
public class BgMusicPlayer : MonoBehaviour
{
    public static BgMusicPlayer ms_Instance;
    public static bool IsPlayingBgMusic = false;


    /// <summary>
    /// Handles backgroud music around this app. Killing old ones and playing new ones.
    /// </summary>
    void Awake()
    {
        // Only the first instance survives; later copies destroy their own GameObject.
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }


    /// <summary>
    /// Starts this instance.
    /// </summary>
    void Start()
    {
        // Keeps the survivor alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// 停止播放音乐
    /// </summary>
    public static void StopBgMusic()
    {
        // 暂停播放音乐
        IsPlayingBgMusic = false;
        AudioManager.Instance.StopBgMusic();
        Debug.Log("停止播放音乐啦！");
    }

    /// <summary>
    /// 开始播放音乐
    /// </summary>
    public static void PlayBgMusic()
    {
        Debug.Log("开始播放音乐啦！");
        AudioManager.Instance.PlayBgMusic(SoundConfig.Bgm_make, true);
        // The flag is set after the play call, so it is true only once playback has been
        // requested.
        IsPlayingBgMusic = true;
    }

}
