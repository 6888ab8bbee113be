/*
 * Asks whether the player liked a level. PreferDialogContext carries the level number, and
 * PreferDialog resolves it to a level on setup. Like sends a like and thanks the player, dislike
 * sends a dislike and stacks a feedback dialog, and every choice is tracked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreferDialogContext : DialogContext
{
	public PreferDialogContext(int levelOrder, string from = null) : base(from)
	{
		this.LevelOrder = levelOrder;
	}
	public int LevelOrder{get; private set;}
}

public class PreferDialog : DialogBase<PreferDialogContext>
{
	[SerializeField] private Button dislikeButton;
	[SerializeField] private Button likeButton;
	[SerializeField] private Button closeButton;
	private LevelVO levelVo;

	public override DialogType DialogType
	{
		get { return DialogType.PreferDialog; }
	}

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);
		// Values above 20000 are treated as level ids and smaller ones as play order: 20005 is
		// looked up by id, 15 by order.
		if(dialogContext.LevelOrder > 20000){
			levelVo = GameData.GetLevelInfoById(dialogContext.LevelOrder);
		} else {
			levelVo = GameData.GetLevelInfoByOrder(dialogContext.LevelOrder);
		}
		dislikeButton.onClick.AddListener(OnDislikeClicked);
		likeButton.onClick.AddListener(OnLikeClicked);
		closeButton.onClick.AddListener(OnCloseClicked);
	}

	protected override void WillClose()
	{
		dislikeButton.onClick.RemoveAllListeners();
		likeButton.onClick.RemoveAllListeners();
		closeButton.onClick.RemoveAllListeners();
		base.WillClose();
	}

	private void OnDislikeClicked()
	{
		int id = levelVo.Id;
		// An id of zero or less skips the dislike report, but the feedback dialog still opens with
		// that id.
		if(id > 0){
			FeedbackUtils.Dislike(id.ToString());
		}
		Close();
		DialogManager.ShowDialog(DialogType.FeedbackDialog, new FeedbackDialogContext(id, "prefer"), DialogShowOption.STACK);
		UserBehaviorUtil.TrackUserBehavior("feedback", "dislike");
	}

	private void OnLikeClicked()
	{
		SoundHelper.Button();
		int id = levelVo.Id;
		if(id > 0){
			FeedbackUtils.Like(id.ToString());
		}
		Close();
		Reg.PlatformAPI.ShowToast("Thank you for your feedback!");
		UserBehaviorUtil.TrackUserBehavior("feedback", "like");
	}

	private void OnCloseClicked()
	{
		SoundHelper.Button();
		this.Close();
		UserBehaviorUtil.TrackUserBehavior("feedback", "close");
	}
}
