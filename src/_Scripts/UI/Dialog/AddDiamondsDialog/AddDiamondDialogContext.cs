/*
 * Data handed to an add-diamonds dialog: a diamond count, a start position, a count to display
 * that defaults to -1, and a DOTween callback.
 */
using DG.Tweening;
using UnityEngine;

public class AddDiamondsDialogContext : DialogContext {
    public AddDiamondsDialogContext(int diamondCount, Vector3 initPos, int showDiamondCount = -1, TweenCallback callback = null)
        : base() {
        DiamondCount = diamondCount;
        InitPos = initPos;
        CallBack = callback;
        ShowDiamondCount = showDiamondCount;
    }
    /// <summary>
    /// 钻石数量
    /// </summary>
    public int DiamondCount {
        get;
        private set;
    }
    /// <summary>
    /// 初始位置
    /// </summary>
    public Vector3 InitPos {
        get;
        private set;
    }
    /// <summary>
    /// 动画播放完的后回调方法
    /// </summary>
    public TweenCallback CallBack {
        get;
        private set;
    }
    /// <summary>
    /// 钻石数量
    /// </summary>
    public int ShowDiamondCount {
        get;
        private set;
    }
}
