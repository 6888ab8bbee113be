/*
 * Suggests going to the side story: yes navigates there, while close and not-now share one handler
 * that just closes. Both paths report an unlock_tip event, 1 for yes and 0 otherwise. WillClose
 * clears all three button listeners.
 */
using static Reg;
using UnityEngine;
using UnityEngine.UI;

public class PromptUnlockDialog : DialogBase<DialogContext>
{
	[SerializeField] private Button closeBtn;
	[SerializeField] private Button notNowBtn;
	[SerializeField] private Button yesGoBtn;

	public override DialogType DialogType
	{
		get { return DialogType.PromptUnlockDialog; }
	}

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);

		InitialButton();
	}

	private void InitialButton()
	{
		closeBtn.onClick.AddListener(OnCloseClick);
		// Not-now is bound to the close handler, so it is reported the same way as closing.
		notNowBtn.onClick.AddListener(OnCloseClick);
		yesGoBtn.onClick.AddListener(OnYesgoClick);
	}

	protected override void WillClose()
	{
		RemoveAllButtonHandlers();
		base.WillClose();
	}

	private void RemoveAllButtonHandlers()
	{
		closeBtn.onClick.RemoveAllListeners();
		notNowBtn.onClick.RemoveAllListeners();
		yesGoBtn.onClick.RemoveAllListeners();
	}

	private void OnCloseClick()
	{
		SoundHelper.Button();
		Close();
		PlatformAPI.ReportEvent("unlock_tip", "0", string.Empty);
	}
	
	private void OnYesgoClick()
	{
		SoundHelper.Button();
		SceneNavigator.GoSideStory();
		
		PlatformAPI.ReportEvent("unlock_tip", "1", string.Empty);
		
	}
}
