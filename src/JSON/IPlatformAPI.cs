/// <summary>
/// Gathers platform calls behind one interface: event reporting, purchase and price lookups, links,
/// sharing and rating, remote config and launch data, notification state and source checks,
/// level-progress records, and test-group lookups. Every member returns only void, bool, int or
/// string, so callers handle no platform-specific types.
/// </summary>
public interface IPlatformAPI
{
	void Initialize();

	void ReportEvent(string category, string action, string label = "");

	void ReportRealTimeEvent(string category, string action, string label);

	bool IsAdFreeUser();

	bool IsNoAdsPriceSku(string sku);

	string GetSkuPrice(string sku);

	void BuyCoin(string sku);

	void ContactUs();

	void ShareApp();

	void RateUs();

	string GetAppName();

	string GetVersionName();

	bool TryVerifyGiftCode(string giftCode);

	string GetConfigString(bool force);

	string GetLaunchURLString();

	void ShowToast(string msg);

	void PrintLog(string msg);

	void PerformHapticFeedback();

	/// <summary>
	/// Takes its parameters as one JSON string, unlike ReportEvent, which takes separate category,
	/// action and label strings.
	/// </summary>
	void ReportEventByFireBase(string eventName, string paramsJson);

	void RecordFbAppEvent(string name);

	bool IsUserBehaviorLogEnable();

	string getUserKeyword();

	bool IsNotificationOn();

	void SetIsNotificationOn(bool isOn);

	bool ShouldOpenWordPage();

	bool IsFromHintVideoNotify();

	bool IsFromThreestarNotify();

	bool IsFromLoginRewardNotify();

	bool IsFromChallengeNotify();

	bool IsFromPlayAgainNotify();

	bool IsFromUnlockNextChapterNotify();

	int GetRecommendLevel();

	void RecordMaxLevelCount(int count);

	void RecordPassedLevelInfos(string info);

	void RecordNone3StarPassedLevel(int level);

	void RecordMaxPassedLevel(int level);

	void ResetCurLevelRetryTimes();

	void RecordCurLevelFailureTimes();

	void ReportFirstOperationFromNtf();

	bool IsShowWelcomReward();

	void RequestNotification();

	void RequestNotificationOnLevelStart(int level);

	/// <summary>
	/// Five int arguments come first (wrong, illegal, hint, balance, level). Swapping any two of
	/// them still compiles, so check the argument order against the parameter names.
	/// </summary>
	void RecordCurrentStatus(int wrong, int illegal, int hint, int balance, int level, string answer, string letters, int nextUnLockToolLevel, string nextUnLockToolName, int bombs);

	bool IsAppInstalled(string pkg_appStoreId);

	bool OpenInMarket(string url);

	void TrackTrVideoAdClickLog(string appId, string pkg, string analyticsCate, string adId);

	/// <summary>
	/// Takes a test id and returns a string. The four Get...TestGroup methods below take no
	/// argument and return int.
	/// </summary>
	string GetTestUserGroup(string testId);

	int GetPlayTestMode();

	int GetLevelTestGroup();

	int GetFrozenTestGroup();

	int GetFrozenAndBoomTestGroup();
}
