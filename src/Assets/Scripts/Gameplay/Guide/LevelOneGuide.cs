/*
 * Walks the first level's tap tutorial. TryTriggerSelf starts it on level 1 when the record's step
 * is 0, turning off backspace in the word previewer and advancing the guide. Each
 * MoveNextGuideLetter event on level 1 advances another step. For steps 1 to 3, DoAction
 * highlights the operating-zone box holding the matching answer letter and makes every other box
 * unclickable.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 第一关指引
/// </summary>
public class LevelOneGuide : GuideObject
{
    [SerializeField]
    private WordPreviewer _wordpreview;

    [SerializeField]
    private OperatingZone _operatingZone;

    public override string GroupKey
    {
        get { return "guide_1"; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Registered here and removed in OnDestroy before the base cleanup, so the listener lasts
        // exactly as long as the object.
        Reg.EventDispatcher.AddEventListener(AppEventType.MoveNextGuideLetter, "MoveToNextGuideLetter", this, false);
    }

    protected override void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.MoveNextGuideLetter, "MoveToNextGuideLetter", this, false);
        base.OnDestroy();
    }

    public override bool TryTriggerSelf()
    {
        // On any other level, or once the step is past 0, it runs DoAction for the recorded step
        // and returns false, so a stored step still gets its highlight.
        if (GameData.CurrentLevel == 1 && guideRecord.StepId == 0)
        {
            _wordpreview.SetEnableBackSpace(false);
            MoveNext();
            return true;
        }
        DoAction();
        return false;
    }

    private void MoveToNextGuideLetter(AppEvent evt)
    {
        if (GameData.CurrentLevel == 1)
        {
            MoveNext();
        }
    }

    /// <summary>
    /// 依进度做疊加
    /// </summary>
    protected override void DoAction()
    {
        base.DoAction();
        // Step n targets Answer[n-1] of the level with order 1; for example, step 2 uses the
        // second letter. Any other step changes nothing beyond the base action.
        switch (guideRecord.StepId)
        {
            case 1:
                LevelVO levelInfo = GameData.GetLevelInfoByOrder(1);
                foreach (LetterBox letter in _operatingZone.letterBoxes)
                {
                    // Every box showing that letter is highlighted and made clickable, not only
                    // the first one, and all other boxes are locked.
                    if (letter.LetterInfo.Letter.Equals(levelInfo.Answer[0]))
                    {
                        SetElements(letter.gameObject);
                        Show(letter.transform.position, "Tap the answer.", 2.5f);
                        letter.SetClickable(true);
                    }
                    else
                    {
                        letter.SetClickable(false);
                    }
                }
                break;

            case 2:
                LevelVO levelInfo02 = GameData.GetLevelInfoByOrder(1);
                foreach (LetterBox letter in _operatingZone.letterBoxes)
                {
                    if (letter.LetterInfo.Letter.Equals(levelInfo02.Answer[1]))
                    {
                        SetElements(letter.gameObject);
                        Show(letter.transform.position, "Tap the answer.", 2.5f);
                        letter.SetClickable(true);
                    }
                    else
                    {
                        letter.SetClickable(false);
                    }
                }
                break;

            case 3:
                LevelVO levelInfo03 = GameData.GetLevelInfoByOrder(1);
                foreach (LetterBox letter in _operatingZone.letterBoxes)
                {
                    if (letter.LetterInfo.Letter.Equals(levelInfo03.Answer[2]))
                    {
                        SetElements(letter.gameObject);
                        Show(letter.transform.position, "Tap the answer.", 2.5f);
                        letter.SetClickable(true);
                    }
                    else
                    {
                        letter.SetClickable(false);
                    }
                }
                break;

            default:
                break;
        }
    }
}
