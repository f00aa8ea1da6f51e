/*
 * Implements IPlatformAPI on Android by forwarding each call to a static method on a Java class
 * reached through AndroidJavaClass. Initialize must run first: it resolves each Java class name
 * through Reg.GetJavaClassName and caches the handles in fields. Every later method checks its
 * handle for null. When the handle is absent, it returns a fixed fallback (null, an empty string,
 * false or a default number) instead of calling Java, so callers still get a value after a failed
 * setup. Remote-config and testing getters also require the runtime platform to be Android.
 */
using System;
using Core;
using Core.Events;
using UnityEngine;

public class AndroidAPI : IPlatformAPI
{
    /// <summary>
    /// These handles start null and are filled only by Initialize; a null handle is what sends each
    /// method to its fallback branch.
    /// </summary>
    private AndroidJavaClass testingConfig;

    private AndroidJavaClass activityClass;

    private AndroidJavaClass androidUtility;

    private AndroidJavaClass analyticsHelperClass;

    private AndroidJavaClass firebaseAnalyticsHelperClass;

    private AndroidJavaClass userNotificationManagerClass;

    private AndroidJavaClass adBridgeClass;

    /// <summary>
    /// Unlike the other handles this one is static, so it is shared by every AndroidAPI instance
    /// and overwritten each time any instance runs Initialize.
    /// </summary>
    private static AndroidJavaClass remoteConfigHelper;

    private AndroidJavaClass notificationUtil;

    private AndroidJavaClass queryConfigTask;

    public void Initialize()
    {
        // Set before the try block, so the frame-rate cap applies even when no Java class can be
        // resolved.
        Application.targetFrameRate = 60;
        // All handles are created in one try in this order. If one constructor throws, the handles
        // after it stay null while the earlier ones remain usable; for example, a failure at the
        // analytics helper leaves the Firebase, notification, remote config and ad bridge handles
        // null.
        try
        {
            testingConfig = new AndroidJavaClass(Reg.GetJavaClassName("unityInterface.TestingConfig"));
            activityClass = new AndroidJavaClass(Reg.GetJavaClassName("UnityPlayerActivity"));
            androidUtility = new AndroidJavaClass(Reg.GetJavaClassName("util.Utility"));
            analyticsHelperClass = new AndroidJavaClass(Reg.GetJavaClassName("analytics.AnalyticsHelper"));
            firebaseAnalyticsHelperClass = new AndroidJavaClass(Reg.GetJavaClassName("analytics.FirebaseAnalyticsHelper"));
            userNotificationManagerClass = new AndroidJavaClass(Reg.GetJavaClassName("notification.UserNotificationManager"));
            remoteConfigHelper = new AndroidJavaClass(Reg.GetJavaClassName("config.RemoteConfigHelper"));
            adBridgeClass = new AndroidJavaClass(Reg.GetJavaClassName("adbridge.UnityAdBridge"));
            notificationUtil = new AndroidJavaClass(Reg.GetJavaClassName("notification.NotificationUtil"));
            queryConfigTask = new AndroidJavaClass(Reg.GetJavaClassName("task.QueryConfigTask"));
        }
        catch (Exception)
        {
            // The exception is swallowed after logging, so callers see the failure only through
            // the null checks in each method.
            Debug.Log("API initialize failed!");
        }
    }

