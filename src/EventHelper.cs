/// <summary>
/// Names of the screens the game reports through ModuleManager.EnterModule.
/// </summary>
public static class EventHelper
{
    /// <summary>
    /// One per level in map order: rainbow bread, cotton candy, ice cream rolls, marshmallow and
    /// rainbow latte, named like the home ("food1.0_home") and map ("food1.0_select") screens.
    /// </summary>
    public static string[] LevelScreenNames = new string[]
    {
        "food1.0_level1",
        "food1.0_level2",
        "food1.0_level3",
        "food1.0_level4",
        "food1.0_level5"
    };
}
