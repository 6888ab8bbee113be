/// <summary>
/// Color states of a cell; None is the default zero value.
/// </summary>
public enum ColorState
{
	None,
	GRAY,
	YELLOW,
	BLUE,
	HINT,
	FFOZEN,
	FFOZENDOUBLE
}
