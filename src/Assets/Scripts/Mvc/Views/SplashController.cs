/*
 * Boots the app. Start configures input, screen size, frame rate and the Android platform API,
 * then bounces the logo in. When that tween ends, Startup creates persistent objects, initializes
 * the data managers in a fixed order and fades the background. It then opens the opening story on
 * first launch, or home otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// 欢迎界面逻辑控制器
/// </summary>
public class SplashController : SceneBaseController
{
    // ----------------------- 面板ui资源 --------------------------
    [SerializeField]
    private RectTransform myTransform = null;

    [SerializeField]
    private GameObject[] dontDestroyObjects = null;

    // logo
    [SerializeField]
    private Image logo = null;

    // 背景
    [SerializeField]
    private CanvasGroup bg = null;

    /// <summary>
    /// 处理流程
    /// 1.进入游戏先播放公司logo动画
    /// 2.初始化所需不同destroy的游戏对象及数据
    /// 3.加载完所有所需对象及数据后跳转至主界面，并回收该界面gameobject
    /// </summary>
    private void Start()
    {
        Input.multiTouchEnabled = false;
        // The canvas size comes from this RectTransform's sizeDelta and is stored in Reg for other
        // scenes.
        Reg.ScreenSize = myTransform.sizeDelta;
        Application.targetFrameRate = 60;
        Reg.PlatformAPI = new AndroidAPI();
        Reg.PlatformAPI.Initialize();

        // Vector3.forward is (0,0,1), so the logo starts with zero width and height and grows to
        // full size over 1.6 seconds.
        logo.transform.localScale = Vector3.forward;
        var seq = DOTween.Sequence();
        seq.Append(logo.transform.DOScale(Vector3.one, 1.6f).SetEase(Ease.OutBounce));
        seq.OnComplete(Startup);
    }

    /// <summary>
    /// 资源加载及游戏数据初始化
    /// </summary>
    private void Startup()
    {
        // logo 动画结束初始化资源及数据
        if (null != dontDestroyObjects)
        {
            // 初始化对不同场景可见的游戏物体
            for (int i = 0; i < dontDestroyObjects.Length; i++)
            {
                var gameObject = Instantiate(dontDestroyObjects[i]);
                // Renaming the copy to the prefab's name drops the "(Clone)" suffix Unity adds on
                // instantiation.
                gameObject.name = dontDestroyObjects[i].name;
                DontDestroyOnLoad(gameObject);
            }
        }

        // 初始化游戏数据
        GameData.Init();
        ChallengeGameData.Init();

        // 加载物件类型数据
        ObjectManager.Init();

        // 初始化剧情数据
        DramaManager.Init();

        // 初始化（游戏玩法）新手引导
        GuideManager.Init();

        GameData.InitSdeStory();

        // 初始化有效的特邀词汇
        ExtraWordsManager.Init();

        // Navigation waits for the 0.6 second fade, which starts only after every manager above
        // has been initialized.
        var seq = DOTween.Sequence();
        seq.Append(bg.DOFade(0, 0.6f));
        seq.OnComplete(delegate
        {
            if (UserStrategy.IsFirstLaunch())
            {
                // 第一次进入游戏，播放开场剧情动画
                SceneNavigator.GoStoryBg(TransitionType.Flash);
            }
            else
            {
                SceneNavigator.GoHome();
            }
        });
    }

    /// <summary>
    /// The empty override makes the back key do nothing on the splash screen.
    /// </summary>
    protected override void GoBack()
    {
        // 启动界面不允许按返回按键
    }
}
