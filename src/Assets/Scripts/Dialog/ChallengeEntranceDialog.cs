/*
 * Lists three challenge modes and unlocks each one by comparing GameData.MaxPassedLevel with its
 * threshold. An unlocked mode gets a click handler and hides its lock overlay; a locked one has
 * its button disabled and shows the level to reach. Mode one opens the side story. Mode three
 * opens the daily challenge when ChallengeGameData.CountinueToPlay allows it, and otherwise stacks
 * the challenge reward dialog. Each choice reports an event and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeEntranceDialog : DialogBase {

    [SerializeField] private Button closeButton;
    [SerializeField] private Button challengeButton_1;
    [SerializeField] private Button challengeButton_2;
    [SerializeField] private Button challengeButton_3;
    [SerializeField] private GameObject lockBg_1;
    [SerializeField] private GameObject lockBg_2;
    [SerializeField] private GameObject lockBg_3;
    [SerializeField] private Text lockText_1;
    [SerializeField] private Text lockText_2;
    [SerializeField] private Text lockText_3;

    /// <summary>
    /// Set once a mode has started navigation; a later tap on the same mode disables that button.
    /// </summary>
    private bool isSceneOpened;

    /// <summary>
    /// Minimum MaxPassedLevel for each mode, compared with &gt;=: a player at 25 has mode one open
    /// and modes two and three locked.
    /// </summary>
    private int unlockChallengeOneLevel = 10;
    private int unlockChallengeTwoLevel = 3000;
    private int unlockChallengeThreeLevel = 30;

    public override DialogType DialogType {
        get {
            return DialogType.ChallengeEntranceDialog;
        }
    }

    public override void Initialize(DialogContext context) {
        base.Initialize(context);
        JudgeChallengeUnlock();
        closeButton.onClick.AddListener(OnCloseClicked);
        Reg.PlatformAPI.ReportEvent("play_mode_dialog", "show", string.Empty);
    }

    protected override void WillClose() {
        base.WillClose();
        challengeButton_1.onClick.RemoveAllListeners();
        challengeButton_2.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    private void JudgeChallengeUnlock() {
        if (GameData.MaxPassedLevel >= unlockChallengeOneLevel) {
            challengeButton_1.onClick.AddListener(OnChallengeOneClicked);
            lockBg_1.SetActive(false);
        } else {
            challengeButton_1.interactable = false;
            lockBg_1.SetActive(true);
            // For a threshold of 10 this reads "Complete level 10 to unlock".
            lockText_1.text = string.Format("Complete level {0} to unlock", unlockChallengeOneLevel);
        }

        if (GameData.MaxPassedLevel >= unlockChallengeTwoLevel) {
            challengeButton_2.onClick.AddListener(OnChallengeTwoClicked);
            lockBg_2.SetActive(false);
        } else {
            challengeButton_2.interactable = false;
            lockBg_2.SetActive(true);
            lockText_2.text = string.Format("Complete level {0} to unlock", unlockChallengeTwoLevel);
        }

        if (GameData.MaxPassedLevel >= unlockChallengeThreeLevel) {
            challengeButton_3.onClick.AddListener(OnChallengeThreeClicked);
            lockBg_3.SetActive(false);
        } else {
            challengeButton_3.interactable = false;
            lockBg_3.SetActive(true);
            lockText_3.text = string.Format("Complete level {0} to unlock", unlockChallengeThreeLevel);
        }
    }

    private void OnCloseClicked() {
        SoundHelper.Button();
        OnClose();
        Reg.PlatformAPI.ReportEvent("play_mode_dialog", "close", string.Empty);
    }

    private void OnChallengeOneClicked() {
        SoundHelper.Button();
        if (isSceneOpened) {
            challengeButton_1.interactable = false;
        }
        SceneNavigator.GoSideStory(TransitionType.Blind);
        Reg.PlatformAPI.ReportEvent("play_mode_dialog", "sidestory", string.Empty);
        isSceneOpened = true;
        Close();
    }

    private void OnChallengeTwoClicked() {
        
    }

    private void OnChallengeThreeClicked() {
        SoundHelper.Button();
        if (isSceneOpened) {
            challengeButton_3.interactable = false;
        }
        // The event reports "1" when going to the challenge and "0" when the reward dialog is
        // shown instead; that dialog is opened with "Home" as its source.
        if (ChallengeGameData.CountinueToPlay()) {
            SceneNavigator.GoChallenge(TransitionType.Blind);
            Reg.PlatformAPI.ReportEvent("play_mode_dialog", "daily", "1");
        } else {
            DialogManager.ShowDialog(DialogType.ChallengeRewardDialog, new DialogContext("Home"), DialogShowOption.STACK);
            Reg.PlatformAPI.ReportEvent("play_mode_dialog", "daily", "0");
        }

        isSceneOpened = true;
        Close();
    }
}
