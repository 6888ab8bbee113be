/*
 * Implements IPlatformAPI on Android by forwarding each call to a static Java method through
 * AndroidJavaClass handles. Initialize must run first to create those handles. Until it has run,
 * or if it failed, each guarded method sees a null handle and returns a fallback instead: false,
 * null, 0, an empty string or a local value, with true only from IsNotificationOn. Getters read
 * flags, prices and test groups held on the Java side, while the record and report methods push
 * game state to it. Only Initialize catches exceptions.
 */
using UnityEngine;

public class AndroidAPI : IPlatformAPI
{
	/// <summary>
	/// Most calls go through activityClass, while analytics, Firebase events, logging,
	/// notifications and utility calls each use their own handle, so one handle can be null while
	/// others work.
	/// </summary>
	AndroidJavaClass activityClass;

	AndroidJavaClass analyticsHelperClass;
	AndroidJavaClass firebaseAnalyticsHelperClass;
	AndroidJavaClass adBridgeClass;

	AndroidJavaClass userNotificationManagerClass;

	/// <summary>
	/// Static, unlike the other handles, so it is shared by all instances and replaced whenever any
	/// instance runs Initialize.
	/// </summary>
	static AndroidJavaClass androidUtility;

	public void Initialize(){
		// Handles are created in order inside one try, so if a constructor throws, the handles
		// before it stay set and those after it stay null; the exception itself is not logged.
		try{
			activityClass = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.UnityPlayerActivity");
			analyticsHelperClass = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.analytics.AnalyticsHelper");
			firebaseAnalyticsHelperClass = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.analytics.FirebaseAnalyticsHelper");
			adBridgeClass = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.adbridge.UnityAdBridge");
			userNotificationManagerClass = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.notification.UserNotificationManager");
			androidUtility = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.util.Utility");
		}catch(System.Exception){
			Debug.Log("API initialize failed!");
		}
	}

	/// <summary>
	/// label defaults to an empty string rather than null when the caller omits it.
	/// </summary>
	public void ReportEvent(string category, string action, string label = ""){
		if(analyticsHelperClass != null){
			analyticsHelperClass.CallStatic("sendEvents", category, action, label);
		}
	}

	public void ReportRealTimeEvent(string category, string action, string label){
		if(analyticsHelperClass != null){
			analyticsHelperClass.CallStatic("sendRealTimeEvents", category, action, label);
		}
	}

	public bool IsAdFreeUser()
	{
		if(activityClass != null)
		{
			return activityClass.CallStatic<bool>("getRemoveAdsUnlocked");
		}

		return false;
	}

	public bool IsNoAdsPriceSku(string sku){
		if(activityClass != null){
			return activityClass.CallStatic<bool>("isNoAdsPriceSku", sku);
		}
		return false;
	}

	/// <summary>
	/// Returns null when there is no handle, so callers must check it before showing a price.
	/// </summary>
	public string GetSkuPrice(string sku){
		if(activityClass != null){
			return activityClass.CallStatic<string>("getSkuPrice", sku);
		}
		return null;
	}

	public void BuyCoin(string sku){
		if(activityClass != null){
			activityClass.CallStatic("buyCoins", sku);
		}
	}

	public void ContactUs(){
		if(activityClass != null){
			activityClass.CallStatic("sendFeedback");
		}
	}

	public void ShareApp(){
		if(activityClass != null){
			activityClass.CallStatic("shareApp");
		}
	}

	public void RateUs(){
		if(activityClass != null){
			activityClass.CallStatic("rateUs");
		}
	}

	/// <summary>
	/// Without a handle this falls back to a fixed name, and GetVersionName falls back to
	/// Application.version.
	/// </summary>
	public string GetAppName(){
		if(activityClass != null){
			return activityClass.CallStatic<string>("getAppName");
		}
		return "Word Story";
	}

	public string GetVersionName(){
		if(activityClass != null){
			return activityClass.CallStatic<string>("getVersionName");
		}
		return UnityEngine.Application.version;
	}

