/*
 * Shows a cup built from sprite parts loaded from StreamingAssets: body, front, back lid and front
 * lid. Each path joins a base path, the one-based cup number and a suffix. UpdateCup with an index
 * switches to a new non-negative index and reloads; a click raises onCupClick with the cup object,
 * and CoverLid shows or hides both lids.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UICup : MonoBehaviour
{

	public GameObject m_body;
	public GameObject m_bodyFront;
	public string m_cupPath;
	public string m_cupFrontSuf;
	public string m_cupBackSuf;
	public GameObject m_lidBack;
	public GameObject m_lidFront;
	public string m_lidPath;
	public string m_lidFrontSuf;
	public string m_lidBackSuf;

	/// <summary>
	/// Starts at -1, so if Start loads before an index is set, the paths use the number 0.
	/// </summary>
	public int m_cupIndex = -1;


	public event System.Action<GameObject> onCupClick;

	// Use this for initialization
	void Start ()
	{
		UpdateCup();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void UpdateCup(int index)
	{
		// Negative or unchanged indices are ignored, so repeating the current index causes no
		// reload.
		if (index < 0)
			return;
		if (m_cupIndex == index)
			return;
		m_cupIndex = index;
		// After a change, only the front is sure to pick up the new number; body and lids keep any
		// sprite they already have.
		UpdateCup();

	}

	/// <summary>
	/// Each file is m_cupPath + (m_cupIndex + 1) + suffix + ".png", so index 0 with suffix "_b"
	/// loads "&lt;path&gt;1_b.png". Body and lids each load only while they have no sprite, but the
	/// front reloads on every call.
	/// </summary>
	void UpdateCup()
	{
		if (m_body && m_body.GetComponent<SpriteRenderer>().sprite == null)
		{
			StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_cupPath + (m_cupIndex + 1) + m_cupBackSuf + ".png", m_body,()=>{
				// Once the body sprite has loaded, its collider takes the sprite's size so clicks
				// match the image.
				if(m_body.GetComponent<BoxCollider2D>()!=null){
                Debug.Log("=================m_body.GetComponent<SpriteRenderer>().size ====="+ m_body.GetComponent<SpriteRenderer>().size);

					m_body.GetComponent<BoxCollider2D>().size = m_body.GetComponent<SpriteRenderer>().size;

					}
			}));
		}	
		if (m_bodyFront) {
			StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_cupPath + (m_cupIndex + 1) + m_cupFrontSuf + ".png", m_bodyFront));
            Debug.Log("=================m_bodyFront =====" + m_cupPath + (m_cupIndex + 1) + m_cupFrontSuf + ".png"); 

        }
		if (m_lidBack && m_lidBack.GetComponent<SpriteRenderer>().sprite == null)
		{
			StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_cupPath + (m_cupIndex + 1) + m_lidBackSuf + ".png", m_lidBack));
		}

		if (m_lidFront && m_lidFront.GetComponent<SpriteRenderer>().sprite == null)
		{
			StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_cupPath + (m_cupIndex + 1) + m_lidFrontSuf + ".png", m_lidFront));
		}
	}

	public void OnCupClick()
	{
		 // Requires a BaseObject on this object; its tag is read only for the log line.
		 int cuptag = gameObject.GetComponent<BaseObject>().tag;
        Debug.Log("=================on cup click ====="+cuptag);
		if (onCupClick != null)
		{
			onCupClick(gameObject);
		}

	}
	public void CoverLid(bool cover = true)
	{
		// Each lid is toggled only if assigned; passing false hides both.
		if (m_lidBack)
		{
			m_lidBack.SetActive(cover);
		}
		if (m_lidFront)
		{
			m_lidFront.SetActive(cover);
		}
	}
}
