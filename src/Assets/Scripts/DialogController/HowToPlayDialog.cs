/*
 * Runs a tutorial dialog that loops one of three DOTween demos: letters tapped in by a finger, a
 * gray tile bursting with a bomb explosion, and correct letters written in and turned green.
 * Opening the dialog starts the first demo along with a pop-in scale and fade. An app event
 * carrying an int then picks which demo loops; the handler rebuilds that sequence and kills the
 * other two. The three sequence fields are shared by the builders, the event handler and
 * WillClose, which kills all of them and unregisters the listener when the dialog closes.
 */
using DG.Tweening;
using UnityEngine;

public class HowToPlayDialog : DialogBase<DialogContext>
{
    [SerializeField]
    private GameObject[] letterImages;
    [SerializeField]
    private GameObject[] wrongLetterImages;

    [SerializeField]
    private GameObject[] recallImages;
    [SerializeField]
    private GameObject[] writeCurrectImages;
    [SerializeField]
    private GameObject[] greenCurrectImages;

    [SerializeField]
    private GameObject finger1;
    [SerializeField]
    private GameObject finger3;

    [SerializeField]
    private ParticleSystem bombParticle;

    [SerializeField]
    private RectTransform grayImage;

    [SerializeField]
    private BombExplosion bombExplosion;

    private Sequence tweenerOne;
    private Sequence tweenerTwo;
    private Sequence tweenerThree;
    /// <summary>
    /// Number of the demo now looping. It starts at 0 because DoOpenAction always starts the first
    /// demo, so an event asking for 0 right after opening rebuilds nothing.
    /// </summary>
    private int index = 0;
    /// <summary>
    /// Last value received from the selection event; only WhichHowToPlayAnimToPlay reads it.
    /// </summary>
    private int animIndex;

    public override DialogType DialogType
    {
        get { return DialogType.HowToPlayDialog; }
    }

    public void OnCloseClicked()
    {
        this.Close();
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        // Registers for the demo-selection event. WillClose removes it with the same type, name
        // and target, so the two calls must be kept in step.
        Reg.EventDispatcher.AddEventListener(AppEventType.WhichHowToPlayAnimToPlay, "WhichHowToPlayAnimToPlay", this);
    }

