/*
 * Plays the opening story as four scenes, indexed by storyId 0 to 3, each in its own container
 * faded with a CanvasGroup. Scene 0 starts itself and calls OnNextClick after 2.3 seconds; from
 * 3.8 seconds the button also calls OnNextClick, which advances storyId or goes home after scene
 * 3. isPlayNextAnim is false while a scene's intro runs, and a click then first snaps scenes 1 and
 * 3 to their finished state through StopCurrentAnim. Each finished scene starts a looping tap
 * prompt that the next scene kills. In scene 3, Update scrolls the scenery texture while the car
 * shakes in a loop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 剧情开场
/// </summary>
public class StoryBgController : SceneBaseController<SceneContext>
{
    [SerializeField]
    Button nextButtton = null;

    [SerializeField]
    Image tapImage = null;

    [Header("scene0")]
    [SerializeField]
    GameObject container0 = null;

    [SerializeField]
    Animator pliceCarAnim = null;

    [Header("scene1")]
    [SerializeField]
    RectTransform container1 = null;

    [SerializeField]
    Animator arrestAnimtor = null;

    [SerializeField]
    DramaCallback _callback1 = null;

    [SerializeField]
    Image sayingBg1 = null;

    [SerializeField]
    Text sayingText1 = null;

    [SerializeField]
    Image mask = null;

    [SerializeField]
    Image man = null;

    [SerializeField]
    Sprite stopSprite1 = null;

    [Header("scene2")]
    [SerializeField]
    GameObject container2 = null;

    [SerializeField]
    Animator justiceAnim = null;

    [Header("scene3")]
    [SerializeField]
    GameObject container3 = null;

    [SerializeField]
    Image sceneryBg = null;

    [SerializeField]
    Image car = null;

    [SerializeField]
    Image face = null;

    [SerializeField]
    Image sayingBg3 = null;

    [SerializeField]
    Text sayingText3 = null;

    /// <summary>
    /// Sequence handles are kept so StopCurrentAnim can kill oneTweener, sayingTweener, twoTweener
    /// and threeTweener, and KillTapTween can kill tapTweener.
    /// </summary>
    Sequence zeroTweener;

    Sequence oneTweener;

    Sequence twoTweener;

    Sequence threeTweener;

    Sequence sayingTweener;

    Sequence tapTweener;

    private string saying1 = "You were arrested on suspicion of murder.";

    private string saying3 = "I’m innocent, I didn’t kill my wife!";

    /// <summary>
    /// Horizontal texture-offset rate used by Update, in UV units per second.
    /// </summary>
    private float currentSpeed = 1f;

    private float roadMovingSpeed = 1f;

    private CanvasGroup canvasGroup0;

    private CanvasGroup canvasGroup1;

    private CanvasGroup canvasGroup2;

    private CanvasGroup canvasGroup3;

    private Vector2 spriteUV = new Vector2();

    private Material sceneryMaterial;

    private Sequence carAnim = null;

    /// <summary>
    /// Holds the car's anchored y, used as the rest position for the shake.
    /// </summary>
    private float sceneryPosY = 0;

    private bool showRoadMoving = false;

    private int storyId = 0;

    /// <summary>
    /// True once the current scene's animation has finished; it starts true, so scene 0's automatic
    /// advance stops nothing.
    /// </summary>
    private bool isPlayNextAnim = true;

    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);
        UnityUtil.SetAlpha(tapImage, 0);
        SetView();
        ShowScene0();

        // The scenery position is scaled by the car's scale component-wise, e.g. (10,20) with a
        // car scale of 0.5 becomes (5,10).
        sceneryBg.rectTransform.anchoredPosition = sceneryBg.rectTransform.anchoredPosition * car.rectTransform.localScale;
    }

    public override void Dispose()
    {
        // Removes the click listener that ShowScene0 added.
        nextButtton.onClick.RemoveAllListeners();
        base.Dispose();
    }

    private void SetView()
    {
        canvasGroup3 = container3.GetComponent<CanvasGroup>();
        canvasGroup2 = container2.GetComponent<CanvasGroup>();
        canvasGroup1 = container1.GetComponent<CanvasGroup>();
        canvasGroup0 = container0.GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// 进入第一个剧情场景
    /// </summary>
    private void ShowScene0()
    {
        container1.gameObject.SetActive(false);
        container2.SetActive(false);
        container3.SetActive(false);
        container0.SetActive(true);
        mask.gameObject.SetActive(true);
        // The mask starts at 0.8 alpha and fades to 0 over 1.5 seconds, after which the police car
        // animation plays.
        UnityUtil.SetAlpha(mask, 0.8f);

        zeroTweener = DOTween.Sequence();
        zeroTweener.Append(mask.DOFade(0, 1.5f));
        zeroTweener.AppendCallback(() =>
        {
            pliceCarAnim.Play("Story_Zero");
        });

        // 字幕出字
        zeroTweener.InsertCallback(2.3f,() =>
        {
            // At 2.3 seconds the sequence itself advances to scene 1 without a tap.
            OnNextClick();
        });
        zeroTweener.InsertCallback(3.8f, () =>
        {
            // 监听跳转
            nextButtton.onClick.AddListener(OnNextClick);
        });
    }

    /// <summary>
    /// 进入第一个剧情场景
    /// </summary>
    private void ShowScene1()
    {
        KillTapTween();
        isPlayNextAnim = false;
        container1.gameObject.SetActive(true);
        container1.transform.localScale = Vector3.one;
        // A scale of Vector3.forward zeroes x and y, hiding the speech bubble until it pops in.
        sayingBg1.transform.localScale = Vector3.forward;
        sayingText1.text = string.Empty;
        arrestAnimtor.enabled = true;

        oneTweener = DOTween.Sequence();
        oneTweener.AppendInterval(0.2f);
        // After 0.2 seconds the container zooms to 1.35 over 3 seconds; the joined fades start
        // together, with scene 1 fading in over 3 seconds and scene 0 fading out over 2.
        oneTweener.Append(container1.DOScale(1.35f, 3f).SetEase(Ease.Linear));
        oneTweener.Join(canvasGroup1.DOFade(1, 3f));
        oneTweener.Join(canvasGroup0.DOFade(0, 2f));
        oneTweener.InsertCallback(0.2f, () =>
        {
            arrestAnimtor.Play("StoryBgScene1");
            // 播放字幕
            _callback1.OnDramaStepCompleted = (int loops) =>
            {
                // 字幕播放结束
                var sequence = DOTween.Sequence();
                sayingTweener = sequence;
                sequence.Append(sayingBg1.transform.DOScale(0.75f, 0.35f).SetEase(Ease.OutBack));
                // Typing time comes from GetTextTime: 41 characters × 0.06 gives 2.46 seconds.
                sequence.Append(sayingText1.DOText(saying1, GetTextTime(saying1), true, ScrambleMode.None, null));
                sequence.OnComplete(() =>
                {
                    TapTextAnim();
                    isPlayNextAnim = true;
                });
            };
        });
    }

    /// <summary>
    /// 进入第二个剧情场景
    /// </summary>
    private void ShowScene2()
    {
        KillTapTween();
        isPlayNextAnim = false;
        // The animator stays off through the 1.5 second fade, so Story_Two starts only once scene
        // 2 is visible.
        justiceAnim.enabled = false;
        container2.SetActive(true);
        canvasGroup2.alpha = 0;

        twoTweener = DOTween.Sequence();
        twoTweener.Append(canvasGroup2.DOFade(1, 1.5f));
        twoTweener.Join(canvasGroup1.DOFade(0, 1f));
        twoTweener.AppendCallback(() =>
        {
            justiceAnim.enabled = true;
            justiceAnim.Play("Story_Two");
        });
        // After 2.5 more seconds, the tap prompt appears and the scene counts as finished.
        twoTweener.AppendInterval(2.5f);
        twoTweener.AppendCallback(() =>
        {
            TapTextAnim();
            isPlayNextAnim = true;
        });
    }

    /// <summary>
    /// 屏幕渐变至backgrund1
    /// </summary>
    private void TranstionToNext(int order)
    {
        SceneNavigator.ShowTransation(delegate
        {
            ShowScene2();
        }, TransitionType.Flash);
    }

    /// <summary>
    /// 下一步
    /// </summary>
    private void OnNextClick()
    {
        if (!isPlayNextAnim)
        {
            // The same tap that finishes a running scene also advances storyId, so one tap both
            // completes and skips.
            StopCurrentAnim();
        }

        // Scene 3 is the last, so the click after it goes home.
        if (storyId == 3)
        {
            // 剧情播报完跳转至主界面
            SceneNavigator.GoHome(true, TransitionType.Flash);
        }
        else
        {
            storyId++;
            PlayStoryById();
        }
    }

    /// <summary>
    /// 计算字幕显示时间
    /// </summary>
    /// <param name="text"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    private float GetTextTime(string text, float time = 0.06f)
    {
        // Each character costs 0.06 seconds by default.
        return text.Length * time;
    }

    protected override void GoBack()
    {
        // 剧情界面不允许按返回按键
    }

    /// <summary>
    /// 进入第三个剧情场景
    /// </summary>
    private void ShowScene3()
    {
        KillTapTween();
        container1.gameObject.SetActive(false);
        container3.SetActive(true);
        sceneryMaterial = sceneryBg.material;
        // Resetting the offset and copying it into spriteUV starts the scroll at the origin. A
        // non-null sceneryMaterial is also what turns scrolling on in Update.
        sceneryMaterial.mainTextureOffset = Vector2.zero;
        spriteUV = sceneryMaterial.mainTextureOffset;
        threeTweener = DOTween.Sequence();
        // CarShakeAnim runs here and again from threeTweener after the fade, both times appending
        // to this carAnim.
        carAnim = DOTween.Sequence();
        sceneryPosY = car.rectTransform.anchoredPosition.y;
        SceneThreeAnim();
        CarShakeAnim();
    }

    /// <summary>
    /// 3号场景动画
    /// </summary>
    private void SceneThreeAnim()
    {
        isPlayNextAnim = false;
        canvasGroup3.alpha = 0;
        sayingBg3.rectTransform.localScale = Vector3.forward;
        sayingText3.text = string.Empty;
        // Scene 3 fades in over 1.5 seconds while scene 2 fades out over 1. After a further 0.45
        // seconds the face is hidden, the bubble pops in and 36 characters type over 2.16 seconds.
        threeTweener.Append(canvasGroup3.DOFade(1, 1.5f));
        threeTweener.Join(canvasGroup2.DOFade(0, 1f));
        threeTweener.AppendCallback(() => {
            CarShakeAnim();
        });
        threeTweener.AppendInterval(0.45f);
        threeTweener.AppendCallback(() => {
            face.gameObject.SetActive(false);
        });
        threeTweener.Append(sayingBg3.rectTransform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
        threeTweener.Append(sayingText3.DOText(saying3, GetTextTime(saying3), true, ScrambleMode.None, null));
        threeTweener.OnComplete(() => {
            isPlayNextAnim = true;
            TapTextAnim();
        });
    }

    /// <summary>
    /// 汽车抖动
    /// </summary>
    private void CarShakeAnim()
    {
        carAnim.AppendInterval(1.5f);
        // After a 1.5 second pause the car moves up 17, back, down 17 and back, in 0.09 seconds
        // each; SetLoops(-1) repeats this forever.
        carAnim.Append(car.transform.DOLocalMoveY(sceneryPosY + 17, 0.09f).SetEase(Ease.Linear));
        carAnim.Append(car.transform.DOLocalMoveY(sceneryPosY, 0.09f).SetEase(Ease.Linear));
        carAnim.Append(car.transform.DOLocalMoveY(sceneryPosY - 17, 0.09f).SetEase(Ease.Linear));
        carAnim.Append(car.transform.DOLocalMoveY(sceneryPosY, 0.09f).SetEase(Ease.Linear));
        carAnim.SetLoops(-1);
    }

    protected override void Update()
    {
        if (null != sceneryMaterial)
        {
            // The += inside the constructor updates spriteUV itself, so at speed 1 the x offset
            // rises by 1 each second.
            sceneryMaterial.mainTextureOffset = new Vector2(spriteUV.x += Time.deltaTime * currentSpeed, spriteUV.y);
        }

        base.Update();
    }

    private void TapTextAnim()
    {
        // The prompt fades in over 2 seconds and out over 2, looping until KillTapTween stops it.
        tapTweener = DOTween.Sequence();
        tapTweener.Append(tapImage.DOFade(1, 2f).SetEase(Ease.Linear));
        tapTweener.Append(tapImage.DOFade(0, 2f).SetEase(Ease.Linear));
        tapTweener.SetLoops(-1);
    }

    private void PlayStoryById()
    {
        // Scene 0 has no case because it is started directly from Initialize.
        switch (storyId)
        {
            case 1:
                ShowScene1();
                break;
            case 2:
                ShowScene2();
                break;
            case 3:
                ShowScene3();
                break;
        }
    }

    private void KillTapTween()
    {
        if(null != tapTweener)
        {
            tapTweener.Kill();
            tapTweener = null;
            // Alpha is reset so a prompt killed mid-pulse does not stay partly visible.
            UnityUtil.SetAlpha(tapImage, 0);
        }
    }

    private void StopCurrentAnim()
    {
        if(null != oneTweener)
        {
            oneTweener.Kill();
            oneTweener = null;
        }
        if (null != sayingTweener)
        {
            sayingTweener.Kill();
            sayingTweener = null;
        }
        // The scene 1 and scene 3 end states are both applied on every call, whichever scene is
        // running; scene 1 gets its 1.35 zoom, full text, stopped animator and stopSprite1.
        container1.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
        sayingBg1.transform.localScale = Vector3.one;
        sayingText1.text = saying1;
        arrestAnimtor.enabled = false;
        mask.gameObject.SetActive(false);
        man.sprite = stopSprite1;


        if (null != twoTweener)
        {
            twoTweener.Kill();
            twoTweener = null;
        }

        if (null != threeTweener)
        {
            threeTweener.Kill();
            threeTweener = null;
        }
        canvasGroup3.alpha = 1;
        sayingBg3.rectTransform.localScale = Vector3.one;
        sayingText3.text = saying3;
        isPlayNextAnim = true;
    }
}
