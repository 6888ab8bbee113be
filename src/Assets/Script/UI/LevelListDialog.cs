/*
 * Builds a horizontally paged chapter picker with one LevelListPage per twelve levels plus a
 * trailing coming-soon page, all under the scroll content, which moves 1080 units per page.
 * CurIndex is a 1-based page number shared by the arrow buttons and the swipe handlers, and each
 * of them keeps it within 1..paginalCount+1. After changing it they move the content to (CurIndex
 * - 1) * -1080, toggle the arrows and call Init on the level page they land on. The value
 * paginalCount + 1 stands for the coming-soon page, which has no LevelListPage, so it gets no Init
 * and no chapter label.
 */
using System.Collections.Generic;
using DG.Tweening;
using static Reg;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class LevelListDialog : DialogBase<LevelListDialogContext>, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private ScrollRect myScrollRect;
    [SerializeField] private LevelListPage levelListPage;
    [SerializeField] private RectTransform content;
    [SerializeField] private Button closeButton;
    [SerializeField] private Button leftButton;
    [SerializeField] private Button rightButton;
    [SerializeField] private GameObject comingSoon;
    [SerializeField] private Text chapterText;
    [SerializeField] private Button addCoinsButton;

    private int CurIndex = 1;
    private float levelCount = 12f; // 한 페이지의 레벨 개수.

    private MoveDirection direction;
    private float startPointX;
    private float endPointX;
    private List<LevelListPage> levelLists;
    private int paginalCount;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.LevelListDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        levelLists = new List<LevelListPage>();
        // A missing context counts as not the final level.
        bool isFinalLevel = dialogContext == null ? false : dialogContext.IsFinalLevel;

        // Float division rounded up gives the pages needed for every level: 30 levels / 12 = 2.5
        // gives 3 pages.
        paginalCount = Mathf.CeilToInt(GameData.GetLevelsCount() / levelCount);
        // A zero-duration tween, so the view is set to full scale at once.
        viewRectTransform.DOScale(Vector3.one, 0);
        for (int i = 0; i < paginalCount; i++)
        {
            LevelListPage listPage = Instantiate(levelListPage, myScrollRect.content);
            // Each page gets its zero-based index, and list order matches CurIndex - 1.
            listPage.SetLevelIndex(i);
            levelLists.Add(listPage);
        }

        // Instantiated after the level pages, so it is the page reached at CurIndex = paginalCount
        // + 1.
        Instantiate(comingSoon, myScrollRect.content);

        // Page holding the current level: level 13 gives ceil(13 / 12) = 2, and level 12 gives 1.
        CurIndex = Mathf.CeilToInt(GameData.CurrentLevel / levelCount);
        // Only the visible page is initialized here; other pages get Init when navigated to.
        levelLists[CurIndex - 1].Init();

        // Only one arrow is hidden here: the left one on the first page, otherwise the right one
        // on the last page.
        if (CurIndex <= 1)
            leftButton.gameObject.SetActive(false);
        else if (CurIndex >= paginalCount)
            rightButton.gameObject.SetActive(false);

        // For the final level the content jumps one page past the current chapter, onto the
        // coming-soon page, and the 0f duration makes the move instant; CurIndex 3 moves to -3240
        // instead of -2160.
        if (isFinalLevel)
            content.DOLocalMoveX(CurIndex * -1080, 0f);
        else
            content.DOLocalMoveX((CurIndex - 1) * -1080, 0f);

        // Set before the increment below, so the label keeps the last real chapter while the
        // coming-soon page shows.
        chapterText.text = string.Format("Chapter {0}", CurIndex.ToString());
        if (isFinalLevel)
            CurIndex += 1; // the coming-soon page shown above

        // Listeners added here are removed in WillClose, so each Initialize pairs with one
        // WillClose.
        closeButton.onClick.AddListener(OnCloseButtonClicked);
        leftButton.onClick.AddListener(OnLeftButtonClicked);
        rightButton.onClick.AddListener(OnRightButtonClicked);
        addCoinsButton.onClick.AddListener(OnAddCoinsClicked);
    }

    protected override void WillClose()
    {
        closeButton.onClick.RemoveAllListeners();
        leftButton.onClick.RemoveAllListeners();
        rightButton.onClick.RemoveAllListeners();
        addCoinsButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    private void OnAddCoinsClicked()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("game"), DialogShowOption.STACK);
    }

    protected override void DoOpenAction()
    {
        // Hidden for half a second, then shown in one step rather than faded.
        canvasGroup.alpha = 0;
        tweener = DOTween.Sequence()
            .AppendInterval(0.5f)
            .AppendCallback(() =>
            {
                canvasGroup.alpha = 1;
            });
    }

    protected override void DoCloseAction()
    {
        // Holds off the base close for 0.5 seconds, keeping the sequence in tweener.
        tweener = DOTween.Sequence()
            .AppendInterval(0.5f)
            .AppendCallback(() =>
                base.DoCloseAction());
    }

    private void OnCloseButtonClicked()
    {
        SoundHelper.Button();
        Close();
        // The close button only runs a blind transition, while escape below also goes home.
        SceneNavigator.ShowTransation(null, TransitionType.Blind);
    }

    public override void OnEscapeClose()
    {
        Close();
        SceneNavigator.GoHome(false, TransitionType.Blind);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 screenPos = Camera.main.WorldToScreenPoint(Input.mousePosition);
        // Start x of the swipe, compared in OnPointerUp.
        startPointX = screenPos.x;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Vector2 screenPos = Camera.main.WorldToScreenPoint(Input.mousePosition);
        endPointX = screenPos.x;

        // Positive means the pointer moved right. Only a move over 1000 units counts as a swipe;
        // anything shorter sets None, so MoveToNext slides back to the current page and re-inits
        // it.
        float direct = endPointX - startPointX;

        if (Mathf.Abs(direct) > 1000f)
        {
            if (direct > 0)
            {
                direction = MoveDirection.Right;
            }
            else if (direct < 0)
            {
                direction = MoveDirection.Left;
            }
        }
        else
        {
            direction = MoveDirection.None;
        }

        MoveToNext();
    }

    private void MoveToNext()
    {
        // A leftward drag advances to the next page and a rightward drag goes back, bounded to
        // 1..paginalCount + 1.
        if (direction == MoveDirection.Left)
        {
            if (CurIndex < paginalCount + 1)
            {
                CurIndex += 1;
            }
        }
        else if (direction == MoveDirection.Right)
        {
            if (CurIndex > 1)
            {
                CurIndex -= 1;
            }
        }

        // Arrow visibility follows the new page: the right arrow is hidden on the coming-soon
        // page, the left arrow on the first page, and both are shown in between.
        if (CurIndex > paginalCount)
        {
            rightButton.gameObject.SetActive(false);
        }
        else if (CurIndex <= 1)
        {
            leftButton.gameObject.SetActive(false);
        }
        else
        {
            leftButton.gameObject.SetActive(true);
            rightButton.gameObject.SetActive(true);
        }

        // A 0.5 s slide: page 2 sits at -1080 and page 3 at -2160.
        content.DOLocalMoveX((CurIndex - 1) * -1080, 0.5f);
        // The coming-soon page lies past levelLists, so it gets no Init and the label keeps the
        // previous chapter.
        if (CurIndex <= levelLists.Count)
        {
            levelLists[CurIndex - 1].Init();

            chapterText.text = string.Format("Chapter {0}", CurIndex.ToString());
        }
    }

    public void OnRightButtonClicked()
    {
        SoundHelper.Button();

        // Can step onto the coming-soon page, one past the last level page.
        if (CurIndex < paginalCount + 1)
        {
            CurIndex += 1;
        }

        leftButton.gameObject.SetActive(true);

        if (CurIndex > paginalCount)
        {
            rightButton.gameObject.SetActive(false);
        }

        content.DOLocalMoveX((CurIndex - 1) * -1080, 0.5f);

        if (CurIndex > 0 && CurIndex <= levelLists.Count)
        {
            levelLists[CurIndex - 1].Init();
            chapterText.text = string.Format("Chapter {0}", CurIndex.ToString());
        }
    }

    public void OnLeftButtonClicked()
    {
        SoundHelper.Button();

        // Stepping back from the coming-soon page lands on paginalCount, so the lookup below
        // reaches a level page.
        if (CurIndex > 1)
        {
            CurIndex -= 1;
        }

        rightButton.gameObject.SetActive(true);

        if (CurIndex <= 1)
        {
            leftButton.gameObject.SetActive(false);
        }

        content.DOLocalMoveX((CurIndex - 1) * -1080, 0.5f);
        levelLists[CurIndex - 1].Init();

        chapterText.text = string.Format("Chapter {0}", CurIndex.ToString());
    }

    /// <summary>
    /// Swipe direction set in OnPointerUp; None leaves the page unchanged.
    /// </summary>
    public enum MoveDirection
    {
        None,
        Left,
        Right,
    }
}
