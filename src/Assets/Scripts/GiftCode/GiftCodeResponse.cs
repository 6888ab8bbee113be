/// <summary>
/// Result of one gift code check: status, optional message, and diamonds granted.
/// </summary>
public class GiftCodeResponse
{
    public Status status;
    public string message;
    public int diamond;

    public enum Status
    {
        Ok,
        NoCode,
        Invalid,
        Failed,
        Expired,
        Unknown
    }
}
