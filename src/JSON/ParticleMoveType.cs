/// <summary>
/// Three movement kinds, with LeftUp as 0 and therefore the default.
/// </summary>
public enum ParticleMoveType
{
	LeftUp,
	RightUp,
	Circle
}
