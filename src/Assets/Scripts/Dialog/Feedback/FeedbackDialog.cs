/*
 * Collects free-text feedback and an optional player name, and remembers the name in CPlayerPrefs
 * under "feedback_user_name" for the next opening. It sends non-blank feedback, tagged with the
 * context's level id, through FeedbackUtils. Initialize wires the two buttons and WillClose
 * unwires them, so each opening starts with one handler per button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FeedbackDialog : DialogBase<FeedbackDialogContext>
{
    [SerializeField] private InputField wordInputField;
    [SerializeField] private InputField nameInputField;
    [SerializeField] private Button submitButton;
    [SerializeField] private Button closeButton;
    public override DialogType DialogType
    {
        get { return DialogType.FeedbackDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        string userName = CPlayerPrefs.GetString("feedback_user_name", null);
        if (!string.IsNullOrEmpty(userName))
        {
            nameInputField.text = userName;
        }

        submitButton.onClick.AddListener(OnSubmitClicked);
        closeButton.onClick.AddListener(OnCloseClicked);
    }

    protected override void WillClose()
    {
        submitButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();

        base.WillClose();
    }

    private void OnSubmitClicked()
    {
        SoundHelper.Button();

        string feedback = wordInputField.text;
        string userName = nameInputField.text;
        // A blank name is saved as empty, so the next Initialize leaves the name field as it is
        // instead of filling it.
        if (IsInvalid(userName))
        {
            userName = string.Empty;
        }
        CPlayerPrefs.SetString("feedback_user_name", userName);
        CPlayerPrefs.Save();

        // Feedback is sent only when it is non-blank and LevelId is positive. Either way the
        // dialog closes and the thank-you toast shows.
        if (!IsInvalid(feedback))
        {
            var level = dialogContext.LevelId;
            if (level > 0)
            {
                FeedbackUtils.Feedback(level.ToString(), userName, feedback);
            }
        }

        Close();

        Reg.PlatformAPI.ShowToast("Thank you for your feedback!");
    }

    /// <summary>
    /// True for null, empty or whitespace-only text; "  " trims to "" and counts as invalid.
    /// </summary>
    private bool IsInvalid(string text)
    {
        return string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Trim());
    }

    public void OnCloseClicked()
    {
        SoundHelper.Button();
        Close();
    }
}