	/// <summary>
	/// true means only that the code was handed to Java for checking, not that it is valid; a null
	/// or empty code returns false without a call.
	/// </summary>
	public bool TryVerifyGiftCode(string giftCode){
		if(activityClass != null){
			if(string.IsNullOrEmpty(giftCode))
			{
				return false;
			}
			else
			{
				activityClass.CallStatic("verifyGiftCode", giftCode);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sends eleven string arguments: the current level second, the diamond count third, force last
	/// as "True" or "False" from bool.ToString, and empty strings elsewhere.
	/// </summary>
	public string GetConfigString(bool force){
		if(activityClass != null){
			return activityClass.CallStatic<string>("getConfigString", string.Empty, GameData.CurrentLevel.ToString(), CurrencyManager.DiamondCount.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, force.ToString());
		}
		return null;
	}

	public string GetLaunchURLString(){
		if(activityClass != null){
			return activityClass.CallStatic<string>("getLaunchURLString");
		}
		return null;
	}

	public void ShowToast(string msg){
		if(activityClass != null){
			activityClass.CallStatic("showToast", msg);
		}
	}

	/// <summary>
	/// Logs through the ad bridge handle, not the activity, so it works only if that handle was
	/// created.
	/// </summary>
	public void PrintLog(string msg){
		if(adBridgeClass != null){
			adBridgeClass.CallStatic("logMsg", msg);
		}
	}

	public void PerformHapticFeedback()
	{
		if(activityClass != null){
			activityClass.CallStatic("performHapticFeedback");
		}
	}

	public void ReportEventByFireBase(string eventName, string paramsJson){
		if(firebaseAnalyticsHelperClass != null){
			firebaseAnalyticsHelperClass.CallStatic("sendEvent", eventName, paramsJson);
		}
	}

	public void RecordFbAppEvent(string name){
		if(activityClass == null){
			return;
		}
		activityClass.CallStatic("logEvent", name);
	}

	/// <summary>
	/// Returns an empty string rather than null when the handle is missing, unlike GetSkuPrice and
	/// the other getters that return null.
	/// </summary>
	public string getUserKeyword(){
		if(activityClass == null){
			return string.Empty;
		}
		return activityClass.CallStatic<string>("getUserKeyword");
	}

	/// <summary>
	/// Defaults to true without a handle, so notifications count as on when the Java side is
	/// unreachable.
	/// </summary>
	public bool IsNotificationOn(){
		if(userNotificationManagerClass == null){
			return true;
		}
		return userNotificationManagerClass.CallStatic<bool>("isNotificationOn");
	}

	public void SetIsNotificationOn(bool isOn){
		if(userNotificationManagerClass != null){
			// The flag crosses to Java as an int, 1 for on and 0 for off.
			userNotificationManagerClass.CallStatic("setIsNotificationOn", isOn ? 1 : 0);
		}
	}

	public bool ShouldOpenWordPage(){
		if(userNotificationManagerClass != null){
			return userNotificationManagerClass.CallStatic<bool>("shouldOpenWordPage");
		}
		return false;
	}

	public bool IsFromHintVideoNotify(){
		if(activityClass != null){
			return activityClass.CallStatic<bool>("isHintVideoNotify");
		}
		return false;
	}

	public bool IsFromThreestarNotify(){
		if(activityClass != null){
			return activityClass.CallStatic<bool>("isGamePlayNotify");
		}
		return false;
	}

	public bool IsFromLoginRewardNotify(){
		if(activityClass != null){
			return activityClass.CallStatic<bool>("isLoginRewardNotify");
		}
		return false;
	}

	public bool IsFromChallengeNotify(){
		if(activityClass != null){
			return activityClass.CallStatic<bool>("isChallengeNotify");
		}
		return false;
	}

	public bool IsFromPlayAgainNotify(){
		if(activityClass != null){
			return activityClass.CallStatic<bool>("isPlayAgainNotify");
		}
		return false;
	}

	public bool IsFromUnlockNextChapterNotify(){
		if(activityClass != null){
			return activityClass.CallStatic<bool>("isUnlockNextChapterNotify");
		}
		return false;
	}

	public int GetRecommendLevel(){
		if(activityClass != null){
			return activityClass.CallStatic<int>("getLevelFromGamePlayNotify");
		}
		return 0;
	}

	public void RecordMaxLevelCount(int count){
		if(activityClass != null){
			activityClass.CallStatic("recordMaxLevelCount", count);
		}
	}

	public void RecordPassedLevelInfos(string info){
		if(activityClass != null){
			activityClass.CallStatic("recordPassedLevelInfos", info);
		}
	}

	public void RecordNone3StarPassedLevel(int level){
		if(activityClass != null){
			activityClass.CallStatic("recordNone3StarPassedLevel", level);
		}
	}

	public void RecordMaxPassedLevel(int level){
		if(activityClass != null){
			activityClass.CallStatic("recordMaxPassedLevel", level);
		}
	}

	public void ResetCurLevelRetryTimes(){
		if(activityClass != null){
			activityClass.CallStatic("resetCurLevelRetryTimes");
		}
	}

	/// <summary>
	/// Sends GameData.CurrentLevel as it stands at call time.
	/// </summary>
	public void RecordCurLevelFailureTimes(){
		if(activityClass != null){
			activityClass.CallStatic("recordCurLevelFailureTimes", GameData.CurrentLevel);
		}
	}

	public bool IsUserBehaviorLogEnable(){
		if(activityClass != null){
			return activityClass.CallStatic<bool>("isUserBehaviorLogEnable");
		}
		return false;
	}

	public void ReportFirstOperationFromNtf(){
		if(userNotificationManagerClass != null){
			userNotificationManagerClass.CallStatic("recordFirstOperationFromNtf");
		}
	}

	/// <summary>
	/// Passes its ten values in declaration order; the Java method must accept the same order and
	/// types.
	/// </summary>
	public void RecordCurrentStatus(int wrong, int illegal, int hint, int balance, int level, string answer, string letters,
			int nextUnLockToolLevel, string nextUnLockToolName, int bombs){
		if(userNotificationManagerClass != null){
			userNotificationManagerClass.CallStatic("recordCurrentStatus", wrong, illegal, hint, balance, level, answer,
					letters, nextUnLockToolLevel, nextUnLockToolName, bombs);
		}
	}

	public void RequestNotification(){
	}

	public void RequestNotificationOnLevelStart(int displayLevel){
	}

	public bool IsShowWelcomReward(){
		if(activityClass != null){
			if(activityClass != null)
			{
				return activityClass.CallStatic<bool>("isShowWelcomReward");
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the static utility handle, so it works on any instance once any instance has
	/// initialized.
	/// </summary>
	public bool IsAppInstalled(string pkg_appStoreId){
		if(androidUtility != null){
			return androidUtility.CallStatic<bool>("isAppInstalled", pkg_appStoreId);
		}
		return false;
	}

	public bool OpenInMarket(string url){
		if(androidUtility != null){
			return androidUtility.CallStatic<bool>("openInMarketWithUrl", url);
		}
		return false;
	}

	public void TrackTrVideoAdClickLog(string appId, string pkg, string analyticsCate, string adId){
		if(androidUtility != null){
			androidUtility.CallStatic("trackTrVideoAdClickLog", appId, pkg, analyticsCate, adId);
		}
	}

	public string GetTestUserGroup(string testId){
		if(analyticsHelperClass != null){
			return analyticsHelperClass.CallStatic<string>("getTestUserGroup", testId);
		}
		return null;
	}

	/// <summary>
	/// These test-group getters return 0 when the handle is missing, so 0 also covers the
	/// unavailable case.
	/// </summary>
	public int GetPlayTestMode()
	{
		if(activityClass != null){
			return activityClass.CallStatic<int>("getPlayTestMode");
		}
		return 0;
	}

	public int GetLevelTestGroup(){
		if(activityClass != null){
			return activityClass.CallStatic<int>("GetLevelTestGroup");
		}
		return 0;
	}

	public int GetFrozenTestGroup(){
		if(activityClass != null){
			return activityClass.CallStatic<int>("GetFrozenTestGroup");
		}
		return 0;
	}

	public int GetFrozenAndBoomTestGroup(){
		if(activityClass != null){
			return activityClass.CallStatic<int>("getFrozenAndBoomTestGroup");
		}
		return 0;
	}
}
