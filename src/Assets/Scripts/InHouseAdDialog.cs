/*
 * A stacked dialog that shows an in-house ad's large image, loaded from the file cached by
 * InHouseAdLargeImg. Initialize takes the chosen AdContent from the dialog context and reports a
 * show event, and Start loads the image. The play button opens the offer's market link, reports
 * the click and closes the dialog one second later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class InHouseAdDialogContext : DialogContext
{
	public InHouseAdDialogContext() : base() { }

	public InHouseAdLargeImg InHouseAdLargeImg { get; set; }
}

public class InHouseAdDialog : DialogBase<InHouseAdDialogContext>
{
	public override DialogType DialogType
	{
		get
		{
			return DialogType.InHouseAdDialog;
		}
	}

	public Image largeImg;
	public Button playBtn;

	public const string L_CATE = "iha";
	public const string L_SHOW = "show";
	public const string L_CLICK = "click";
	
    private AdContent adContent;

	/// <summary>
	/// The argument should come from a preload that returned true, because Initialize reads its
	/// adContent fields without null checks.
	/// </summary>
	public static void ShowAd(
	  InHouseAdLargeImg inHouseAdLargeImg)
	{
		var context = new InHouseAdDialogContext();
        context.InHouseAdLargeImg = inHouseAdLargeImg;
		DialogManager.ShowDialog(DialogType.InHouseAdDialog, context, DialogShowOption.STACK);
    }

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);
		adContent = dialogContext.InHouseAdLargeImg.adContent;
		Reg.PlatformAPI.ReportEvent(L_CATE, L_SHOW, adContent.appId + "_" + adContent.id.ToString());
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_all_level_recomm_show_" + adContent.appId);
    }

	// Use this for initialization
	void Start()
	{
		string imgUrl = dialogContext.InHouseAdLargeImg.GetImageUrl();
		StartCoroutine(LoadImage(imgUrl));
	}

	private System.Collections.IEnumerator LoadImage(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		// A pivot of (0,0) places the sprite's origin at its bottom-left corner.
		largeImg.sprite =
		  Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), new Vector2(0,0));
	}

	public void OnPlayBtnClick()
	{
		SoundHelper.Button();
		Reg.PlatformAPI.OpenInMarket(adContent.link);
		Reg.PlatformAPI.ReportEvent(L_CATE, L_CLICK, adContent.appId + "_" + adContent.id.ToString());
        Reg.PlatformAPI.TrackTrVideoAdClickLog(string.Format("{0}", adContent.appId), adContent.pkg, L_CATE, string.Format("{0}", adContent.id));
        Timer.Schedule(1, () => { Close(); }, this);
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_all_level_recomm_click_" + adContent.appId);
    }
}
