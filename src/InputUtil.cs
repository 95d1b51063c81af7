/// <summary>
/// Input state shared by the game: isOnUI is set while an overlay (the scene loading page) takes
/// the pointer.
/// </summary>
public static class InputUtil
{
    public static bool isOnUI;
}
