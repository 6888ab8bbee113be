/*
 * A floating video ad. On Awake it reads the offer JSON from AndroidAdBridge and picks one offer
 * with AdContentManager.randomAdContent; on Start it hides itself if no offer was chosen, or else
 * caches the offer's video through DownloadManager. The download callback only sets flags, and
 * Update sees them and configures the VideoPlayer once; finishing preparation then triggers the
 * pop-in animation. Showing needs both the video prepared and ShowAtRandomPosition called, in
 * either order, and whichever happens second starts ShowWithAnim. Clicks open the offer's market
 * link and report analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using DG.Tweening;
using DG.Tweening.Core;

public class FloatVideoAd : MonoBehaviour
{
    public static string CATE = "ig_float_ads";
    public static string ACT_SHOW = "show";
    public static string ACT_CLICK = "click";

    [SerializeField]
    private VideoPlayer videoPlayer;
    [SerializeField]
    private RawImage videoView;
    [SerializeField]
    private Button callToAction;
    [SerializeField]
    private Text callToActionTxt;
    [SerializeField]
    private Text title;

    private bool isShowAd;

    private AdContent adContent;
    private bool isPrepared;
    GameObject[] floatVideoAdPositions;
    private bool isLocalFileDownloaded;
    private bool isLoadedVideoOnPlayer;
    private bool isDownloadCurrently;
    private float rotation;

    public static GameObject createObject(GameObject container)
    {

        // Returns null when UserStrategy disables the float ad or the prefab cannot be loaded.
        if (UserStrategy.IsShowFloatAd())
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Ads/FloatVideoAd");
            if (prefab != null)
            {
                return Object.Instantiate(prefab);
            }
        }
        return null;
    }

    private void Awake()
    {
        gameObject.SetActive(true);
        // Scale zero keeps the ad invisible while it stays active, so Start and Update still run
        // during the download.
        gameObject.transform.localScale = Vector3.zero;

        string json_ad_content =  AndroidAdBridge.Instance.GetTransferFlowAds();
        if (!string.IsNullOrEmpty(json_ad_content))
        {
            TransferFlowAd ads = JsonUtility.FromJson<TransferFlowAd>(json_ad_content);
            if (ads != null && ads.offers != null && ads.offers.Length > 0)
            {
                adContent = AdContentManager.randomAdContent(ads.offers);
            }
        }
    }

    void Start()
    {
        if (adContent == null)
        {
            // Deactivating stops Update, and ShowAtRandomPosition later returns early on the
            // inactive object.
            gameObject.SetActive(false);
            return;
        }

        // Download video
        DownloadManager downloadManager = new DownloadManager();
        downloadManager.DownloadFile(adContent.videoUrl, this.OnDownloadCompleted);

        title.text = adContent.title;
        callToActionTxt.text = adContent.callToAction;
    }

    void Update()
    {
        if (isLocalFileDownloaded && !isLoadedVideoOnPlayer)
        {
            // Set before loading so the player is configured only once, even though
            // isLocalFileDownloaded stays true.
            isLoadedVideoOnPlayer = true;
            LoadVideoOnPlayer();
            if (isDownloadCurrently)
            {
                isDownloadCurrently = false;
            }
            
        }
    }

    private void LoadVideoOnPlayer()
    {
        if (adContent == null)
        {
            return;
        }

        // One 360x360 texture with a 16-bit depth buffer is shared: the player renders into it and
        // the RawImage displays it. OnDestroy releases it.
        RenderTexture texture = new RenderTexture(360, 360, 16);
        videoPlayer.targetTexture = texture;
        videoView.texture = texture;

        // Plays from the cached file path that DownloadManager wrote, not from the remote URL.
        videoPlayer.url = DownloadManager.GetLocalFile(adContent.videoUrl);
        videoPlayer.prepareCompleted += this.OnVideoPrepared;
        videoPlayer.loopPointReached += this.OnEndReached;
        videoPlayer.isLooping = true;
        // Prepare completes asynchronously and then fires OnVideoPrepared. Playback itself starts
        // only after the show animation finishes.
        videoPlayer.Prepare();
    }

    void OnDestroy()
    {
        if (videoPlayer != null)
        {
            videoPlayer.prepareCompleted -= this.OnVideoPrepared;
            videoPlayer.loopPointReached -= this.OnEndReached;
            if (videoPlayer.targetTexture != null)
            {
                videoPlayer.targetTexture.Release();
            }
        }
    }

    private void OnDownloadCompleted(bool isDownload)
    {
        this.isLocalFileDownloaded = true;
        this.isDownloadCurrently = isDownload;
    }

    private void OnVideoPrepared(VideoPlayer player)
    {
        isPrepared = true;
        // Positions are non-null only after ShowAtRandomPosition has run, so preparation finished
        // second and the ad shows immediately.
        if (floatVideoAdPositions != null)
        {
            ShowWithAnim();
        }
    }

    public void ShowAtRandomPosition(GameObject[] floatVideoAdPositions)
    {
        this.floatVideoAdPositions = floatVideoAdPositions;
        // The array must be non-empty. The int Random.Range excludes its upper bound, so with
        // three positions the index is 0, 1 or 2.
        int randomIdx = Random.Range(0, floatVideoAdPositions.Length);
        GameObject go = floatVideoAdPositions[randomIdx];
        transform.position = go.transform.position;

        // activity has not been loaded yet
        if (!gameObject.activeSelf)
        {
            return;
        }

        // If the video is not prepared yet, OnVideoPrepared shows the ad once it is, using the
        // stored positions.
        if (isPrepared)
        {
            Timer.Schedule(0.1f, () =>
            {
                ShowWithAnim();
            }, this);
            FirebaseAnalyticsUtil.recordUserBehavior("Finish_Recomm_show_" + adContent.appId);
        }
    }

    private void OnEndReached(VideoPlayer player)
    {

    }

    private void ResumePlaying()
    {
        videoPlayer.Play();
    }

    private void ShowWithAnim()
    {

        // set model's localScale & alpha value
        gameObject.transform.localScale = Vector3.one/5f/100f;
        CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0f;

        float animDuration = 0.35f;
        rotation = Random.Range(0, 2) == 0 ? 8 : -8;
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(transform.DOScale(0.01f, animDuration).SetEase(Ease.OutBack));
        mySequence.Join(canvasGroup.DOFade(1f, animDuration).SetEase(Ease.OutBack));
        mySequence.Join(transform.DOLocalRotate(new Vector3(0, 0, rotation), animDuration).SetEase(Ease.OutBack));
        mySequence.OnComplete(() =>
        {
            ResumePlaying();
            ShakeAnim();
        });
        // SetUpdate(true) runs the tween on unscaled time, so it still plays when Time.timeScale
        // is 0.
        mySequence.SetUpdate(true);

        // Report event
        if (adContent != null)
        {
            Reg.PlatformAPI.ReportEvent(CATE, ACT_SHOW, adContent.appId + "_" + adContent.id.ToString());
        }
    }

    private void ShakeAnim()
    {
        // With rotation 8, the swings go to -11.2, 8.96, -6.72 and 5.6 degrees, then settle back
        // at 8. Each cycle is a 1 second pause plus 0.76 seconds of motion, and it repeats
        // forever.
        float degree = rotation * 1.4f ;
        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendInterval(1f);
        mySequence.Append(transform.DOLocalRotate(new Vector3(0, 0, -degree), 0.1f));
        mySequence.Append(transform.DOLocalRotate(new Vector3(0, 0, degree * 0.8f), 0.12f));
        mySequence.Append(transform.DOLocalRotate(new Vector3(0, 0, -degree * 0.6f), 0.16f));
        mySequence.Append(transform.DOLocalRotate(new Vector3(0, 0, degree * 0.5f), 0.18f));
        mySequence.Append(transform.DOLocalRotate(new Vector3(0, 0, rotation), 0.2f));
        mySequence.SetLoops(-1);
        mySequence.SetUpdate(true);
    }

    public void OnAdClick()
    {
        if (adContent == null)
        {
            return;
        }

        Reg.PlatformAPI.OpenInMarket(adContent.link);

        //上报点击事件统计
        Reg.PlatformAPI.ReportEvent(CATE, ACT_CLICK, adContent.appId + "_" + adContent.id.ToString());
        Reg.PlatformAPI.TrackTrVideoAdClickLog(string.Format("{0}", adContent.appId), adContent.pkg, CATE, string.Format("{0}", adContent.id));
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_Recomm_click_" + adContent.appId);
    }

    /// <summary>
    /// Only stops playback and hides the object; the GameObject is not destroyed, so the OnDestroy
    /// cleanup runs later.
    /// </summary>
    public void Destroy()
    {
        if (videoPlayer != null)
        {
            videoPlayer.Stop();
        }

        gameObject.SetActive(false);
    }

}