    protected override void WillClose()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.WhichHowToPlayAnimToPlay, "WhichHowToPlayAnimToPlay", this);
        tweenerOne.Kill();
        tweenerTwo.Kill();
        tweenerThree.Kill();
        base.WillClose();
    }

    protected override void DoOpenAction()
    {
        // The tutorial sequence follows normal game time. The pop-in below uses SetUpdate(true),
        // so it plays on unscaled time even when Time.timeScale is 0.
        HowToPlayAnimOne(tweenerOne);
        // Pop-in: starting from a 0.25 × 0.3 scale, it fades in while widening to full width over
        // 0.15 s, then grows to full height over another 0.15 s, 0.3 s in all.
        viewRectTransform.localScale = new Vector3(0.25f, 0.3f, 1f);
        tweener = DOTween.Sequence();
        tweener.Append(canvasGroup.DOFade(1, 0.15f));
        tweener.Join(viewRectTransform.DOScale(new Vector3(1f, 0.3f, 1f), 0.15f));
        tweener.Append(viewRectTransform.DOScale(Vector3.one, 0.15f));
        tweener.SetUpdate(true);
    }

    protected override void DoCloseAction()
    {
        // Reverse of the pop-in: the height first collapses to 0.3, then the fade-out and the
        // shrink back to 0.25 width run together. DidClose is hooked to the fade, so it fires
        // after about 0.3 s.
        tweener = DOTween.Sequence();
        tweener.Append(viewRectTransform.DOScale(new Vector3(1f, 0.3f, 1f), 0.15f));
        tweener.Append(canvasGroup.DOFade(0, 0.15f)).OnComplete(DidClose);
        tweener.Join(viewRectTransform.DOScale(new Vector3(0.25f, 0.3f), 0.15f));
        tweener.SetUpdate(true);
    }

    void HowToPlayAnimOne(Sequence sequence)
    {
        // Each loop begins with zero-length tweens that snap the finger back to (-60, -54) at
        // scale 1, then callbacks that hide every letter and wrong-letter image, so every pass
        // starts from the same state.
        tweenerOne = DOTween.Sequence();
        tweenerOne.Join(finger1.transform.DOScale(1, 0));
        tweenerOne.Join(finger1.transform.DOLocalMove(new Vector3(-60, -54, 0), 0));
        // Copies i into a local so each callback captures its own index. The four passes require
        // both image arrays to hold at least four entries.
        for (var i = 0; i < 4; i++)
        {
            var index = i;
            tweenerOne.AppendCallback(() =>
            {
                wrongLetterImages[index].SetActive(false);
            });
            tweenerOne.AppendCallback(() =>
            {
                letterImages[index].SetActive(false);
            });
        }
        // Each tap is a press to scale 0.8 over 0.2 s, with the letter appearing at the bottom of
        // the press, then a release back to 1. Between taps the finger drops to y -135, slides to
        // the next x and rises back to y -54.
        tweenerOne.AppendInterval(0.5f);
        tweenerOne.Append(finger1.transform.DOScale(0.8f, 0.2f));
        tweenerOne.AppendCallback(() =>
        {
            letterImages[0].SetActive(true);
        });
        tweenerOne.Append(finger1.transform.DOScale(1, 0.2f));
        tweenerOne.Append(finger1.transform.DOLocalMoveY(-135, 0.1f));
        tweenerOne.Append(finger1.transform.DOLocalMoveX(230, 0.5f));
        tweenerOne.Append(finger1.transform.DOLocalMoveY(-54, 0.1f));
        tweenerOne.Append(finger1.transform.DOScale(0.8f, 0.2f));
        tweenerOne.AppendCallback(() =>
        {
            letterImages[1].SetActive(true);
        });
        tweenerOne.Append(finger1.transform.DOScale(1, 0.2f));
        tweenerOne.Append(finger1.transform.DOLocalMoveY(-135, 0.1f));
        tweenerOne.Append(finger1.transform.DOLocalMoveX(351, 0.5f));
        tweenerOne.Append(finger1.transform.DOLocalMoveY(-54, 0.1f));
        tweenerOne.Append(finger1.transform.DOScale(0.8f, 0.2f));
        tweenerOne.AppendCallback(() =>
        {
            letterImages[2].SetActive(true);
        });
        tweenerOne.Append(finger1.transform.DOScale(1, 0.2f));
        tweenerOne.Append(finger1.transform.DOLocalMoveY(-135, 0.1f));
        tweenerOne.Append(finger1.transform.DOLocalMoveX(-209, 0.5f));
        tweenerOne.Append(finger1.transform.DOLocalMoveY(-54, 0.1f));
        tweenerOne.Append(finger1.transform.DOScale(0.8f, 0.2f));
        tweenerOne.AppendCallback(() =>
        {
            letterImages[3].SetActive(true);
        });
        tweenerOne.Append(finger1.transform.DOScale(1, 0.2f));
        tweenerOne.AppendInterval(0.4f);
        // After a 0.4 s pause, all four wrong-letter images replace the typed letters and are held
        // for 1 s before the loop restarts.
        for (var i = 0; i < 4; i++)
        {
            var index = i;
            tweenerOne.AppendCallback(() =>
            {
                wrongLetterImages[index].SetActive(true);
            });
            tweenerOne.AppendCallback(() =>
            {
                letterImages[index].SetActive(false);
            });
        }
        tweenerOne.AppendInterval(1);
        // -1 loops forever; only Kill ends it.
        tweenerOne.SetLoops(-1);
    }

    void HowToPlayAnimTwo()
    {
        // One loop lasts 1.6 s: an instant reset at 0, a 0.5 s wait, growth to 1.1 over 0.1 s, a
        // shrink to 0 over 0.5 s, then a 0.5 s pause.
        tweenerTwo = DOTween.Sequence();
        tweenerTwo.Join(grayImage.transform.DOScale(1, 0f));
        tweenerTwo.AppendCallback(() =>
        {
            bombParticle.gameObject.SetActive(false);
        });
        tweenerTwo.AppendInterval(0.5f);
        tweenerTwo.Append(grayImage.DOScale(1.1f, 0.1f));
        tweenerTwo.Append(grayImage.DOScale(0, 0.5f));
        // Inserted at an absolute time rather than appended, so the explosion fires at 0.5 s, the
        // moment the gray image starts to grow, and not after the shrink.
        tweenerTwo.InsertCallback(0.5f, () =>
        {
            bombExplosion.PlayExplosionParticle();
        });
        tweenerTwo.AppendInterval(0.5f);
        tweenerTwo.SetLoops(-1);
    }

    void HowToPlayAnimThree()
    {
        // The finger snaps to (6, 158) at scale 1 on each loop. The callbacks below then show the
        // three recall images and hide all green and written letters, which needs four entries in
        // greenCurrectImages and writeCurrectImages and three in recallImages.
        tweenerThree = DOTween.Sequence();
        tweenerThree.Join(finger3.transform.DOLocalMove(new Vector3(6, 158, 0), 0));
        tweenerThree.Join(finger3.transform.DOScale(1, 0));
        for (var i = 0; i < 3; i++)
        {
            var index = i;
            tweenerThree.AppendCallback(() =>
            {
                recallImages[index].SetActive(true);
            });
            tweenerThree.AppendCallback(() =>
            {
                // index + 1 covers green images 1 to 3 across the three passes; image 0 is hidden
                // on every pass.
                greenCurrectImages[index + 1].SetActive(false);
            });
            tweenerThree.AppendCallback(() =>
            {
                greenCurrectImages[0].SetActive(false);
            });
            tweenerThree.AppendCallback(() =>
            {
                writeCurrectImages[index].SetActive(false);
            });
        }
        tweenerThree.AppendCallback(() =>
        {
            writeCurrectImages[3].SetActive(false);
        });


        tweenerThree.AppendInterval(0.9f);

        // The first tap, on the starting spot, clears the recall images and writes letter 0. The
        // finger then moves to (-209, -57) and taps in letters 1, 2 and 3 at x -209, 85 and 230.
        tweenerThree.Append(finger3.transform.DOScale(0.8f, 0.2f));

        for (var i = 0; i < 3; i++)
        {
            var index = i;
            tweenerThree.AppendCallback(() =>
            {
                recallImages[index].SetActive(false);
            });
        }
        tweenerThree.AppendCallback(() =>
        {
            writeCurrectImages[0].SetActive(true);
        });
        tweenerThree.Append(finger3.transform.DOScale(1, 0.2f));
        tweenerThree.Append(finger3.transform.DOLocalMove(new Vector3(-209, -57, 0), 0.3f));
        tweenerThree.Append(finger3.transform.DOScale(0.8f, 0.2f));
        tweenerThree.AppendCallback(() =>
        {
            writeCurrectImages[1].SetActive(true);
        });
        tweenerThree.Append(finger3.transform.DOScale(1, 0.2f));
        tweenerThree.Append(finger3.transform.DOLocalMoveY(-135, 0.1f));
        tweenerThree.Append(finger3.transform.DOLocalMoveX(85, 0.5f));
        tweenerThree.Append(finger3.transform.DOLocalMoveY(-54, 0.1f));
        tweenerThree.Append(finger3.transform.DOScale(0.8f, 0.2f));
        tweenerThree.AppendCallback(() =>
        {
            writeCurrectImages[2].SetActive(true);
        });
        tweenerThree.Append(finger3.transform.DOScale(1, 0.2f));
        tweenerThree.Append(finger3.transform.DOLocalMoveY(-135, 0.1f));
        tweenerThree.Append(finger3.transform.DOLocalMoveX(230, 0.5f));
        tweenerThree.Append(finger3.transform.DOLocalMoveY(-54, 0.1f));
        tweenerThree.Append(finger3.transform.DOScale(0.8f, 0.2f));
        tweenerThree.AppendCallback(() =>
        {
            writeCurrectImages[3].SetActive(true);
        });
        tweenerThree.Append(finger3.transform.DOScale(1, 0.2f));

        tweenerThree.AppendInterval(0.4f);


        // After 0.4 s, each written letter is swapped for its green version, and the result is
        // held for 1.3 s.
        for (var i = 0; i < 4; i++)
        {
            var index = i;
            tweenerThree.AppendCallback(() =>
            {
                writeCurrectImages[index].SetActive(false);
            });
            tweenerThree.AppendCallback(() =>
            {
                greenCurrectImages[index].SetActive(true);
            });
        }

        tweenerThree.AppendInterval(1.3f);

        // Restores the recall images and hides the green ones at the end of the pass, matching the
        // state the next loop sets at its start.
        for (var i = 0; i < 3; i++)
        {
            var index = i;
            tweenerThree.AppendCallback(() =>
            {
                recallImages[index].SetActive(true);
            });
            tweenerThree.AppendCallback(() =>
            {
                greenCurrectImages[index + 1].SetActive(false);
            });
            tweenerThree.AppendCallback(() =>
            {
               greenCurrectImages[0].SetActive(false);
            });
        }
        tweenerThree.SetLoops(-1);

    }

    /// <summary>
    /// Any value other than 0 or 1 picks the third demo, and a value equal to the current one is
    /// ignored, so a looping demo is not restarted. The chosen sequence is killed before it is
    /// rebuilt, because the builder overwrites the field and the old loop would keep running
    /// unreferenced. The other two sequences are killed afterwards.
    /// </summary>
    private void WhichHowToPlayAnimToPlay(AppEvent<int> evt)
    {
        animIndex = evt.Data;
        if (animIndex != index)
        {
            index = animIndex;
            if (animIndex == 0)
            {
                tweenerThree.Kill();
                HowToPlayAnimOne(tweenerOne);
                tweenerTwo.Kill();
                tweenerThree.Kill();
            }
            else if (animIndex == 1)
            {
                tweenerTwo.Kill();
                HowToPlayAnimTwo();
                tweenerOne.Kill();
                tweenerThree.Kill();
            }
            else
            {
                tweenerThree.Kill();
                HowToPlayAnimThree();
                tweenerOne.Kill();
                tweenerTwo.Kill();
            }

        }
    }
}
