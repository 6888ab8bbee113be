/*
 * Invites the player to watch a rewarded ad for free coins. The confirm button plays the
 * "free_coins" video when the FreeHint ad is loaded and shows a toast otherwise, closing the
 * dialog in both cases. The toggle flips the "is_clue_free_coin_show" preference, which Initialize
 * clears on each opening.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FreeCoinsDialog : DialogBase
{
    [SerializeField] private Button affirmButton;
    [SerializeField] private Toggle toggle;
    [SerializeField] private Button closeButton;
    [SerializeField] private Image lightImage;
    public override DialogType DialogType
    {
        get { return DialogType.FreeCoinsDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // Every opening resets the preference, so it ends up true only if the toggle changed an
        // odd number of times during this showing.
        CPlayerPrefs.SetBool("is_clue_free_coin_show", false);

        closeButton.onClick.AddListener(OnCloseButtonClicked);
        affirmButton.onClick.AddListener(OnWatchADButtonClicked);
        toggle.onValueChanged.AddListener((value) => OnToggleClicked());
        
        FirebaseAnalyticsUtil.recordUserBehavior("Play_freehint_firstguide_show");
    }

    protected override void WillClose()
    {
        base.WillClose();

        closeButton.onClick.RemoveAllListeners();
        affirmButton.onClick.RemoveAllListeners();
        toggle.onValueChanged.RemoveAllListeners();
    }

    private void OnWatchADButtonClicked()
    {
         Debug.Log(AppHintRewardAd.FreeHint.IsLoadedWhenShow());
        if(AppHintRewardAd.FreeHint.IsLoadedWhenShow()){
            // The reward counter is adjusted before the video starts.
            MonoSingleton<FreeCoinRewardUtil>.Instance.AdjustCounterOnWatching();
            VideoController.Instance.TryLookVideo("free_coins");
            FirebaseAnalyticsUtil.recordUserBehavior("Play_freehint_firstguide_watch");
        }else{
            Reg.PlatformAPI.ShowToast("Ads Not Ready!");
        }
        Close();
    }

    protected override void DoOpenAction()
    {
        base.DoOpenAction();
        LightImageAnim();
    }

    public void OnToggleClicked()
    {
        // The toggle's new value is ignored; the stored flag is simply inverted on each change.
        bool flag = CPlayerPrefs.GetBool("is_clue_free_coin_show", false);
        CPlayerPrefs.SetBool("is_clue_free_coin_show", !flag);
    }

    private void OnCloseButtonClicked()
    {
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Play_freehint_firstguide_close");
    }

    /// <summary>
    /// The same endless 180° z rotation over 3.8 s as the claim dialog, stored in the inherited
    /// tweener.
    /// </summary>
    private void LightImageAnim()
    {
        tweener = DOTween.Sequence();
        tweener.Append(lightImage.transform.DORotate(new Vector3(0, 0, 180), 3.8f).SetEase(Ease.Linear));
        tweener.SetLoops(-1);
    }
}
