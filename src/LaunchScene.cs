/*
 * Clears the first frame to white and plays the optional music clip. When the network check
 * reports back, it replaces the scene with the home scene. Music stops when this component is
 * disabled.
 */
using UnityEngine;

public class LaunchScene : MonoBehaviour
{
    public AudioClip bg;
    void Awake()
    {
        GL.Clear(true, true, Color.white);
    }

    void Start()
    {
        if (bg)
        {
            AudioManager.Instance.PlayMusic(bg);
        }

        PluginManager.Instance.AddNetworkCheckCallBack((obj) => {
            MySceneManager.Instance.ReplaceScene("0_1_HomeScene", 5.5f);
        });
    }

    void Update()
    {
    }

    void OnDisable()
    {
        if (bg)
        {
            AudioManager.Instance.StopAll(true);
        }
    }
}
