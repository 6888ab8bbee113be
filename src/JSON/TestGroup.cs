/// <summary>
/// None is 0, followed by A to H as 1 to 8.
/// </summary>
public enum TestGroup
{
	None,
	A,
	B,
	C,
	D,
	E,
	F,
	G,
	H
}
