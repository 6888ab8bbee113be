/*
 * Compact is 0 and Indent is 1, so default(JSONTextMode) is Compact.
 */
namespace SimpleJSON
{
	public enum JSONTextMode
	{
		Compact,
		Indent
	}
}
