/// <summary>
/// Closes the screen like a blind and opens it again (prefab "Transitions/Blind").
/// </summary>
public class BlindTransition : TransitionBase
{
    /// <summary>
    /// Passed to the enter and exit handlers as the transition type.
    /// </summary>
    public override TransitionType Type => TransitionType.Blind;
}
