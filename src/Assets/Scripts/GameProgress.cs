/*
 * Builds two progress lines from a tool's speed and the current tunnel length, then animates two
 * UI bars and their texts with DOTween. SetData must run before either animation, because both
 * animations play back the strings it stores in fields. The appear sequence slides each bar in,
 * types its text, and then moves both bars in two vertical steps. The disappear sequence snaps the
 * texts in place and moves the bars to the first of those vertical positions.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameProgress : MonoBehaviour
{
    [SerializeField]
    private Image todayProgress;

    [SerializeField]
    private Image overallProgress;

    [SerializeField]
    private Text todayProgressText;

    [SerializeField]
    private Text overallProgressText;

    [SerializeField]
    private Text estimatedTimeText;

    private string todayProgressStr;

    private string overallProgressStr;

    private string estimatedTimeStr;

    private float peopleImageSizeX;

    private float tunnelMovePointY;

    public void SetData(ToolVO toolVo, int currentLevelOrder)
    {
        // Boosting counts while the stored day is at least currentLevelOrder; with the default 0
        // and an order of 1, it is not boosting.
        var recordDay = CPlayerPrefs.GetInt("boost_until_day", 0);
        var isBoosting = recordDay >= currentLevelOrder;

        // calculate unit
        var unit = string.Empty;
        var workCoef = 0f;
        var tunnelMeter = 0f;
        // The unit depends on MaxPassedLevel: inches up to 41, feet up to 166, yards above that.
        // For example, a 360-inch tunnel at level 100 shows 30 feet.
        if (GameData.MaxPassedLevel <= 41)
        {
            unit = "inch";
            workCoef = toolVo.Speed;
            tunnelMeter = ObjectManager.CurrentTunnelLength;
        }
        else if (GameData.MaxPassedLevel <= 166)
        {
            unit = "feet";
            workCoef = toolVo.Speed;
            tunnelMeter = ObjectManager.CurrentTunnelLength / 12f;        // 12 inches = 1 foot
        }
        else
        {
            unit = "yard";
            workCoef = toolVo.Speed;
            tunnelMeter = ObjectManager.CurrentTunnelLength / 36f;        // 36 inches = 1 yard
        }

        // A zero speed is shown as 1 rather than 0.
        if (workCoef == 0f)
        {
            workCoef = 1f;
        }

        // Speed is rounded to two decimals (1.456 becomes 1.46) and length to a whole number;
        // Math.Round rounds midpoints to even, so 2.5 becomes 2.
        workCoef = (float) Math.Round(workCoef, 2);
        tunnelMeter = (float) Math.Round(tunnelMeter);

        // set data
        if (isBoosting)
        {
            todayProgressStr = string.Format("Today's progress: <color=#3befff>{0} {1}</color> inch.", workCoef, "(Boosting)");
        }
        else
        {
            todayProgressStr = string.Format("Today's progress: <color=#3befff>{0}</color> inch.", workCoef);
        }

        overallProgressStr = string.Format("Overall progress: <color=#fdd906>{0}</color> {1}.", tunnelMeter, unit);
    }

    public Sequence PlayAppearAnim(TweenCallback callback = null)
    {
        todayProgress.GetComponent<CanvasGroup>().alpha = 1f;
        overallProgress.GetComponent<CanvasGroup>().alpha = 1f;

        var sequence = DOTween.Sequence();
        // Each Append waits for the previous step, and DOText types its string over 0.8 seconds.
        sequence.Append(todayProgress.transform.DOLocalMoveX(8f, 0.2f).SetEase(Ease.InQuad));
        sequence.Append(todayProgressText.DOText(todayProgressStr, 0.8f));
        sequence.Append(overallProgress.transform.DOLocalMoveX(8f, 0.2f).SetEase(Ease.InQuad));
        sequence.Append(overallProgressText.DOText(overallProgressStr, 0.8f));

        if (callback != null)
        {
            // The callback fires after both texts are typed but before the vertical moves, which
            // still play afterwards.
            sequence.AppendCallback(callback);
        }

        sequence.AppendInterval(0.2f);
        sequence.Append(todayProgress.transform.DOLocalMoveY(tunnelMovePointY - 457f, 0.3f));
        // Join moves the overall bar together with today's bar, keeping them 140 units apart; the
        // second step lowers both by another 38.
        sequence.Join(overallProgress.transform.DOLocalMoveY(tunnelMovePointY - 597f, 0.3f));
        sequence.Append(todayProgress.transform.DOLocalMoveY(tunnelMovePointY - 495f, 0.3f));
        sequence.Join(overallProgress.transform.DOLocalMoveY(tunnelMovePointY - 635f, 0.3f));

        return sequence;
    }

    public Sequence PlayDisappearAnim(TweenCallback callback = null)
    {
        todayProgress.GetComponent<CanvasGroup>().alpha = 1f;
        overallProgress.GetComponent<CanvasGroup>().alpha = 1f;

        var sequence = DOTween.Sequence();
        sequence.Append(todayProgress.transform.DOLocalMoveX(8f, 0.1f).SetEase(Ease.InQuad));
        // A zero-duration DOText sets the text immediately.
        sequence.Join(todayProgressText.DOText(todayProgressStr, 0f));
        sequence.Append(overallProgress.transform.DOLocalMoveX(8f, 0.1f).SetEase(Ease.InQuad));
        sequence.Join(overallProgressText.DOText(overallProgressStr, 0f));
        sequence.Join(estimatedTimeText.DOText(estimatedTimeStr, 0f));
        sequence.Join(todayProgress.transform.DOLocalMoveY(tunnelMovePointY - 457f, 0.1f));
        sequence.Join(overallProgress.transform.DOLocalMoveY(tunnelMovePointY - 597f, 0.1f));

        if (callback != null)
        {
            // Unlike the appear sequence, the callback here runs only when the whole sequence
            // finishes.
            sequence.OnComplete(callback);
        }

        return sequence;
    }
}
