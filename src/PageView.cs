namespace UnityEngine.UI
{
    /// <summary>
    /// A scroll view turned a page at a time. The levels use only its content, where the pages'
    /// items are made.
    /// </summary>
    public class PageView : ScrollRect
    {
    }
}
