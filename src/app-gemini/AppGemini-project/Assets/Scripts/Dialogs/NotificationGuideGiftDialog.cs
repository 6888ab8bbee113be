/*
 * A prompt whose OK button requests notification permission from the platform and then closes,
 * while its close button only closes.
 */
using static Reg;
using UnityEngine;
using UnityEngine.UI;

public class NotificationGuideGiftDialog : DialogBase<DialogContext>
{
	public override DialogType DialogType
	{
		get { return DialogType.NotificationGuideDialog; }
	}

	public void OnOKButtonClicked()
	{
		Reg.PlatformAPI.RequestNotification();
		this.Close();
	}
	
	public void OnCloseClicked()
	{
		this.Close();
	}
	
}
