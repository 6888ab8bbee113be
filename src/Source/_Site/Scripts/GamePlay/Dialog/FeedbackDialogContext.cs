/// <summary>
/// Dialog context that carries a level id and an optional source string.
/// </summary>
public class FeedbackDialogContext : DialogContext
{  
    public FeedbackDialogContext(int levelId, string from = null) :base(from)
    {
        this.LevelId = levelId;
    }

    public int LevelId { get; private set; }
}