    public void HidePlatformSplash()
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("hideAndroidSplash");
        }
    }

    public string GetHttpHeader()
    {
        // Returns null rather than an empty string when the utility handle is missing, so callers
        // must null-check the header.
        if (androidUtility == null)
        {
            return null;
        }
        return androidUtility.CallStatic<string>("getHttpHeader");
    }

    public string GetReferKeyword()
    {
        if (activityClass != null)
        {
            return activityClass.CallStatic<string>("getUserKeyword");
        }
        return string.Empty;
    }

    public string GetVersionName()
    {
        // Falls back to Unity's Application.version when the activity handle is missing, so a
        // version string is still returned.
        if (activityClass == null)
        {
            return Application.version;
        }
        return activityClass.CallStatic<string>("getVersionName");
    }

    public string GetLicenceId()
    {
        if (androidUtility != null)
        {
            return androidUtility.CallStatic<string>("getLicenceId");
        }
        return string.Empty;
    }

    public void ShowToast(string message)
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("showToast", message);
        }
    }

    public void PerformHapticFeedback()
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("performHapticFeedback");
        }
    }

    public string GetSkuPrice(string sku)
    {
        if (activityClass != null)
        {
            return activityClass.CallStatic<string>("getSkuPrice", sku);
        }
        return null;
    }

    public void MakePurchase(string sku)
    {
        // The sku goes to Java's buyCredits with a fixed second argument of "0"; nothing is
        // returned, so the purchase outcome is not known when this method returns.
        if (!(activityClass == null))
        {
            activityClass.CallStatic("buyCredits", sku, "0");
        }
    }

    public bool IsAdFreeUser()
    {
        if (activityClass != null)
        {
            return activityClass.CallStatic<bool>("getRemoveAdsUnlocked");
        }
        return false;
    }

    public string GetViewConfig(int viewId)
    {
        if (activityClass != null)
        {
            return activityClass.CallStatic<string>("getViewConfig", viewId);
        }
        return null;
    }

    public void ShareGame()
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("shareApp");
        }
    }

    public void ContactUs()
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("sendFeedback");
        }
    }

    public void RateUs()
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("rateUs");
        }
    }

    /// <summary>
    /// Returns true as soon as the code has been handed to Java, not when it has been verified. A
    /// null or empty code, or a missing activity handle, returns false without calling Java.
    /// </summary>
    public bool TryVerifyGiftCode(string giftCode)
    {
        if (string.IsNullOrEmpty(giftCode))
        {
            return false;
        }
        if (activityClass == null)
        {
            return false;
        }
        activityClass.CallStatic("verifyGiftCode", giftCode);
        return true;
    }

    public bool IsAppInstalled(string appStoreId)
    {
        if (androidUtility != null)
        {
            return androidUtility.CallStatic<bool>("isAppInstalled", appStoreId);
        }
        return false;
    }

    public bool OpenInMarket(string appStoreId)
    {
        if (androidUtility != null)
        {
            return androidUtility.CallStatic<bool>("openInMarket", appStoreId);
        }
        return false;
    }

    public string GetLaunchUrlString()
    {
        if (activityClass == null)
        {
            return null;
        }
        return activityClass.CallStatic<string>("getLaunchURLString");
    }

    public string GetConfigString(bool force)
    {
        return null;
    }

    public void ReportEvent(string category, object action, object label)
    {
        // Each argument is converted with ToString before the call, so a null category, action or
        // label throws NullReferenceException even when the helper handle is present.
        if (analyticsHelperClass != null)
        {
            analyticsHelperClass.CallStatic("sendEvents", category.ToString(), action.ToString(), label.ToString());
        }
    }

    public void ReportRealTimeEvent(string category, object action, string label)
    {
        // Only action is converted with ToString, while category and label pass through as
        // strings, so only a null action throws here.
        if (analyticsHelperClass != null)
        {
            analyticsHelperClass.CallStatic("sendRealTimeEvents", category, action.ToString(), label);
        }
    }

    public bool IsUserBehaviorLogEnable()
    {
        if (activityClass != null)
        {
            return activityClass.CallStatic<bool>("isUserBehaviorLogEnable");
        }
        return false;
    }

    public void ReportEventByFireBase(string eventName, string paramsJson)
    {
        if (firebaseAnalyticsHelperClass != null)
        {
            firebaseAnalyticsHelperClass.CallStatic("sendEvent", eventName, paramsJson);
        }
    }

    public void RecordFbAppEvent(string name)
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("logEvent", name);
        }
    }

    /// <summary>
    /// Same Java method name as the one-argument overload; Java picks the overload by the three
    /// string arguments.
    /// </summary>
    public void RecordFbAppEvent(string name, string valueToSumString, string paramsString)
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("logEvent", name, valueToSumString, paramsString);
        }
    }

    public void RecordPurchaseSuccess(string valueToSumString)
    {
        if (!(activityClass == null))
        {
            activityClass.CallStatic("purchaseSuccess", valueToSumString);
        }
    }

    public bool IsFucEnableByRemoteKey(string key)
    {
        // Remote-config queries run only on the Android runtime with the helper handle set;
        // otherwise the feature is reported as off.
        if (Application.platform == RuntimePlatform.Android && remoteConfigHelper != null)
        {
            return remoteConfigHelper.CallStatic<bool>("isKeyEnable", key);
        }
        return false;
    }

    public int GetValueByRemoteKey(string key, int defaultValue)
    {
        // On this branch the value comes from Java and defaultValue is not sent to it.
        // defaultValue is returned only off Android or when the helper handle is missing.
        if (Application.platform == RuntimePlatform.Android && remoteConfigHelper != null)
        {
            return remoteConfigHelper.CallStatic<int>("getValueByKey", key);
        }
        return defaultValue;
    }

    public bool IsNotificationOn()
    {
        // Reports notifications as on when the manager handle is missing, unlike the other boolean
        // queries here, which fall back to false.
        if (userNotificationManagerClass == null)
        {
            return true;
        }
        return userNotificationManagerClass.CallStatic<bool>("isNotificationOn");
    }

    public void SetIsNotificationOn(bool isOn)
    {
        if (userNotificationManagerClass != null)
        {
            // The flag is sent to Java as 1 or 0 rather than as a boolean; RecordMissionFuncEnable
            // and RecordLevelFinish encode their flags the same way.
            userNotificationManagerClass.CallStatic("setIsNotificationOn", isOn ? 1 : 0);
        }
    }

    public bool IsLaunchFromNotification()
    {
        if (userNotificationManagerClass != null)
        {
            return userNotificationManagerClass.CallStatic<bool>("isFromNotification");
        }
        return false;
    }

    public void RequestNotification()
    {
    }

    public void RecordCurrentStatus(int level, int chest, int chestStat)
    {
        if (userNotificationManagerClass != null)
        {
            userNotificationManagerClass.CallStatic("recordCurrentStatus", level, chest, chestStat);
        }
    }

    public void RecordMaxPassedLevel(int level)
    {
        if (userNotificationManagerClass != null)
        {
            userNotificationManagerClass.CallStatic("recordMaxPassedLevel", level);
        }
    }

    public void RecordMissionProgress(int id, int progress, int goal)
    {
        if (userNotificationManagerClass != null)
        {
            userNotificationManagerClass.CallStatic("recordMissionProgress", id, progress, goal);
        }
    }

    public void RecordMissionFuncEnable(bool enable)
    {
        if (userNotificationManagerClass != null)
        {
            userNotificationManagerClass.CallStatic("recordMissionFuncEnable", enable ? 1 : 0);
        }
    }

    public bool IsFromDailyChallengeNotify()
    {
        if (activityClass != null)
        {
            return activityClass.CallStatic<bool>("isFromDailyChallengeNotify");
        }
        return false;
    }

    public bool IsFromMissionNotify()
    {
        if (activityClass != null)
        {
            return activityClass.CallStatic<bool>("isFromMissionNotify");
        }
        return false;
    }

    public bool IsFromInstantWakeNotify()
    {
        if (activityClass != null)
        {
            return activityClass.CallStatic<bool>("isFromInstantWakeNotify");
        }
        return false;
    }

    /// <summary>
    /// Reads through the activity class, while RecordLevelFinish writes through the notification
    /// manager class, so the read and the write depend on two separate handles.
    /// </summary>
    public bool IsLevelFinish()
    {
        if (activityClass != null)
        {
            return activityClass.CallStatic<bool>("isLevelFinish");
        }
        return false;
    }

    public void RecordLevelFinish(bool isLevelFinish)
    {
        if (userNotificationManagerClass != null)
        {
            userNotificationManagerClass.CallStatic("recordLevelFinish", isLevelFinish ? 1 : 0);
        }
    }

    public void UpdateCoinValue(int coin)
    {
        if (userNotificationManagerClass != null)
        {
            userNotificationManagerClass.CallStatic("updateCoinValue", coin);
        }
    }

    public int GetAdLimitTestType()
    {
        // Off Android or without the helper, the ad and guide getters below return fixed
        // fallbacks: 1 for each test type, 10 for the count and 14400 for the time.
        if (Application.platform == RuntimePlatform.Android && remoteConfigHelper != null)
        {
            return remoteConfigHelper.CallStatic<int>("getAdTestType");
        }
        return 1;
    }

    public int GetAdLimitCount()
    {
        if (Application.platform == RuntimePlatform.Android && remoteConfigHelper != null)
        {
            return remoteConfigHelper.CallStatic<int>("getAdLimitCount");
        }
        return 10;
    }

    public int GetAdLimitTime()
    {
        if (Application.platform == RuntimePlatform.Android && remoteConfigHelper != null)
        {
            return remoteConfigHelper.CallStatic<int>("getAdLimitTime");
        }
        return 14400;
    }

    public int GetIAPGuideTestType()
    {
        if (Application.platform == RuntimePlatform.Android && remoteConfigHelper != null)
        {
            return remoteConfigHelper.CallStatic<int>("getIapGuideTestType");
        }
        return 1;
    }

    public int GetPurchasedGuideTestType()
    {
        if (Application.platform == RuntimePlatform.Android && remoteConfigHelper != null)
        {
            return remoteConfigHelper.CallStatic<int>("getPurchasedGuideTestType");
        }
        return 1;
    }

    /// <summary>
    /// Falls back to an empty string rather than null, so callers cannot tell a missing helper from
    /// an empty Java result.
    /// </summary>
    public string GetLevelConfig()
    {
        if (Application.platform == RuntimePlatform.Android && remoteConfigHelper != null)
        {
            return remoteConfigHelper.CallStatic<string>("getLevelConfig");
        }
        return "";
    }

    public int GetAdChestTestType()
    {
        if (Application.platform == RuntimePlatform.Android && remoteConfigHelper != null)
        {
            return remoteConfigHelper.CallStatic<int>("getAdChestTestType");
        }
        return 1;
    }

    public bool IsLevelDiffInterferenceFucEnable()
    {
        if (Application.platform == RuntimePlatform.Android && remoteConfigHelper != null)
        {
            return remoteConfigHelper.CallStatic<bool>("isLvDfItfFucEnable");
        }
        return false;
    }

    public double GetAvgUsedPropRatio()
    {
        // Falls back to 0.4 off Android or when the helper handle is missing.
        if (Application.platform == RuntimePlatform.Android && remoteConfigHelper != null)
        {
            return remoteConfigHelper.CallStatic<double>("getAvgUsedPropRatio");
        }
        return 0.4;
    }

    public string GetTestConfig()
    {
        // Test config comes from the testingConfig handle, while GetTestGroup reads the activity
        // class, so one can be available without the other.
        if (Application.platform == RuntimePlatform.Android && testingConfig != null)
        {
            return testingConfig.CallStatic<string>("getConfig");
        }
        return "";
    }

    public string GetTestGroup()
    {
        if (Application.platform == RuntimePlatform.Android && activityClass != null)
        {
            return activityClass.CallStatic<string>("getTestGroup");
        }
        return "";
    }

    public void QureyUserGroup(int level, int error, int hint)
    {
        // The three ints are passed to Java's qureyUserGroup as given; nothing comes back, so any
        // result must reach the game by another route.
        if (Application.platform == RuntimePlatform.Android && activityClass != null)
        {
            activityClass.CallStatic("qureyUserGroup", level, error, hint);
        }
    }

    public string eud(string str)
    {
        // Returns null when the activity handle is missing; otherwise the string is passed
        // unchanged to Java's EUD and its result is returned.
        if (activityClass == null)
        {
            return null;
        }
        return activityClass.CallStatic<string>("EUD", str);
    }

    public string eudd(string str)
    {
        // Same pattern as eud, but it calls Java's EUDD.
        if (activityClass == null)
        {
            return null;
        }
        return activityClass.CallStatic<string>("EUDD", str);
    }

    public void ShowFAQ()
    {
    }

    public void SyncTime()
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("syncTimestamp");
        }
    }

    public void PrintLog(string msg)
    {
        // Logs through the ad bridge class rather than Unity's Debug.Log, so nothing is logged
        // when that handle is missing.
        if (adBridgeClass != null)
        {
            adBridgeClass.CallStatic("logMsg", msg);
        }
    }
}
