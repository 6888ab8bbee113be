/*
 * Pause menu that can open the level list, go home, resume, or toggle music and button sounds.
 * Initialize sets both toggles to the stored options before wiring handlers. WillClose removes
 * those same handlers, so handlers are added once per open and taken off on close.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseDialog : DialogBase<DialogContext>
{
	[SerializeField] private Button levelListButton;
	[SerializeField] private Button homeButton;
	[SerializeField] private Button continueButton;
	[SerializeField] private Button closeButton;
	[SerializeField] private ToggleButton musicBtnSwitch;
	[SerializeField] private ToggleButton audioBtnSwitch;

	public override DialogType DialogType
	{
		get { return DialogType.PauseDialog; }
	}

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);
		musicBtnSwitch.Reset(GameOptions.Instance.IsBgMusicOn);
		audioBtnSwitch.Reset(GameOptions.Instance.IsBtnSoundOn);
		InitialButton();
	}

	private void InitialButton()
	{
		levelListButton.onClick.AddListener(OnLevelListClick);
		homeButton.onClick.AddListener(OnHomeClick);
		continueButton.onClick.AddListener(OnContinueClick);
		musicBtnSwitch.RegisterAction(OnMusicClick);
		audioBtnSwitch.RegisterAction(OnAudioClick);
		closeButton.onClick.AddListener(OnCloseClick);
	}

	protected override void WillClose()
	{
		RemoveAllButtonHandlers();
		base.WillClose();
	}

	private void RemoveAllButtonHandlers()
	{
		levelListButton.onClick.RemoveAllListeners();
		homeButton.onClick.RemoveAllListeners();
		continueButton.onClick.RemoveAllListeners();
		musicBtnSwitch.UnregisterAction(OnMusicClick);
		audioBtnSwitch.UnregisterAction(OnAudioClick);
		closeButton.onClick.RemoveAllListeners();
	}

	private void OnLevelListClick()
	{
		SoundHelper.Button();
		SceneNavigator.ShowTransation();
		// The first argument is true once the current level is at or past the level count, for
		// example level 50 of 50.
		LevelListDialogContext context = new LevelListDialogContext(GameData.CurrentLevel >= GameData.GetLevelsCount(), "main");
		// The level list is stacked before this dialog closes immediately, so the transition and
		// the new dialog are set up first.
		DialogManager.ShowDialog(DialogType.LevelListDialog, context, DialogShowOption.STACK);
		this.CloseImmediate();
	}

	private void OnHomeClick()
	{
		SoundHelper.Button();
		CloseImmediate();
		SceneNavigator.GoHome();
	}

	private void OnContinueClick()
	{
		SoundHelper.Button();
		Close();
	}

	private void OnMusicClick()
	{
		// The toggle's look and the stored option flip together, and music then starts or stops to
		// match the new value.
		musicBtnSwitch.Toggle();
		GameOptions.Instance.IsBgMusicOn = !GameOptions.Instance.IsBgMusicOn;
		if (GameOptions.Instance.IsBgMusicOn)
		{
			SoundHelper.StartMergeBackground();
		}
		else
		{
			SoundHelper.StopBackgound();
		}
		SoundHelper.Button();
	}

	private void OnAudioClick()
	{
		audioBtnSwitch.Toggle();
		GameOptions.Instance.IsBtnSoundOn = !GameOptions.Instance.IsBtnSoundOn;
		SoundHelper.Button();

	}

	/// <summary>
	/// Escape takes the same path as resume and closes with the normal animation.
	/// </summary>
	public override void OnEscapeClose()
	{
		Close();
	}
	
	private void OnCloseClick()
	{
		SoundHelper.Button();
		Close();
	}
}
