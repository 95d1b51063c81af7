using System.Collections;
using UnityEngine;

/// <summary>
/// Base for the scene's page script. Start shows or hides the button bar's Home button, as
/// m_showHomeBtn says, and starts the preload; the preload ends one frame later, once every
/// object of the page has started, with displayPreLoadTextures and then PreLoadComplete.
/// </summary>
public class BasePageManager : MonoBehaviour
{
    public bool m_showHomeBtn = true;

    /// <summary>
    /// The page's button bar, carrying a GameUIManager.
    /// </summary>
    public GameObject m_gameUI;

    protected virtual void Start()
    {
        if (m_gameUI && m_gameUI.GetComponent<GameUIManager>())
        {
            m_gameUI.GetComponent<GameUIManager>().ShowButton(GameUIManager.HomeStr, m_showHomeBtn);
        }
        StartCoroutine(PreLoad());
    }

    IEnumerator PreLoad()
    {
        yield return null;
        displayPreLoadTextures();
        PreLoadComplete();
    }

    protected virtual void displayPreLoadTextures()
    {
    }

    protected virtual void PreLoadComplete()
    {
    }

    protected virtual void OnDestroy()
    {
    }
}
