/// <summary>
/// Forwards event names, with JSON parameters that default to empty, to the platform's Firebase
/// reporting.
/// </summary>
public static class FirebaseAnalyticsUtil
{
    public static void recordUserBehavior(string eventName)
    {
        SendEvent(eventName);
    }

    public static void SendEvent(string eventName, string paramsJson = "")
    {
        Reg.PlatformAPI.ReportEventByFireBase(eventName, paramsJson);
    }
}
