/*
 * Makes a play button call attention to itself with a repeating effect: a damped scale bounce, a
 * star that grows and spins out, and a highlight that sweeps across and fades in and out. Start
 * caches the highlight Image and its starting local x, then a coroutine waits intervalTime and
 * builds one looping DOTween sequence. The three parts are joined, so they play together, and each
 * loop ends with the interval as a pause. flashShadow is required, while playButton and flashStar
 * are skipped when they are unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class PlayButtonAnim : MonoBehaviour {
    [SerializeField]
    private GameObject playButton;
    [SerializeField]
    private GameObject flashShadow;
    [SerializeField]
    private GameObject flashStar;
    
    private Image flashShadowImage;
    private float startFlashShadowX;

    /// <summary>
    /// Delay before the first play and the pause at the end of each loop, in seconds.
    /// </summary>
    [SerializeField]
    private float intervalTime = 3f;
	
	void Start () {
        flashShadowImage = flashShadow.GetComponent<Image>();
        startFlashShadowX = flashShadow.transform.localPosition.x;

        StartCoroutine(PlayButtenAnim());
	}

    private IEnumerator PlayButtenAnim()
    {
        // The coroutine only builds the sequence and then ends; the looping comes from DOTween,
        // not from the coroutine.
        yield return new WaitForSeconds(intervalTime);

        Sequence seq = DOTween.Sequence();

        // 按鈕彈動
        if (null != playButton)
        {
            Sequence seqBtn = DOTween.Sequence();
            // Scale targets alternate above and below 1 with shrinking amplitude and durations,
            // giving a settling bounce that lasts about 0.88 s in total.
            seqBtn.Append(playButton.transform.DOScale(Vector3.one * 1.1f, 0.3f).SetEase(Ease.OutBack));
            seqBtn.Append(playButton.transform.DOScale(Vector3.one * 0.97f, 0.2f));
            seqBtn.Append(playButton.transform.DOScale(Vector3.one * 1.02f, 0.135f));
            seqBtn.Append(playButton.transform.DOScale(Vector3.one * 0.987f, 0.09f));
            seqBtn.Append(playButton.transform.DOScale(Vector3.one * 1.009f, 0.06f));
            seqBtn.Append(playButton.transform.DOScale(Vector3.one * 0.994f, 0.04f));
            seqBtn.Append(playButton.transform.DOScale(Vector3.one * 1.004f, 0.027f));
            seqBtn.Append(playButton.transform.DOScale(Vector3.one * 0.998f, 0.018f));
            seqBtn.Append(playButton.transform.DOScale(Vector3.one * 1f, 0.012f));
            seq.Append(seqBtn);
        }

        // 星星淡出
        if (null != flashStar)
        {
            Sequence seqStarLighten = DOTween.Sequence();
            // The star grows to full size while it rotates to 55 degrees, then shrinks to zero on
            // the x and y axes while it rotates on to 80 degrees.
            seqStarLighten.Append(flashStar.transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.OutSine).SetDelay(0.1f));
            seqStarLighten.Join(flashStar.transform.DORotate(new Vector3(0, 0, 55), 0.2f));

            Sequence seqStarfade = DOTween.Sequence();
            seqStarfade.Append(flashStar.transform.DOScale(new Vector3(0, 0, 1), 0.2f).SetEase(Ease.InSine));
            seqStarfade.Join(flashStar.transform.DORotate(new Vector3(0, 0, 80), 0.2f));

            Sequence flashStarSequence = DOTween.Sequence();
            flashStarSequence.Append(seqStarLighten);
            flashStarSequence.Append(seqStarfade);
            seq.Join(flashStarSequence);
        }

        // 銀光動畫
        Sequence seqShadowAlpha = DOTween.Sequence();

        // A zero-length fade resets alpha to 0 at the start of each loop before the 0.25 s fade in
        // and 0.25 s fade out.
        seqShadowAlpha.Append(flashShadowImage.DOFade(0, 0));
        seqShadowAlpha.Append(flashShadowImage.DOFade(1, 0.25f).SetEase(Ease.InExpo));
        seqShadowAlpha.Append(flashShadowImage.DOFade(0, 0.25f).SetEase(Ease.OutExpo));

        Sequence seqShadow = DOTween.Sequence();
        // The highlight moves to the mirror of its cached start x, so a start at -200 sweeps to
        // 200 in 0.5 s.
        seqShadow.Append(flashShadow.transform.DOLocalMoveX(-startFlashShadowX, 0.5f));
        seqShadow.Join(seqShadowAlpha);
        seqShadow.SetDelay(0.2f);

        seq.Join(seqShadow);

        // interval is end
        seq.AppendInterval(intervalTime);
        // A loop count of -1 repeats the sequence without end.
        seq.SetLoops(-1);
    }
}
