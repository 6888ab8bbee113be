/*
 * Holds the data passed to the level-clear dialog: the level order, whether it is the last level,
 * and two ad objects.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class LevelClearDialogContext : DialogContext
{
    public LevelClearDialogContext(int levelOrder, bool isLastLevel, FloatVideoAd floatVideoAd, InHouseAdLargeImg inHouseAdLargeImg, MessageTracking from = null) : base(from)
    {
        LevelOrder = levelOrder;
        IsLastLevel = isLastLevel;
        this.FloatVideoAd = floatVideoAd;
        this.InHouseAdLargeImg = inHouseAdLargeImg;
    }

    public int LevelOrder { get; private set; }

    public string LevelName { get; private set; }

    public bool IsLastLevel { get; private set; }

    /// <summary>
    /// The ad properties have public setters, so they can be replaced after construction.
    /// </summary>
    public FloatVideoAd FloatVideoAd { get; set; }
    
    public InHouseAdLargeImg InHouseAdLargeImg { get; set; }

}
