/// <summary>
/// Reports user-behavior events through Reg.PlatformAPI only while the platform enables the log.
/// When realTime is true, the bool overload sends through the real-time channel with an empty
/// label.
/// </summary>
public static class UserBehaviorUtil
{
    public static void TrackUserBehavior(string module, string action, string label = "")
    {
        if (Reg.PlatformAPI.IsUserBehaviorLogEnable())
        {
            Reg.PlatformAPI.ReportEvent(module, action, label);
        }
    }

    public static void TrackUserBehavior(string module, string action, bool realTime)
    {
        if (!realTime)
        {
            TrackUserBehavior(module, action);
        }
        else if (Reg.PlatformAPI.IsUserBehaviorLogEnable())
        {
            Reg.PlatformAPI.ReportRealTimeEvent(module, action, string.Empty);
        }
    }
}
