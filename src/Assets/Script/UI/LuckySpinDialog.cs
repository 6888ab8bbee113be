/*
 * Runs a lucky wheel that spins until tapped, then eases onto a slot chosen in advance and hands
 * out a reward. A single state field drives it. FixedUpdate spins the wheel while Ready. A tap
 * rolls the result and target angle and moves to Stopping, and SpinToTarget then slows the wheel
 * onto that angle and calls OnSpinStopped. That either closes straight into an ad-reward dialog or
 * shows a claim view and enters Claim. In Claim the next tap grants the reward; for the ad-hint
 * result the dialog waits for the lucky-spin ad events before closing.
 */
using DG.Tweening;
using static Reg;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LuckySpinDialog : DialogBase<DialogContext>
{
    [SerializeField] private GameObject[] resultObjs;
    [SerializeField] private RectTransform resultContainer;
    [SerializeField] private CanvasGroup resultCanvasGroup;
    [SerializeField] private Button closeButton;
    [SerializeField] private Button tapButton;
    [SerializeField] private Image spinImage;
    [SerializeField] private Button spinButton;
    [SerializeField] private Text spinButtonText;
    [SerializeField] private Image resultMaskImage;
    [SerializeField] private Image resultLightImage;
    [SerializeField] private Image resultLightImageLeft;
    [SerializeField] private Text packAText;
    [SerializeField] private Text packBText;
    [SerializeField] private Text packCText;
    [SerializeField] private Text packDText;
    [SerializeField] private ParticleSystem particleSystemGlint;
    [SerializeField] private Image particleSystemImage;
    [SerializeField] private ParticleSystem[] particleSystemLuckys;

    /// <summary>
    /// Free-spin speed in degrees per second.
    /// </summary>
    private const float SPIN_SPEED = 270;
    /// <summary>
    /// Moves Ready -&gt; Stopping -&gt; Claim or Closed; FixedUpdate and OnSpinClicked branch on
    /// it, and Closed makes both ignore further steps and taps.
    /// </summary>
    private LuckySpinState state;
    private LuckySpinResult result;
    private float targetAngle;
    /// <summary>
    /// Set by the rewarded ad event and consumed by the closed event that follows.
    /// </summary>
    private bool isRewarded;
    private bool shouldLaunchLuckySpin;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.LuckySpinDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        state = LuckySpinState.Ready;

        // Labels show the base pack sizes from GetDiamonds, not amounts after an ad multiplier.
        packAText.text = string.Format("{0}", GetDiamonds(LuckySpinResult.DiamondPackA));
        packBText.text = string.Format("{0}", GetDiamonds(LuckySpinResult.DiamondPackB));
        packCText.text = string.Format("{0}", GetDiamonds(LuckySpinResult.DiamondPackC));
        packDText.text = string.Format("{0}", GetDiamonds(LuckySpinResult.DiamondPackD));

        // The wheel is already spinning in Ready, so the first tap stops it.
        spinButtonText.text = "TAP TO STOP";

        // The result overlay starts invisible; OnSpinStopped fades it in.
        UnityUtil.SetAlpha(resultMaskImage, 0f);
        UnityUtil.SetAlpha(resultLightImage, 0f);
        UnityUtil.SetAlpha(resultLightImageLeft, 0f);
        resultCanvasGroup.alpha = 0f;

        // Both buttons route to one handler that branches on state.
        tapButton.onClick.AddListener(OnSpinClicked);
        spinButton.onClick.AddListener(OnSpinClicked);
        closeButton.onClick.AddListener(OnCloseClicked);

        // The strings match the handler methods OnLuckySpinRewarded and OnLuckySpinClosed below;
        // WillClose removes the same pairs.
        EventDispatcher.AddEventListener(AppEventType.LuckySpinRewarded, "OnLuckySpinRewarded", this);
        EventDispatcher.AddEventListener(AppEventType.LuckySpinClosed, "OnLuckySpinClosed", this);

        PlatformAPI.ReportEvent("lucky_spin_panel", "show", string.Empty);
    }

    protected override void WillClose()
    {
        tapButton.onClick.RemoveAllListeners();
        spinButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();

        EventDispatcher.RemoveEventListener(AppEventType.LuckySpinRewarded, "OnLuckySpinRewarded", this);
        EventDispatcher.RemoveEventListener(AppEventType.LuckySpinClosed, "OnLuckySpinClosed", this);

        base.WillClose();
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate Time.deltaTime returns the fixed timestep, so each step turns the
        // wheel by speed times that step; Claim and Closed leave it still.
        switch (state)
        {
            case LuckySpinState.Ready:
                SpinUpdate(SPIN_SPEED);
                ParticleSystemUpdate(SPIN_SPEED);
                break;
            case LuckySpinState.Stopping:
                SpinToTarget(targetAngle);
                break;
        }
    }

    private float ParticleSystemUpdate(float speed)
    {
        // Turns the glint image by speed * deltaTime degrees each call, separately from the wheel.
        Vector3 euler = particleSystemImage.transform.rotation.eulerAngles;
        float delta = speed * Time.deltaTime;
        euler.z += delta;
        if (euler.z > 360)
        {
            euler.z -= 360;
        }
        else if (euler.z < 360)
        {
            euler.z += 360;
        }
        particleSystemImage.transform.eulerAngles = euler;
        return delta;
    }

    private float SpinUpdate(float speed)
    {
        // Adds speed * deltaTime degrees to the wheel's z rotation: 270 deg/s at a 0.02 s step
        // turns it 5.4 degrees.
        Vector3 euler = spinImage.transform.rotation.eulerAngles;
        float delta = speed * Time.deltaTime;
        euler.z += delta;
        if (euler.z > 360)
        {
            euler.z -= 360;
        }
        else if (euler.z < 360)
        {
            euler.z += 360;
        }
        spinImage.transform.eulerAngles = euler;
        return delta;
    }

    private void SpinToTarget(float targetRotation)
    {
        // Within 100 degrees of the target the speed scales down linearly; within 1 degree the
        // wheel snaps.
        float SPIN_SPEED_BREAK = 100;
        float PRECISE = 1;
        Vector3 euler = spinImage.transform.rotation.eulerAngles;
        // Degrees still to travel forward, with negatives wrapped by 360 because the wheel only
        // turns one way: a target of 60 from 300 gives -240 + 360 = 120.
        float delta = targetRotation - euler.z;

        if (delta < 0)
            delta += 360;

        if (delta > PRECISE)
        {
            // With 50 degrees left the factor is 0.5, giving 135 deg/s; with 150 degrees left the
            // wheel keeps the full 270.
            if (delta < SPIN_SPEED_BREAK)
            {
                delta /= SPIN_SPEED_BREAK;
            }
            else
            {
                delta = 1;
            }
            float speed = SPIN_SPEED * delta;
            SpinUpdate(speed);
            // The glint keeps full speed while the wheel slows.
            ParticleSystemUpdate(SPIN_SPEED);
        }
        else
        {
            // Snaps to the exact target to drop the sub-degree remainder.
            euler.z = targetRotation;
            spinImage.transform.eulerAngles = euler;

            for (int i = 0; i < particleSystemLuckys.Length; i++)
            {
                particleSystemLuckys[i].Stop();
            }

            // OnSpinStopped moves state away from Stopping on every path, which stops FixedUpdate
            // calling this again.
            OnSpinStopped();
        }
    }

    private void OnSpinStopped()
    {
        // With an ad ready, diamond results skip the claim view: the dialog closes and
        // AdRewardDialog opens with the pack size and a multiplier (A x6, B x3, C x2, D x2). Other
        // results fall to the claim view.
        if (IsLuckySpinAdLoaded())
        {
            switch (result)
            {
                case LuckySpinResult.DiamondPackA:
                    state = LuckySpinState.Closed;
                    Close();
                    AddDiamondsWithAds(GetDiamonds(result), 6, result);
                    break;
                case LuckySpinResult.DiamondPackB:
                    state = LuckySpinState.Closed;
                    Close();
                    AddDiamondsWithAds(GetDiamonds(result), 3, result);
                    break;
                case LuckySpinResult.DiamondPackC:
                    state = LuckySpinState.Closed;
                    Close();
                    AddDiamondsWithAds(GetDiamonds(result), 2, result);
                    break;
                case LuckySpinResult.DiamondPackD:
                    state = LuckySpinState.Closed;
                    Close();
                    AddDiamondsWithAds(GetDiamonds(result), 2, result);
                    break;
                // Same claim presentation as the no-ad branch below.
                default:
                    state = LuckySpinState.Claim;
                    spinButton.interactable = true;
                    spinButtonText.text = "CLAIM";
                    // Mask, lights and result group fade together over 0.25 s from time 0; the
                    // container then scales to 1.5, 1 and 1.2 in turn before the glint plays.
                    Sequence sequence = DOTween.Sequence();
                    sequence.Insert(0f, resultMaskImage.DOFade(1f, 0.25f));
                    sequence.Insert(0f, resultLightImage.DOFade(0.5f, 0.25f));
                    sequence.Insert(0f, resultLightImageLeft.DOFade(0.5f, 0.25f));
                    sequence.Insert(0f, resultCanvasGroup.DOFade(1f, 0.25f));
                    sequence.Append(resultContainer.DOScale(1.5f, 0.25f));
                    sequence.Append(resultContainer.DOScale(1f, 0.35f));
                    sequence.Append(resultContainer.DOScale(1.2f, 0.25f));
                    sequence.AppendCallback(() => { particleSystemGlint.Play(); });
                    // SetUpdate(true) runs the sequence independently of Time.timeScale.
                    sequence.SetUpdate(true);

                    // The prefab array is indexed by the enum's integer value, and results past
                    // its length show no prefab.
                    if ((int)result < resultObjs.Length)
                    {
                        GameObject resultObj = Instantiate(resultObjs[(int)result]);
                        resultObj.transform.SetParent(resultContainer, false);
                        switch (result)
                        {
                            case LuckySpinResult.DiamondPackA:
                            case LuckySpinResult.DiamondPackB:
                            case LuckySpinResult.DiamondPackC:
                            case LuckySpinResult.DiamondPackD:
                                // Pack prefabs get their diamond count written into the first Text
                                // found among their children.
                                resultObj.GetComponentInChildren<Text>().text = string.Format("{0}", GetDiamonds(result));
                                break;
                        }
                    }
                    break;
            }
        }
        else
        {
            state = LuckySpinState.Claim;
            spinButton.interactable = true;
            spinButtonText.text = "CLAIM";
            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0f, resultMaskImage.DOFade(1f, 0.25f));
            sequence.Insert(0f, resultLightImage.DOFade(0.5f, 0.25f));
            sequence.Insert(0f, resultLightImageLeft.DOFade(0.5f, 0.25f));
            sequence.Insert(0f, resultCanvasGroup.DOFade(1f, 0.25f));
            sequence.Append(resultContainer.DOScale(1.5f, 0.25f));
            sequence.Append(resultContainer.DOScale(1f, 0.35f));
            sequence.Append(resultContainer.DOScale(1.2f, 0.25f));
            sequence.AppendCallback(() => { particleSystemGlint.Play(); });
            sequence.SetUpdate(true);

            if ((int)result < resultObjs.Length)
            {
                GameObject resultObj = Instantiate(resultObjs[(int)result]);
                resultObj.transform.SetParent(resultContainer, false);
                switch (result)
                {
                    case LuckySpinResult.DiamondPackA:
                    case LuckySpinResult.DiamondPackB:
                    case LuckySpinResult.DiamondPackC:
                    case LuckySpinResult.DiamondPackD:
                        resultObj.GetComponentInChildren<Text>().text = string.Format("{0}", GetDiamonds(result));
                        break;
                }
            }
        }
    }

    private void OnSpinClicked()
    {
        SoundHelper.Button();

        switch (state)
        {
            case LuckySpinState.Ready:
                // Result and target are fixed at the stop tap, before the wheel slows, so the
                // landing slot matches the reward. Disabling spinButton blocks it during the
                // slowdown; tapButton stays active, but the Stopping case ignores it.
                state = LuckySpinState.Stopping;
                spinButton.interactable = false;
                GenerateResult();
                targetAngle = CalculateTargetAngle(result);
                ReportResult();
                UserBehaviorUtil.TrackUserBehavior("lucky_spin", "tap_to_stop", true);
                FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_taptostop");
                break;
            case LuckySpinState.Stopping:
                break;
            case LuckySpinState.Claim:
                Claim();
                UserBehaviorUtil.TrackUserBehavior("lucky_spin", "claim", true);
                break;
            case LuckySpinState.Closed:
                break;
        }
    }

    private void ReportResult()
    {
        // The report label is the pack size for diamond results, and hint or adhint otherwise.
        switch (result)
        {
            case LuckySpinResult.DiamondPackA:
            case LuckySpinResult.DiamondPackB:
            case LuckySpinResult.DiamondPackC:
            case LuckySpinResult.DiamondPackD:
                PlatformAPI.ReportEvent("lucky_spin_panel", "result", string.Format("{0}", GetDiamonds(result)));
                break;
            case LuckySpinResult.UseHint:
                PlatformAPI.ReportEvent("lucky_spin_panel", "result", "hint");
                break;
            case LuckySpinResult.WatchAdToHint:
                PlatformAPI.ReportEvent("lucky_spin_panel", "result", "adhint");
                break;
        }
    }

    private void OnCloseClicked()
    {
        PlatformAPI.ReportEvent("lucky_spin_panel", "close", string.Empty);
        Close();
        UserBehaviorUtil.TrackUserBehavior("lucky_spin", "close", true);
        FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_close");
    }

    bool IsLuckySpinAdLoaded()
    {
        return AppHintRewardAd.LuckySpin.IsLoadedWhenShow();
    }

    private void GenerateResult()
    {
        // The first spin gives UseHint; MarkSpinned runs on both paths.
        if (UserStrategy.IsFirstLuckySpin())
        {
            result = LuckySpinResult.UseHint;
            UserStrategy.MarkSpinned();
            return;
        }

        // Integer Range excludes 100, so randVal is 0..99. With an ad loaded the odds are 35% ad
        // hint, 30% pack A, 20% B, 5% C, 5% D and 5% hint; without one, rolls 0..34 fall through
        // to pack A, raising it to 65%.
        int randVal = UnityEngine.Random.Range(0, 100);
        if (randVal < 35 && IsLuckySpinAdLoaded())
        {
            result = LuckySpinResult.WatchAdToHint;
        }
        else if (randVal < 65)
        {
            result = LuckySpinResult.DiamondPackA;
        }
        else if (randVal < 85)
        {
            result = LuckySpinResult.DiamondPackB;
        }
        else if (randVal < 90)
        {
            result = LuckySpinResult.DiamondPackC;
        }
        else if (randVal < 95)
        {
            result = LuckySpinResult.DiamondPackD;
        }
        else
        {
            result = LuckySpinResult.UseHint;
        }

        UserStrategy.MarkSpinned();
    }

    private float CalculateTargetAngle(LuckySpinResult spinResult)
    {
        float baseAngle = 0;
        // The wheel has six 60-degree slots, one per result, each centred at slot index times 60.
        float degree = 60f;
        switch (spinResult)
        {
            case LuckySpinResult.WatchAdToHint:
                baseAngle = 0;
                break;
            case LuckySpinResult.DiamondPackB:
                baseAngle = degree;
                break;
            case LuckySpinResult.DiamondPackC:
                baseAngle = degree * 2;
                break;
            case LuckySpinResult.DiamondPackA:
                baseAngle = degree * 3;
                break;
            case LuckySpinResult.UseHint:
                baseAngle = degree * 4;
                break;
            case LuckySpinResult.DiamondPackD:
                baseAngle = degree * 5;
                break;
        }
        // The 27-degree jitter keeps the angle at least 3 degrees inside its slot, so pack B lands
        // between 33 and 87.
        float variance = degree / 2f - 3f;
        baseAngle += UnityEngine.Random.Range(-variance, variance);

        if (baseAngle >= 360)
        {
            baseAngle -= 360;
        }

        return baseAngle;
    }

    private void Claim()
    {
        // Closed is set first so any further tap is ignored.
        state = LuckySpinState.Closed;
        switch (result)
        {
            case LuckySpinResult.DiamondPackA:
            case LuckySpinResult.DiamondPackB:
            case LuckySpinResult.DiamondPackC:
            case LuckySpinResult.DiamondPackD:
                Close();
                AddDiamonds(GetDiamonds(result));
                break;
            case LuckySpinResult.UseHint:
                Close();
                EventDispatcher.DispatchEvent(AppEventType.UseHintFree);
                FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_hint_claim");
                break;
            case LuckySpinResult.WatchAdToHint:
                // The dialog stays open here; OnLuckySpinClosed closes it when the ad ends and
                // grants the hint only if the rewarded event came first.
                VideoController.Instance.TryLookVideo("lucky_spin");
                UserBehaviorUtil.TrackUserBehavior("lucky_spin", "watch_video", true);
                FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_adhint_claim");
                break;
            default:
                Close();
                break;
        }
    }

    private void AddDiamonds(int diamonds, int multiplier = 1)
    {
        // Claim passes no multiplier, so the base pack size is granted.
        AddDiamondsDialog.AddDiamonds(diamonds * multiplier, null);
    }

    private void AddDiamondsWithAds(int diamonds, int multiplier, LuckySpinResult spinResult)
    {
        MessageTracking messageTracking = new MessageTracking();
        messageTracking.Name = "lucky_spin_panel";
        AdRewardDialogContext context = new AdRewardDialogContext(diamonds, multiplier, spinResult, messageTracking);
        // Forwarded as is to the ad-reward context.
        context.ShouldLaunchLuckySpin = shouldLaunchLuckySpin;
        DialogManager.ShowDialog(DialogType.AdRewardDialog, context, DialogShowOption.STACK);
    }

    private int GetDiamonds(LuckySpinResult value)
    {
        // Pack sizes: PackB with an ad reaches AdRewardDialog as 20 with multiplier 3. Non-pack
        // results give 0.
        switch (value)
        {
            case LuckySpinResult.DiamondPackA:
                return 10;
            case LuckySpinResult.DiamondPackB:
                return 20;
            case LuckySpinResult.DiamondPackC:
                return 60;
            case LuckySpinResult.DiamondPackD:
                return 100;
        }
        return 0;
    }

    private void OnLuckySpinRewarded(AppEvent evt)
    {
        isRewarded = true;
    }

    private void OnLuckySpinClosed(AppEvent evt)
    {
        // Closes on any ad close, but dispatches UseHintFree only when the rewarded event was seen
        // and the result is WatchAdToHint. isRewarded resets so a later close grants nothing.
        Close();
        if (isRewarded)
        {
            isRewarded = false;

            switch (result)
            {
                case LuckySpinResult.WatchAdToHint:
                    EventDispatcher.DispatchEvent(AppEventType.UseHintFree);
                    break;
            }
        }
    }

    private void OnLuckySpinNotifyVideoRewarded(AppEvent evt)
    {
        // Same effect as OnLuckySpinRewarded, under another handler name.
        isRewarded = true;
    }

    private void OnLuckySpinNotifyVideoClosed(AppEvent evt)
    {
        Close();
        if (isRewarded)
        {
            isRewarded = false;

            switch (result)
            {
                case LuckySpinResult.WatchAdToHint:
                    EventDispatcher.DispatchEvent(AppEventType.UseHintFree);
                    break;
            }
        }
    }
}
