/*
 * Collects a new-idea text and an email, checks the email, stores it for next time and sends the
 * idea as feedback for the context's level. Initialize prefills the email from preferences and
 * wires both buttons, and WillClose removes those listeners.
 */
using static Reg;
using UnityEngine;
using UnityEngine.UI;

public class NewIdeaDialog : DialogBase<NewIdeaDialogContext>
{
	[SerializeField] private InputField wordInputField;
	[SerializeField] private InputField nameInputField;
	[SerializeField] private Button submitButton;
	[SerializeField] private Button closeButton;

	public override DialogType DialogType
	{
		get { return DialogType.NewIdeaDialog; }
	}

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);

		var email = CPlayerPrefs.GetString("feedback_user_email", null);
		if (!string.IsNullOrEmpty(email)) {
			nameInputField.text = email;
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
		var newIdea = wordInputField.text;
		var email = nameInputField.text;
		if (string.IsNullOrEmpty(email)) {
			PlatformAPI.ShowToast("Please input a email address.");
			return;
		}
		if (!IsValidEmail(email)) {
			PlatformAPI.ShowToast("Email format is incorrect。");
			return;
		}

		CPlayerPrefs.SetString("feedback_user_email", email);
		CPlayerPrefs.Save();
		// Blank ideas are not sent, and a level id of zero or less sends nothing, yet the dialog
		// still closes with thanks.
		if (!IsInvalid(newIdea)) {
			var id = dialogContext.LevelId;
			if(id > 0){
				FeedbackUtils.NewIdeaFeedbackj(id.ToString(), email, newIdea);
			}
		}
		Close();
		PlatformAPI.ShowToast("Thank you for your feedback!");
	}

	/// <summary>
	/// True for null, empty or whitespace-only text: "   " trims to "" and counts as invalid.
	/// </summary>
	private bool IsInvalid(string text)
	{
		return string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Trim());
	}

	private bool IsValidEmail(string email)
	{
		System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
		return reg.IsMatch(email);
	}

	public void OnCloseClicked()
	{
		SoundHelper.Button();
		Close();
	}
}
