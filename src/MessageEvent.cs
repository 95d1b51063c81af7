/// <summary>
/// Names of the messages the level steps send through Messenger: show the tap hint at a world
/// position, and hide it again. GameIndicator hears them.
/// </summary>
public static class MessageEvent
{
    public const string EVENT_SHOW_TAP = "EVENT_SHOW_TAP";
    public const string EVENT_HIDE_TAP = "EVENT_HIDE_TAP";
}
