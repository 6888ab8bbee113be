/*
 * Array starts at 1, so Object to None run from 2 to 7 and no member has the value 0.
 */
namespace SimpleJSON
{
	public enum JSONNodeType
	{
		Array = 1,
		Object,
		String,
		Number,
		NullValue,
		Boolean,
		None
	}
}
