/// <summary>
/// Internal, so only this assembly sees it. It has four states, with Ready as the default.
/// </summary>
internal enum LuckySpinState
{
	Ready,
	Stopping,
	Claim,
	Closed
}
