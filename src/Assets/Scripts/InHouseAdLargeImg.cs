/*
 * Prepares an in-house large-image ad. preload picks an offer when UserStrategy allows it and
 * starts caching the offer's image; the dialog later reads the cached file through GetImageUrl.
 */
using UnityEngine;

public class InHouseAdLargeImg
{
	public AdContent adContent;
    private bool isLocalFileDownloaded;
    private bool isDownloadCurrently;

    /// <summary>
    /// Returns true as soon as the download has started or the file was found cached, not when the
    /// download finishes; IsLoaded reports completion.
    /// </summary>
    public bool preload()
	{
		
		if (UserStrategy.IsShowInHouseAdInFinal())
		{
			string json_ad_content =  AndroidAdBridge.Instance.GetTransferFlowAds();
            if (!string.IsNullOrEmpty(json_ad_content))
			{
                TransferFlowAd ads = JsonUtility.FromJson<TransferFlowAd>(json_ad_content);

                if (ads != null && ads.offers != null && ads.offers.Length > 0)
                {
                    adContent = AdContentManager.randomAdContent(ads.offers);
                    if (adContent == null) { return false; }
                    DownloadManager downloadManager = new DownloadManager();
                    downloadManager.DownloadFile(adContent.imgUrl, this.OnDownloadCompleted);
                    return true;
                }
			}
		}
		return false;
	}

    private void OnDownloadCompleted(bool isDownload)
    {
        this.isLocalFileDownloaded = true;
        this.isDownloadCurrently = isDownload;
    }

	public string GetImageUrl()
	{
		return string.Format("file://{0}", DownloadManager.GetLocalFile(adContent.imgUrl));
	}

    public bool IsLoaded()
    {
        // The callback sets both flags together, so this turns true once the image is cached,
        // whether just downloaded or already present. A failed download leaves it false.
        return isLocalFileDownloaded || isDownloadCurrently;
    }
}
