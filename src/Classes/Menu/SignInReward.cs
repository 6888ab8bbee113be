/*
 * Shows a drop-down sign-in panel that counts login days toward a 14-day gift and, once the count
 * is reached, collects an email address. Init must run first: it caches the panel's vertical
 * scale, computes the day count through ChangeSignInProgress, picks the title and body text, then
 * registers the progress event and the two button handlers that Dispose removes. The drop-down
 * button toggles between a collapsed strip and one of three expanded layouts, each with a fixed
 * panel height that matches its slide distance. Toggle and submit slides share the tweener field.
 * The email, the email flag and the drop-button flag persist in CPlayerPrefs across sessions.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SignInReward : MonoBehaviour
{
    [SerializeField]
    private Image signInBg;
    [SerializeField]
    private Image progressBarBg;
    [SerializeField]
    private Image progressImage;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image giftImage;
    [SerializeField]
    private Image treeImage;
    [SerializeField]
    private Text showProgressText;
    [SerializeField]
    private Text showText;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private InputField mailInputField;
    [SerializeField]
    private Button submitbutton;
    [SerializeField]
    private Button dropDownButton;
    [SerializeField]
    private Sprite normalSprite;
    [SerializeField]
    private Sprite showSprite;
    [SerializeField]
    private Sprite normalButtonSprite;
    [SerializeField]
    private Sprite showButtonSprite;

    private int landingCount;
    private int signInCount;
    /// <summary>
    /// Fraction of the 14 days reached, clamped to 0..1, that drives the progress bar scale.
    /// </summary>
    private float signInProgress;
    private int signInEntityCount;
    /// <summary>
    /// Login count stored when the panel was first opened; it is subtracted so logins before then
    /// don't count toward the 14 days.
    /// </summary>
    private int alreadyReward;
    /// <summary>
    /// True while the panel is expanded; SignInRewardAnim reads it before OnDropDownClicked flips
    /// it.
    /// </summary>
    private bool isDown = false;
    private bool isEnterMail = false;
    private string inputMail = string.Empty;
    /// <summary>
    /// The current toggle or submit sequence; it is killed before a new one is built so two slides
    /// never drive the anchored Y at once.
    /// </summary>
    private Sequence tweener;
    /// <summary>
    /// Slide offsets are multiplied by this so the panel moves by its scaled height, e.g. scale 0.9
    /// makes the collapsed offset -172 * 0.9 = -154.8.
    /// </summary>
    private float scale = 1f;
    private string keepLoginStr = "Don't miss our Word Story phone shell. Keeping login for two weeks would get this gift!";
    private string enterMailStr = "You got the chance to receive the iPhone shell designed by Word Story! Please enter your email address and we will contact to send you the gift.";
    private string mailEnteredStr = "We will contact you to send the Word Story iPhone shell.Remember to check your email:";
    private string mailName = string.Empty;

    public void Init()
    {
        scale = signInBg.rectTransform.localScale.y;
        signInBg.rectTransform.DOAnchorPosY(0,0f);
        signInBg.rectTransform.sizeDelta = new Vector3(1080,200);
        isEnterMail = CPlayerPrefs.GetBool("is_enter_mail", false);
        // The handler ignores its event argument, so null is passed; it must run before the branch
        // below because that branch reads signInCount.
        ChangeSignInProgress(null);
        progressBarBg.rectTransform.DOAnchorPos(new Vector3(-80,85),0f);
        progressBarBg.rectTransform.localScale = new Vector3(0.85f,1,1);
        giftImage.rectTransform.localScale = giftImage.rectTransform.localScale * 0.6f;
        mailName = CPlayerPrefs.GetString("landing_fourth_mail", string.Empty);
        // From 14 days on, the body text depends on whether an email was already submitted,
        // showing the stored address after the saved message.
        if (signInCount >= 14)
        {
            showProgressText.text = "COMPLETE";
            titleText.text = "CONGRATULATION";
            if (isEnterMail)
            {
                showText.text = string.Format("{0}\n{1}", mailEnteredStr, mailName);
            }
            else
            {
                showText.text = enterMailStr;
            }
        }
        else
        {
            showProgressText.text = string.Format("{0} / 14", signInCount);
            titleText.text = "MERRY\nCHRISTMAS";
            showText.text = keepLoginStr;
        }
        // The listener is given by the string "ChangeSignInProgress", which matches the method
        // name below, so both must change together.
        Reg.EventDispatcher.AddEventListener(AppEventType.ChangeSignInProgress, "ChangeSignInProgress", this);
        submitbutton.onClick.AddListener(OnSubmitClicked);
        dropDownButton.onClick.AddListener(OnDropDownClicked);
        DropAnim();
        // The icon wiggle plays only until the player first presses the drop-down button, whose
        // flag OnDropDownClicked persists.
        if(!CPlayerPrefs.GetBool("is_click_landing_drop_button",false))
            iconAnim();
    }

    /// <summary>
    /// Undoes Init's registrations; Init adds button listeners without clearing old ones, so pair
    /// each Init with one Dispose.
    /// </summary>
    public void Dispose()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ChangeSignInProgress, "ChangeSignInProgress", this);
        submitbutton.onClick.RemoveAllListeners();
        dropDownButton.onClick.RemoveAllListeners();
    }

    private void OnSubmitClicked()
    {
        // Only null stops here; empty text reaches the regex, fails it and shows the toast.
        if (mailInputField.text == null)
        {
            return;
        }
        if (!IsValidEmail(mailInputField.text))
        {
            Reg.PlatformAPI.ShowToast("Email format is incorrect。");
            return;
        }
        inputMail = mailInputField.text;
        CPlayerPrefs.SetString("landing_fourth_mail", inputMail);
        Reg.PlatformAPI.ReportRealTimeEvent("phone_shell", inputMail, string.Empty);
        CPlayerPrefs.SetBool("is_enter_mail", true);
        // The flag is saved first and then re-read, so isEnterMail matches what was persisted.
        CPlayerPrefs.Save();
        isEnterMail = CPlayerPrefs.GetBool("is_enter_mail", false);
        showText.text = string.Format("{0}\n{1}", mailEnteredStr, inputMail);
        // Same layout as the completed-with-email branch of SignInRewardAnim, so the two must be
        // kept in step.
        signInBg.rectTransform.sizeDelta = new Vector3(1080,788);
        giftImage.rectTransform.DOAnchorPosY(132,0f);
        showText.rectTransform.sizeDelta = new Vector2(700,showText.rectTransform.sizeDelta.y);
        showText.rectTransform.DOAnchorPosY(0,0f);
        treeImage.rectTransform.DOAnchorPos(new Vector2(-474,-500),0f);
        progressBarBg.rectTransform.DOAnchorPos(new Vector3(0,176),0f);
        submitbutton.gameObject.SetActive(false);
        mailInputField.gameObject.SetActive(false);
        tweener.Kill();
        tweener = DOTween.Sequence();
        // Zero duration snaps the panel straight to the 788-high position for the submitted state.
        tweener.Append(signInBg.rectTransform.DOAnchorPosY(-788 * scale,0f));
    }

    private void OnDropDownClicked()
    {
        CPlayerPrefs.SetBool("is_click_landing_drop_button",true);
        // SignInRewardAnim reads isDown before it is flipped below, so a closed panel takes the
        // opening path.
        SignInRewardAnim();
        isDown = !isDown;
    }

    private void SignInRewardAnim()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
        tweener = DOTween.Sequence();
        // isDown true means the panel is open, so this path collapses it.
        if (isDown)
        {
            tweener.Append(signInBg.rectTransform.DOAnchorPosY(0,0.4f));
            // Runs between the two slides, while the panel sits at Y 0, so the layout swap to the
            // collapsed strip happens before it slides back down.
            tweener.AppendCallback(() => 
            {
                ArticleOpenOrClose(false, normalSprite, normalButtonSprite);
                submitbutton.gameObject.SetActive(false);
                mailInputField.gameObject.SetActive(false);
                progressBarBg.rectTransform.DOAnchorPos(new Vector3(-80,85),0f);
                progressBarBg.rectTransform.localScale = new Vector3(0.85f,1,1);
                // Height 172 matches the -172 slide below; Init starts the panel at 200 instead.
                signInBg.rectTransform.sizeDelta = new Vector3(1080,172);
            });
            tweener.Append(signInBg.rectTransform.DOAnchorPosY(-172 * scale,0.2f));
        }
        else
        {
            ArticleOpenOrClose(true, showSprite, showButtonSprite);
            progressBarBg.rectTransform.localScale = new Vector3(1,1,1);
            // Three expanded layouts: completed with email (788 high), completed without email
            // (1107 high, showing the input field and submit button) and in progress (980 high);
            // each slide distance equals its height.
            if (signInCount >= 14)
            {
                if (isEnterMail)
                {
                    signInBg.rectTransform.sizeDelta = new Vector3(1080,788);
                    giftImage.rectTransform.DOAnchorPosY(132,0f);
                    showText.rectTransform.sizeDelta = new Vector2(700,showText.rectTransform.sizeDelta.y);
                    treeImage.rectTransform.DOAnchorPos(new Vector2(-474,-500),0f);
                    progressBarBg.rectTransform.DOAnchorPos(new Vector3(0,176),0f);
                    tweener.Append(signInBg.rectTransform.DOAnchorPosY(-788 * scale,0.4f));
                }
                else
                {
                    signInBg.rectTransform.sizeDelta = new Vector3(1080,1107);
                    giftImage.rectTransform.DOAnchorPosY(251,0f);
                    showText.rectTransform.sizeDelta = new Vector2(703,showText.rectTransform.sizeDelta.y);
                    showText.rectTransform.DOAnchorPosY(112,0f);
                    progressBarBg.rectTransform.DOAnchorPos(new Vector3(0,303),0f);
                    treeImage.rectTransform.DOAnchorPos(new Vector2(-474,-820),0f);
                    submitbutton.gameObject.SetActive(true);
                    mailInputField.gameObject.SetActive(true);
                    tweener.Append(signInBg.rectTransform.DOAnchorPosY(-1107 * scale,0.4f));
                }
            }
            else
            {
                giftImage.rectTransform.localScale = Vector3.one;
                signInBg.rectTransform.sizeDelta = new Vector3(1080,980);
                progressBarBg.rectTransform.DOAnchorPos(new Vector3(0,176),0f);
                tweener.Append(signInBg.rectTransform.DOAnchorPosY(-980 * scale,0.4f));
            }
        }
    }

    /// <summary>
    /// openItem true shows the gift, body text and title and hides the small icon; false does the
    /// reverse; both swap the panel and button sprites.
    /// </summary>
    private void ArticleOpenOrClose(bool openItem, Sprite signInBgSprite, Sprite dropDownImageSprite)
    {
        giftImage.gameObject.SetActive(openItem);
        showText.gameObject.SetActive(openItem);
        titleText.gameObject.SetActive(openItem);
        icon.gameObject.SetActive(!openItem);
        signInBg.sprite = signInBgSprite;
        dropDownButton.image.sprite = dropDownImageSprite;
    }

    private bool IsValidEmail(string email)
    {
        return Regex.IsMatch(email, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
    }

    /// <summary>
    /// Reads the weekly reward count and login count (both default 1), sets a one-time baseline on
    /// first opening, then turns them into a day count and bar scale.
    /// </summary>
    private void ChangeSignInProgress(AppEvent evt)
    {
        signInEntityCount = CPlayerPrefs.GetInt("landing_entity_reward_count", 1);
        landingCount = CPlayerPrefs.GetInt("landing_reward_count", 1);
        if (!CPlayerPrefs.GetBool("is_first_open_reward", false))
        {
            CPlayerPrefs.SetBool("is_first_open_reward", true);
            CPlayerPrefs.SetInt("already_landing_count", landingCount);
            // Days truncates to whole days; with no stored date the default is now, giving 0.
            int offsetDay = (DateTime.Now - CPlayerPrefs.GetDateTime("landing_reward_date_time", DateTime.Now)).Days;
            if (offsetDay < 1)
            {
                if (!UserStrategy.IsFirstLaunch())
                {
                    // Within a day of the stored date and not on first launch, the baseline is one
                    // lower so today counts, e.g. landingCount 5 gives baseline 4 and a count of
                    // 1.
                    CPlayerPrefs.SetInt("already_landing_count", landingCount - 1);
                }
            }
            CPlayerPrefs.Save();
        }
        alreadyReward = CPlayerPrefs.GetInt("already_landing_count", 0);
        // Each weekly reward count past 1 adds 7 days, e.g. entity count 2, login count 3,
        // baseline 1 gives 7 + 3 - 1 = 9.
        signInCount = (signInEntityCount - 1) * 7 + landingCount - alreadyReward;
        // A zero or negative result is raised to 1, so the bar never shows 0 / 14.
        signInCount = signInCount <= 0 ? 1 : signInCount;
        signInProgress = signInCount / 14f > 1f ? 1f : signInCount / 14f;
        // The image shrinks as progress grows, e.g. 9 days gives 9/14 ≈ 0.643 and an x scale of
        // about 0.357; at 14 or more it is 0.
        progressImage.rectTransform.localScale = new Vector3(1f - signInProgress,1,1);
        if (signInCount >= 14)
        {
            showProgressText.text = "COMPLETE";
        }
        else
        {
            showProgressText.text = string.Format("{0} / 14", signInCount);
        }
    }

    /// <summary>
    /// After a 1 s pause, both callbacks fire together, so the rotation and scale pulses run in
    /// parallel.
    /// </summary>
    private void iconAnim()
    {
        icon.rectTransform.localScale = Vector3.one;
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(1f);
        sequence.AppendCallback(() => 
        {
            Sequence s = DOTween.Sequence();
            s.Append(icon.rectTransform.DOLocalRotate(new Vector3(0f, 0f, 15f), 0.07f).SetEase(Ease.Linear));
            s.Append(icon.rectTransform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.07f).SetEase(Ease.Linear));
            s.Append(icon.rectTransform.DOLocalRotate(new Vector3(0f, 0f, -15f), 0.07f).SetEase(Ease.Linear));
            s.Append(icon.rectTransform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.07f).SetEase(Ease.Linear));
            // Four loops of four 0.07 s steps give 1.12 s of wiggle between +15 and -15 degrees.
            s.SetLoops(4);
        });
        sequence.AppendCallback(() => 
        {
            Sequence s = DOTween.Sequence();
            s.Append(icon.rectTransform.DOScale(1.1f, 0.07f));
            s.Append(icon.rectTransform.DOScale(1f, 0.07f));
            s.Append(icon.rectTransform.DOScale(1.1f, 0.07f));
            s.Append(icon.rectTransform.DOScale(1f, 0.07f));
            s.SetLoops(4);
        });
    }

    private void DropAnim()
    {
        Sequence s = DOTween.Sequence();
        // OutBack overshoots slightly before settling at the collapsed position.
        s.Append(signInBg.rectTransform.DOAnchorPosY(-172 * scale,0.5f).SetEase(Ease.OutBack));
    }
}
