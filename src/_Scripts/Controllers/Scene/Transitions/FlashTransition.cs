/// <summary>
/// Flashes the screen (prefab "Transitions/Flash").
/// </summary>
public class FlashTransition : TransitionBase
{
    /// <summary>
    /// Passed to the enter and exit handlers as the transition type.
    /// </summary>
    public override TransitionType Type => TransitionType.Flash;
}
