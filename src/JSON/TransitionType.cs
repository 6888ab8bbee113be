/// <summary>
/// None is 0, so an unset TransitionType is None.
/// </summary>
public enum TransitionType
{
	None,
	Flash,
	Blind
}
