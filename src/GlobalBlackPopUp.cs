/*
 * Shows a full-screen black overlay loaded from a Resources prefab and tracks it in one static
 * field. Remove destroys it and clears the field, so the next Show loads a fresh copy. Callers can
 * chain work after the overlay is opaque through the optional callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class GlobalBlackPopUp : MonoBehaviour
{
    public Image img;
    private static GlobalBlackPopUp _Instance;

    public Sprite loadingSprite;

    void Awake()
    {
        // Any instance placed in a scene becomes the shared one, so Show reuses it instead of
        // loading the prefab.
        _Instance = this;
    }

    public static void Show(bool isFade = false, Action callBack = null)
    {
        if (_Instance == null)
        {
            _Instance = Instantiate(Resources.Load<GlobalBlackPopUp>("CCATS1072/BlackBlock"));
            _Instance.img.DOKill();
            _Instance.img.color = Color.black;

            if (isFade)
            {
                _Instance.img.DOFade(1.1f, 0.5f).OnComplete(() =>
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                });
            }
            else
            {
                if (callBack != null)
                {
                    callBack();
                }
            }
        }
        else
        {
            if (isFade)
            {
                _Instance.img.DOKill();
                _Instance.img.color = Color.black;
                _Instance.img.DOFade(1.1f, 0.5f).OnComplete(() =>
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                });
            }
        }
    }

    public static void Remove()
    {
        if (_Instance)
        {
            Destroy(_Instance.gameObject);
            _Instance = null;
        }
    }

    public static void ShowLoading(Action callBack = null)
    {
        // Runs the callback at once and shows nothing.
        if (callBack != null)
        {
            callBack();
        }
    }
}
