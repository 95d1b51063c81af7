/*
 * Controls the home page. Start routes UI clicks to an empty handler, and once the logo's show
 * effect ends it opens the home UI layer, scales the logo and plays a voice line and a loading
 * sound. It also enters the home module with ads unless they were removed by purchase, sways the
 * background light, and starts background music if none is playing. Escape opens an exit popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class HomeSceneController : GamePageManager
{
    public GameObject m_logo;

    ExitPopUp m_exitPop;
    public GameObject bglight;
    // Use this for initialization
    protected override void Start()
    {
        m_showHomeBtn = false;
        base.Start();
        MyGlobalManager.Instance.SendEnterGame();
        m_gameUI.GetComponent<GameUIManager>().onClick = OnUIButtonClick;
        m_logo.GetComponent<UIEffect>().OnShowEnd += delegate ()
        {
            Debug.Log("======m_logo  show finish");
            m_gameUI.GetComponent<GameUIManager>().ShowUILayer(GameUIManager.GameUIType.HomeUI);
            m_logo.GetComponent<ScaleEffect>().Show();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_magic_rainbow_foods);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_loading1);
        };
        GameData.instance.isShowAd = false;
		ModuleManager.Instance.EnterModule("food1.0_home", !PluginManager.Instance.IsAdRemovedByIAP);


        if (bglight)
        {            
            // Moves 1 unit left over 5 seconds and back, looping forever.
            bglight.transform.DOMoveX(bglight.transform.position.x - 1f, 5).SetLoops(-1, LoopType.Yoyo);
        }

        if (!BgMusicPlayer.IsPlayingBgMusic)
        {
            BgMusicPlayer.PlayBgMusic();
        }
    }




    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // A popup is created only while none is held, so repeated Escape presses don't stack
            // popups.
            if(m_exitPop == null)
                m_exitPop = ExitPopUp.CreateAlert();
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
        AudioManager.Instance.StopSoundEffect(SoundConfig.Vo_magic_rainbow_foods);
    }

    void OnUIButtonClick(GameObject go)
    {

    }
   


    public void DelayPlay(float playtime, float pausetime, string path)
	{
		// A pause of 0.01 seconds or less plays the track once; longer pauses start a play and
		// stop cycle.
		if (pausetime > 0.01)
		{
			StartCoroutine(DoDelayPlay(playtime, pausetime, path));
		}
		else
		{
			this.PlayMusic(path);
		}
	}

	IEnumerator DoDelayPlay(float playtime, float pausetime, string path)
	{
		// Runs until coroutines stop, e.g. in OnDisable; each cycle plays for playtime seconds,
		// then stays silent for pausetime seconds.
		while (true)
		{
			PlayMusic(path);
			yield return new WaitForSeconds(playtime);
			StopMusic(path);
			yield return new WaitForSeconds(pausetime);
		}
	}

	void PlayMusic(string path)
	{
		AudioManager.Instance.PlayMusic(path);
    }

	void StopMusic(string path)
	{
		AudioManager.Instance.StopMusicByPath(path);
	}


	
}
