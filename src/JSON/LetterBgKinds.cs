/// <summary>
/// Four values, Stone_1 to Stone_4, numbered 0 to 3.
/// </summary>
public enum LetterBgKinds
{
	Stone_1,
	Stone_2,
	Stone_3,
	Stone_4
}
