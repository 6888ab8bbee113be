/*
 * Walks the player through the first daily challenge, day 1 level 1, letter by letter. Steps 1–3
 * and 6–8 each lift one letter box (C, A, T, then G, E, M) above the mask and make only that box
 * clickable, with backspace disabled. Steps 4 and 9 highlight the submit button. Steps 5 and 10
 * show captain dialogs that advance when they finish. Progress also comes from events:
 * MoveNextGuideLetter advances on each arrival, ClickSubmit advances at steps 4 and 9, and
 * TriggerChallengeGreen at step 10 advances after a short input block.
 */
#region

using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class ChallengeLetterGuide1 : GuideObject
{
    [SerializeField] private Button submitButton;

    [SerializeField] private WordPreviewer _wordpreview;
    [SerializeField] private OperatingZone _operatingZone;

    public override string GroupKey
    {
        get { return "challenge_letter_guide1"; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Each handler is named by string and matches a private method below; OnDestroy removes
        // the same four registrations.
        Reg.EventDispatcher.AddEventListener(AppEventType.MoveNextGuideLetter, "MoveToNextGuideLetter", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickSubmit, "OnClickSubmitBomb", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.TriggerChallengeYellow, "OnTriggerOperationYellow", this,
            false);
        Reg.EventDispatcher.AddEventListener(AppEventType.TriggerChallengeGreen, "OnTriggerOperationGreen", this, false);
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.MoveNextGuideLetter, "MoveToNextGuideLetter", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickSubmit, "OnClickSubmitBomb", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.TriggerChallengeYellow, "OnTriggerOperationYellow", this,
            false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.TriggerChallengeGreen, "OnTriggerOperationGreen", this,
            false);
        base.OnDestroy();
    }

    /// <summary>
    /// At step 5 of the first challenge this only blocks input for 0.8 seconds; advancing is left
    /// to the step 5 captain dialog.
    /// </summary>
    private void OnTriggerOperationYellow(AppEvent evt)
    {
        if (guideRecord.StepId == 5 && ChallengeGameData.CurrentLevel == 1 && ChallengeGameData.CurrentDay == 1)
        {
            BlockLayer.Instance.Show();
            Timer.Schedule(0.8f, delegate { BlockLayer.Instance.Hide(); }, this);
        }
    }

    private void OnTriggerOperationGreen(AppEvent evt)
    {
        // At step 10 of the first challenge, input is blocked for 0.8 seconds and then the guide
        // advances one step.
        if (guideRecord.StepId == 10 && ChallengeGameData.CurrentLevel == 1 && ChallengeGameData.CurrentDay == 1)
        {
            BlockLayer.Instance.Show();
            Timer.Schedule(0.8f, delegate
            {
                BlockLayer.Instance.Hide();
                MoveNext();
            }, this);
        }
    }

    private void MoveToNextGuideLetter(AppEvent evt)
    {
        // Checks only the day and level, not the step, so each such event moves the guide forward
        // by one step wherever it is.
        if (ChallengeGameData.CurrentDay == 1 && ChallengeGameData.CurrentLevel == 1)
        {
            MoveNext();
        }
    }

    private void OnClickSubmitBomb(AppEvent evt)
    {
        // Steps 4 and 9 both advance here. After step 9 it also restores backspace and makes every
        // letter box clickable again, ending the locked-input phase.
        if (guideRecord.StepId == 4)
        {
            MoveNext();
        }

        if (guideRecord.StepId == 9)
        {
            MoveNext();
            _wordpreview.SetEnableBackSpace(true);
            foreach (var letterbox in _operatingZone.letterBoxes)
            {
                letterbox.SetClickable(true);
            }
        }
    }

    protected override void DoAction()
    {
        base.DoAction();
        var newlevel = ChallengeGameData.GetLevelInfoByOrder(1, 1);

        switch (guideRecord.StepId)
        {
            case 0:
                break;
            case 1:
                // Input is blocked briefly and backspace is disabled. The loop then makes only
                // boxes holding 'C' clickable and highlights them. If several boxes hold 'C', each
                // becomes clickable, but SetElements keeps only the last one.
                BlockLayer.Instance.Show();
                Timer.Schedule(0.8f, delegate { BlockLayer.Instance.Hide(); }, this);
                _wordpreview.SetEnableBackSpace(false);
                foreach (var letterbox in _operatingZone.letterBoxes)
                {
                    if (letterbox.LetterInfo.Letter.Equals('C'))
                    {
                        SetElements(letterbox.gameObject);
                        Show(letterbox.transform.position, "Tap the first letter", 2.5f);
                        letterbox.SetClickable(true);
                    }
                    else
                    {
                        letterbox.SetClickable(false);
                    }
                }

                break;
            case 2:
                // Same lock-and-highlight pattern for 'A'; backspace stays disabled from step 1.
                foreach (var letterbox in _operatingZone.letterBoxes)
                {
                    if (letterbox.LetterInfo.Letter.Equals('A'))
                    {
                        SetElements(letterbox.gameObject);
                        Show(letterbox.transform.position, "Tap the second letter", 2.5f);
                        letterbox.SetClickable(true);
                    }
                    else
                    {
                        letterbox.SetClickable(false);
                    }
                }

                break;
            case 3:
                // Same pattern for 'T'.
                foreach (var letterbox in _operatingZone.letterBoxes)
                {
                    if (letterbox.LetterInfo.Letter.Equals('T'))
                    {
                        SetElements(letterbox.gameObject);
                        Show(letterbox.transform.position, "Tap the third letter", 2.5f);
                        letterbox.SetClickable(true);
                    }
                    else
                    {
                        letterbox.SetClickable(false);
                    }
                }

                break;
            case 4:
                // Input is blocked for 0.1 seconds, then the submit button is highlighted with
                // mask scale 4 and no tip; ClickSubmit at step 4 advances.
                BlockLayer.Instance.Show();
                Timer.Schedule(0.1f, delegate
                {
                    BlockLayer.Instance.Hide();
                    SetElements(submitButton.gameObject);
                    base.Show(submitButton.transform.position, 4f);
                }, this);

                break;
            case 5:
                // The two items are shown in order, and the callback advances to the next step
                // when the dialog finishes.
                CaptainSayingItem[] items =
                {
                    new CaptainSayingItem("Great! Letters in mystery words <color=#FFE31F>A T</color>", true),
                    new CaptainSayingItem("Letters NOT in mystery word, blow-up!", false)
                };
                var contextTmp1 = new CaptainSayingDialogContext(items,
                    delegate { MoveNext(); });
                DialogManager.ShowDialog(DialogType.CaptainSayingDialog, contextTmp1, DialogShowOption.STACK);

                break;
            case 6:
                // Registers MoveNextGuideLetter again before the second word, then repeats the
                // step 1 lock pattern with 'G'.
                Reg.EventDispatcher.AddEventListener(AppEventType.MoveNextGuideLetter, "MoveToNextGuideLetter", this,
                    false);
                BlockLayer.Instance.Show();
                Timer.Schedule(0.8f, delegate { BlockLayer.Instance.Hide(); }, this);
                _wordpreview.SetEnableBackSpace(false);
                foreach (var letterbox in _operatingZone.letterBoxes)
                {
                    if (letterbox.LetterInfo.Letter.Equals('G'))
                    {
                        SetElements(letterbox.gameObject);
                        Show(letterbox.transform.position, "Tap the first letter", 2.5f);
                        letterbox.SetClickable(true);
                    }
                    else
                    {
                        letterbox.SetClickable(false);
                    }
                }

                break;
            case 7:
                // 'E' here and 'M' at step 8 follow the same lock-and-highlight pattern.
                foreach (var letterbox in _operatingZone.letterBoxes)
                {
                    if (letterbox.LetterInfo.Letter.Equals('E'))
                    {
                        SetElements(letterbox.gameObject);
                        Show(letterbox.transform.position, "Tap the second letter", 2.5f);
                        letterbox.SetClickable(true);
                    }
                    else
                    {
                        letterbox.SetClickable(false);
                    }
                }

                break;
            case 8:
                foreach (var letterbox in _operatingZone.letterBoxes)
                {
                    if (letterbox.LetterInfo.Letter.Equals('M'))
                    {
                        SetElements(letterbox.gameObject);
                        Show(letterbox.transform.position, "Tap the third letter", 2.5f);
                        letterbox.SetClickable(true);
                    }
                    else
                    {
                        letterbox.SetClickable(false);
                    }
                }

                break;
            case 9:
                // Unlike step 4, the submit button is highlighted at once, without an input block.
                SetElements(submitButton.gameObject);
                base.Show(submitButton.transform.position, 4f);
                break;
            case 10:
                // Closing this dialog advances; TriggerChallengeGreen at step 10 can also advance.
                CaptainSayingItem[] items1 =
                {
                    new CaptainSayingItem("Great, you found all letters in mystery word <color=#3DEFFF>ATEM</color>",
                        true),
                    new CaptainSayingItem("Resort them to make mystery words", false)
                };
                var contextTmp2 = new CaptainSayingDialogContext(items1,
                    delegate { MoveNext(); });
                DialogManager.ShowDialog(DialogType.CaptainSayingDialog, contextTmp2, DialogShowOption.STACK);
                break;
            default:
                break;
        }
    }
}
