using UnityEngine.UI;

/// <summary>
/// A scroll view whose items come round again. The levels only keep a reference to one; nothing
/// of it is called.
/// </summary>
public class LoopScrollView : ScrollRect
{
}
