/*
 * When feedback is clicked, opens the new-idea dialog stacked on the current one with the current
 * level, then reports the click as an event and a user behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewIdeaItem : MonoBehaviour {
    public RectTransform MyTransform;
    [SerializeField]
    private Button feedbackButton;

    public void OnFeedbackClicked () {
        SoundHelper.Button ();
        int currentIndex = GameData.CurrentLevel;
        var dialogContext = new NewIdeaDialogContext (currentIndex, "shop");
        DialogManager.ShowDialog (DialogType.NewIdeaDialog, dialogContext, DialogShowOption.STACK);
        Reg.PlatformAPI.ReportEvent ("game_page", "new_idea", currentIndex.ToString ());
        UserBehaviorUtil.TrackUserBehavior ("game", "newidea", true);
    }
}
