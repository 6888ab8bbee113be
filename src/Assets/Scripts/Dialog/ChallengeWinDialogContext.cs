/// <summary>
/// Dialog context holding the current level, set once in the constructor.
/// </summary>
public class ChallengeWinDialogContext : DialogContext {
    public ChallengeWinDialogContext(int currentLevel) : base() {
        CurrentLevel = currentLevel;
    }

    public int CurrentLevel {
        get;
        private set;
    }
}
