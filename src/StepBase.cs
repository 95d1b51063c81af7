using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One step of a level: an object beside the other steps (Step0, Step1, ...) under one parent,
/// active while it is the step being played. While enabled it hears the Next button and calls
/// _nextButtonClick; StepEnd shows Next, and goStep(n) leaves this step for the sibling named
/// "Step" + n, whether or not the level's step list names it. The button helpers ask
/// GameUIManager to show or hide its buttons; Movein and Moveout slide the step's objects in and
/// out, calling _moveinEndAction and _moveoutEndAction when they get there. The drag handlers
/// bring a dragged object to the front sorting layer and put it back on the item layer.
/// </summary>
public class StepBase : MonoBehaviour
{
    protected string itemsortingLayerName = "Item";
    protected string frontsortingLayerName = "Front";
    protected string defaultsortingLayerName = "Default";

    protected Action _nextButtonClick;
    protected Action _moveinEndAction;
    protected Action _moveoutEndAction;

    /// <summary>
    /// A counter the steps keep for themselves (the eating step counts its loaded parts in it).
    /// </summary>
    protected int m_initCount;

    /// <summary>
    /// The level's ingredient menu, kept by the level controller.
    /// </summary>
    protected MenuLayer menuLayer
    {
        get
        {
            ModuleBase module = FindObjectOfType<ModuleBase>();
            return module != null ? module.menuLayer : null;
        }
    }

    protected virtual void OnEnable()
    {
        Messenger.AddListener(GameUIManager.EVENT_CLICK_NEXT_BTN, OnNextButton);
    }

    protected virtual void OnDisable()
    {
        Messenger.RemoveListener(GameUIManager.EVENT_CLICK_NEXT_BTN, OnNextButton);
    }

    /// <summary>
    /// The step's work is done: Next shows.
    /// </summary>
    protected virtual void StepEnd()
    {
        showNextButton();
    }

    /// <summary>
    /// Hides Next and leaves this step for its sibling named "Step" + index, found by name now,
    /// so steps that replace themselves with copies are found too.
    /// </summary>
    protected void goStep(int index)
    {
        string stepName = "Step" + index;
        GameObject next = null;
        foreach (Transform sibling in transform.parent)
        {
            if (sibling != transform && sibling.name == stepName)
            {
                next = sibling.gameObject;
                break;
            }
        }
        hideNextButton();
        gameObject.SetActive(false);
        next.SetActive(true);
    }

    /// <summary>
    /// Shows go (one slid out before comes back) and slides it in along x from offsetX units away
    /// to where it stands now plus offset, over duration seconds, then calls _moveinEndAction.
    /// </summary>
    protected void Movein(GameObject go, float duration = 0.8f, float offsetX = 10f, Vector3 offset = default(Vector3))
    {
        go.SetActive(true);
        Vector3 end = go.transform.position + offset;
        go.transform.position = end + new Vector3(offsetX, 0, 0);
        go.transform.DOMove(end, duration).OnComplete(() =>
        {
            if (_moveinEndAction != null)
            {
                _moveinEndAction();
            }
        });
    }

    /// <summary>
    /// Slides go offsetX units along x over duration seconds, then hides it (or destroys it with
    /// destroy) and calls _moveoutEndAction.
    /// </summary>
    protected void Moveout(GameObject go, float duration = 0.8f, bool destroy = false, float offsetX = 10f)
    {
        go.transform.DOMove(go.transform.position + new Vector3(offsetX, 0, 0), duration).OnComplete(() =>
        {
            if (destroy)
            {
                Destroy(go);
            }
            else
            {
                go.SetActive(false);
            }
            if (_moveoutEndAction != null)
            {
                _moveoutEndAction();
            }
        });
    }

    /// <summary>
    /// Shows t and slides it in.
    /// </summary>
    protected void showTransform(Transform t)
    {
        Movein(t.gameObject);
    }

    /// <summary>
    /// Slides t out and hides it.
    /// </summary>
    protected void hideTransform(Transform t)
    {
        Moveout(t.gameObject);
    }

    protected virtual void OnBeginDragActionFood(MySpriteDrag spriteDrag)
    {
        SetSortingLayer(spriteDrag, frontsortingLayerName);
    }

    protected virtual void OnEndDragActionFood(MySpriteDrag spriteDrag)
    {
        SetSortingLayer(spriteDrag, itemsortingLayerName);
    }

    protected virtual void OnTweenBackActionFood(MySpriteDrag spriteDrag)
    {
        SetSortingLayer(spriteDrag, itemsortingLayerName);
    }

    protected void showNextButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_NEXT_BTN);
    }

    protected void hideNextButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_NEXT_BTN);
    }

    protected void showStartButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_START_BTN);
    }

    protected void hideStartButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_START_BTN);
    }

    protected void showResetButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_RESET_BTN);
    }

    protected void hideResetButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_RESET_BTN);
    }

    protected void showEatButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_EAT_BTN);
    }

    /// <summary>
    /// Also reached by name, through Invoke("hideEatButton", delay).
    /// </summary>
    protected void hideEatButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_EAT_BTN);
    }

    protected void showEatAgainButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_EATAGAIN_BTN);
    }

    protected void hideEatAgainButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_EATAGAIN_BTN);
    }

    private void OnNextButton()
    {
        if (_nextButtonClick != null)
        {
            _nextButtonClick();
        }
    }

    private void SetSortingLayer(MySpriteDrag spriteDrag, string layerName)
    {
        SpriteRenderer spriteRenderer = spriteDrag.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingLayerName = layerName;
        }
    }
}
