/// <summary>
/// Sends player feedback as real-time "feedback" events through Reg.PlatformAPI. Like and dislike
/// pass the level as the label; ideas and free-form feedback put the level into the action name and
/// join contact and text with ": ".
/// </summary>
public static class FeedbackUtils
{
    public static void Like(string level)
    {
        Reg.PlatformAPI.ReportRealTimeEvent("feedback", "like", level);
    }

    public static void Dislike(string level)
    {
        Reg.PlatformAPI.ReportRealTimeEvent("feedback", "dislike", level);
    }

    public static void NewIdeaFeedbackj(string level, string email, string idea)
    {
        Reg.PlatformAPI.ReportRealTimeEvent("feedback", "new_idea_" + level, email + ": " + idea);
    }

    public static void Feedback(string level, string userName, string feedback)
    {
        Reg.PlatformAPI.ReportRealTimeEvent("feedback", "feedback_" + level, userName + ": " + feedback);
    }
}
