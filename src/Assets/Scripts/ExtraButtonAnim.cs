/*
 * Runs two DOTween animations on the extra-words button. One is a one-shot sequence that shows a
 * collected word in the tip while the cards pulse. The other is an endless card rock that runs
 * while enough unrewarded extra words are held to claim a reward. When a word sequence ends,
 * CheckProgress refreshes the counter and decides whether the rock starts or stops, and then the
 * caller's callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// extra按钮上的扑克动画和右上角的提示: the collected word pops up in the tip, the count of collected words,
/// and the cards shake while the reward can be collected.
/// </summary>
public class ExtraButtonAnim : MonoBehaviour
{
    [SerializeField]
    private RectTransform cardsTransform;

    [SerializeField]
    private Text countText;

    [SerializeField]
    private CanvasGroup tip;

    [SerializeField]
    private Text tipText;

    private Sequence wordTweener;

    private Tweener rewardTweener;

    public bool CheckProgress()
    {
        int count = ExtraWordsManager.GetAllUnRewardedExtraWordsCount();
        int rewardCount = ExtraWordsManager.GetCanRewardCount();
        // The counter reads "count/target", so 3 of 5 words shows "3/5"; the result turns true
        // once the count reaches the target.
        countText.text = string.Format("{0}/{1}", count, rewardCount);
        return count >= rewardCount;
    }

    public void PlayCollectRewardAnim()
    {
        // Keeps repeated calls while a reward is pending from stacking a second rotation loop on
        // the cards.
        if (rewardTweener != null)
        {
            return;
        }
        // Starting at -10 degrees makes the yoyo loop swing evenly between -10 and +10, 0.3 s each
        // way.
        cardsTransform.localEulerAngles = new Vector3(0, 0, -10);
        rewardTweener = cardsTransform.DOLocalRotate(new Vector3(0, 0, 10), 0.3f);
        rewardTweener.SetLoops(-1, LoopType.Yoyo);
    }

    public void StopCollectRewardAnim()
    {
        rewardTweener.Kill();
        rewardTweener = null;
        cardsTransform.localEulerAngles = Vector3.zero;
    }

    public void PlayCollectWordAnim(string word, TweenCallback callback)
    {
        wordTweener.Kill();
        tipText.text = word;
        tip.alpha = 0;
        tip.gameObject.SetActive(true);

        wordTweener = DOTween.Sequence();
        wordTweener.Append(tip.DOFade(1, 0.2f))
            .Join(cardsTransform.DOScale(1.2f, 0.2f))
            .Append(cardsTransform.DOScale(1f, 0.2f))
            .AppendInterval(1f)
            .Append(tip.DOFade(0, 0.3f))
            .OnComplete(() =>
            {
                tip.gameObject.SetActive(false);
                if (CheckProgress())
                {
                    PlayCollectRewardAnim();
                }
                else
                {
                    StopCollectRewardAnim();
                }
                if (callback != null)
                {
                    callback();
                }
            });
    }

    private void OnDestroy()
    {
        wordTweener.Kill();
        wordTweener = null;
        rewardTweener.Kill();
        rewardTweener = null;
    }
}
