using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The controller of a level, above its steps. InitSteps finds the steps by name among the
/// controller's descendants and starts the first (the others wait inactive until a step goes on
/// to them). It keeps the level's ingredient menu (menuLayer) and the lock picture (ScreenLock),
/// which CheckLocked shows while the level's food is locked, and asks GameUIManager for the Home
/// and Menu buttons. Start, OnEnable and OnDisable are for the level controllers to extend.
/// </summary>
public class ModuleBase : MonoBehaviour
{
    public MenuLayer menuLayer;
    public GameObject ScreenLock;

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Starts the first of the named steps the level has and leaves the others inactive.
    /// </summary>
    protected void InitSteps(string[] stepNames)
    {
        bool started = false;
        foreach (string stepName in stepNames)
        {
            Transform step = FindStep(transform, stepName);
            if (step == null)
            {
                Debug.LogWarning("No step named " + stepName + " under " + name);
                continue;
            }
            step.gameObject.SetActive(!started);
            started = true;
        }
    }

    /// <summary>
    /// Shows lockObject's Image while the food is locked (neither the food pack nor everything
    /// is unlocked), and hides it otherwise.
    /// </summary>
    protected void CheckLocked(GameObject lockObject)
    {
        if (lockObject == null)
        {
            return;
        }
        Image image = lockObject.GetComponent<Image>();
        if (image != null)
        {
            image.enabled = !(UnlockManager.instance.isAllUnlocked || UnlockManager.instance.isFoodUnlocked);
        }
    }

    protected void showHomeButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_HOME_BTN);
    }

    protected void showMenuButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_MENU_BTN);
    }

    // Breadth first, so a step right under the controller is found before a deeper namesake.
    private static Transform FindStep(Transform root, string stepName)
    {
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(root);
        while (queue.Count > 0)
        {
            Transform current = queue.Dequeue();
            foreach (Transform child in current)
            {
                if (child.name == stepName)
                {
                    return child;
                }
                queue.Enqueue(child);
            }
        }
        return null;
    }
}
