/// <summary>
/// Adds nothing to LogicBase, so it inherits all of its hover, tagging and drop relaying.
/// </summary>
public class IceScrollLogic : LogicBase
{
}
