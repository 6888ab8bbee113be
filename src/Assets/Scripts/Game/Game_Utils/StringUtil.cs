/// <summary>
/// Ordinal, case-insensitive string equality, under which two nulls compare equal.
/// </summary>
public static class StringUtil
{
    public static bool IsEqualToIgnoreCase(string a, string b)
    {
        return string.Equals(a, b, System.StringComparison.OrdinalIgnoreCase);
    }
}
