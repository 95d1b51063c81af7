using UnityEngine.EventSystems;

/// <summary>
/// Input state shared by the game: isOnUI is set while an overlay (the scene loading page) takes
/// the pointer. CheckMouseOnUI tells whether the pointer is on UI that takes it, so a tap there
/// is not also a tap on the scene behind.
/// </summary>
public static class InputUtil
{
    public static bool isOnUI;

    /// <summary>
    /// True while an overlay takes the pointer, or when a UI object of the scene's event system is
    /// under the pointer.
    /// </summary>
    public static bool CheckMouseOnUI()
    {
        return isOnUI || (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject());
    }
}
