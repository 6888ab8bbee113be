/*
 * Connects Unity to a native Android ad bridge class. Outgoing calls pass an integer view id to
 * static Java methods, and incoming callbacks arrive as method calls that carry the view id as a
 * string. Each kind of callback has its own dictionary from view id to Action, filled through the
 * Register methods. On other platforms, or if the Java class cannot be created, the handle stays
 * null. Load and show then do nothing, and every query returns false or null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AndroidAdBridge : MonoBehaviour {

	AndroidJavaClass adBridgeClass;
    private Dictionary<int, Action> adLoadedActions;
    private Dictionary<int, Action> adRewardedActions;
    private Dictionary<int, Action> adClickedActions;
    private Dictionary<int, Action> adClosedActions;
    private Dictionary<int, Action> adFailureActions;

    public static AndroidAdBridge Instance
    {
        get;private set;
    }

	/// <summary>
	/// Instance and the dictionaries are set before AppHintRewardAd.RegisterAllAdCallbacks runs,
	/// because registration writes into these dictionaries. VideoController.Setup only assigns the
	/// Action properties that the forwarders read later.
	/// </summary>
	void Awake(){
        Instance = this;
        adLoadedActions = new Dictionary<int, Action>();
        adRewardedActions = new Dictionary<int, Action>();
        adClickedActions = new Dictionary<int, Action>();
        adClosedActions = new Dictionary<int, Action>();
        adFailureActions = new Dictionary<int, Action>();
        
        // A failure creating the Java class is logged and swallowed, which leaves adBridgeClass
        // null.
        try
		{
            if (Application.platform == RuntimePlatform.Android)
            {
                adBridgeClass = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.adbridge.UnityAdBridge");
            }
		}
		catch (Exception)
		{
			Debug.Log("UnityAdBridge instantiated failed!");
		}

        VideoController.Instance.Setup();
        AppHintRewardAd.RegisterAllAdCallbacks(this);
	}

    /// <summary>
    /// Stores the keyword that UserStrategy.GetLauncherKeyword later reads to pick a story.
    /// </summary>
    void OnKeywordCallback(string keyword)
    {
        CPlayerPrefs.SetString("launcher_keyword", keyword);
        CPlayerPrefs.Save();
    }

	public void LoadAd(int viewId)
	{
        if (adBridgeClass != null)
        {
            adBridgeClass.CallStatic("loadAd", viewId);
        }
	}
	
	public void ShowAd(int viewId){
		if (adBridgeClass != null)
        {
            adBridgeClass.CallStatic("showAd", viewId);
        }
	}

	public bool IsAdLoaded(int viewId)
	{
		if (adBridgeClass != null)
        {
            return adBridgeClass.CallStatic<bool>("isAdLoaded", viewId);
        }
        return false;
	}

    public bool IsAdLoadedWhenShow(int viewId)
    {
        if (adBridgeClass != null)
        {
            return adBridgeClass.CallStatic<bool>("isAdLoadedWhenShow", viewId);
        }
        return false;
    }

    public bool IsLoadAdOnVideoClose(int viewId)
    {
        if (adBridgeClass != null)
        {
            return adBridgeClass.CallStatic<bool>("isLoadAdOnVideoClose", viewId);
        }
        return false;
    }
	
	public string GetTransferFlowAds()
	{
		if (adBridgeClass != null)
        {
            return adBridgeClass.CallStatic<string>("getTransferFlowAds");
        }
        return null;
	}

    /// <summary>
    /// Asks the platform API to fetch its config string again.
    /// </summary>
    public void OnReUpdate()
    {
        Reg.PlatformAPI.GetConfigString(true);
    }

    /// <summary>
    /// Shows the welcome-back dialog with 200 coins only while Reg.isWelcomRewardClaimed is false
    /// and the platform API allows it. The flag is then set, so the dialog does not repeat.
    /// </summary>
    public void OnInstantWakeInvoke()
    {
        if (!Reg.isWelcomRewardClaimed && Reg.PlatformAPI.IsShowWelcomReward())
        {
            DialogManager.ShowDialog(DialogType.FreeCoinsClamDialog,new FreeCoinsClamDialogContext
            {
                type = FreeCoinsType.Welcomback,
                coins = 200
            }, DialogShowOption.STACK);
            Reg.isWelcomRewardClaimed = true;
        }
    }

    /// <summary>
    /// Int32.Parse throws on a non-numeric id. An id with no registered callback is ignored. The
    /// other On* ad handlers follow the same pattern, each with its own dictionary.
    /// </summary>
    public void OnAdLoaded(string viewIdString)
    {
        int viewId = Int32.Parse(viewIdString);
        Action action = adLoadedActions.ContainsKey(viewId) ? adLoadedActions[viewId] : null;
        if (action != null)
        {
            action();
        }
    }

    public void OnAdRewarded(string viewIdString)
    {
        int viewId = Int32.Parse(viewIdString);
        Action action = adRewardedActions.ContainsKey(viewId) ? adRewardedActions[viewId] : null;
        if (action != null)
        {
            action();
        }
    }

    public void OnAdClicked(string viewIdString)
    {
        int viewId = Int32.Parse(viewIdString);
        Action action = adClickedActions.ContainsKey(viewId) ? adClickedActions[viewId] : null;
        if (action != null)
        {
            action();
        }
    }

    public void OnAdClosed(string viewIdString)
    {
        int viewId = Int32.Parse(viewIdString);
        Action action = adClosedActions.ContainsKey(viewId) ? adClosedActions[viewId] : null;
        if (action != null)
        {
            action();
        }
    }

    public void OnAdFailure(string viewIdString)
    {
        int viewId = Int32.Parse(viewIdString);
        Action action = adFailureActions.ContainsKey(viewId) ? adFailureActions[viewId] : null;
        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// Background music stops while a video plays and restarts when it closes.
    /// </summary>
    public void OnVideoShown()
    {
        SoundHelper.StopBackgound();
    }

    public void OnVideoClosed()
    {
        SoundHelper.StartWordBackground();
    }

    /// <summary>
    /// Registering again for the same view id replaces the earlier callback, so each id has at most
    /// one Action per event kind.
    /// </summary>
    public void RegisterAdLoaded(int viewId, Action callback)
    {
        adLoadedActions[viewId] = callback;
    }
    public void RegisterAdRewarded(int viewId, Action callback)
    {
        adRewardedActions[viewId] = callback;
    }
    public void RegisterAdClicked(int viewId, Action callback)
    {
        adClickedActions[viewId] = callback;
    }
    public void RegisterAdClosed(int viewId, Action callback)
    {
        adClosedActions[viewId] = callback;
    }
    public void RegisterAdFailure(int viewId, Action callback)
    {
        adFailureActions[viewId] = callback;
    }
}
