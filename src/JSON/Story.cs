/// <summary>
/// The member names are lowercase, so ToString gives text such as "stickman".
/// </summary>
public enum Story
{
	stickman,
	uniform,
	challenge,
	nothing
}
