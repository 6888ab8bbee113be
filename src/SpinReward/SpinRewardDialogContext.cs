/// <summary>
/// Context type for the spin-reward dialog; it adds no data of its own.
/// </summary>
public class SpinRewardDialogContext : DialogContext
{
    public SpinRewardDialogContext() : base() { }
}
