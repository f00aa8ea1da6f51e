/*
 * Tracks app launches and the test user group. The static constructor runs Launch once, on first
 * use of the class, so launchCount is set before IsFirstLaunch is read. GetUserGroup picks
 * TestUserGroup from the stored pref and level progress, and otherwise falls back to the
 * platform's test config parsed as JSON.
 */
using System;
using static Core.Reg;
using SimpleJSON;

public class UserStrategy
{
    public UserStrategy()
    {
    }

    static UserStrategy()
    {
        Launch();
    }

    /// <summary>
    /// 启动次数
    /// </summary>
    private static int launchCount = 0;

    /// <summary>
    /// 抽奖次数
    /// </summary>
    private static int spinnedCount = 0;

    /// <summary>
    /// launchCount:启动次数
    /// </summary>
    public const string PREF_KEY_LAUNCH_COUNT = "us_launch_count";

    /// <summary>
    /// 第一次启动时
    /// </summary>
    public const string PREF_KEY_FIRST_LAUNCH_TIME = "us_first_launch_time";

    /// <summary>
    /// 如果启动次数小于等于1是第一次启动
    /// </summary>
    /// <returns></returns>
    public static bool IsFirstLaunch()
    {
        return launchCount <= 1;
    }

    /// <summary>
    /// 启动
    /// </summary>

    public static void Launch()
    {
        // Example: with no stored count, 0 + 1 = 1, and the first launch time is recorded as
        // DateTime ticks.
        launchCount = CPlayerPrefs.GetInt(PREF_KEY_LAUNCH_COUNT, 0) + 1;
        if (launchCount == 1)
        {
            CPlayerPrefs.SetString(PREF_KEY_FIRST_LAUNCH_TIME, DateTime.Now.Ticks.ToString());
        }
        CPlayerPrefs.SetInt(PREF_KEY_LAUNCH_COUNT, launchCount);
        CPlayerPrefs.Save();
    }
    
    /// <summary>
    /// 测试得到的AB标签
    /// </summary>
    public static int TestUserGroup;

    /// <summary>
    /// 得到用户分组
    /// </summary>
    public static void GetUserGroup()
    {
        int storedGroup = CPlayerPrefs.GetInt("user_level_group", -1);   // 获取类型:0--[老用户] ,1--[1,8]级别类，2--[9,23]级别类,-1--新用户
           
        // A max passed level of at least 1 with no stored group gives 0, and with a stored group
        // keeps that group. Anyone else, including a player with a stored group but a max passed
        // level below 1, takes the config value.
        if (GameData.GetMaxPassedLevel() >= 1 && storedGroup == -1) // 不是新用户
        {
            TestUserGroup = 0;  // 老用户
        }
        else if (GameData.GetMaxPassedLevel() >= 1 && storedGroup >= 0)
        {
            TestUserGroup = storedGroup;  // 不是新用户 且之前存储了TestUserGroup标签 则获取标签
        }
        else
        {
            TestUserGroup = GetTestConfig();  // 新用户 获取TestUserGroup标签
        }
    }

    /// <summary>
    /// 得到AB测试的配置
    /// </summary>
    public static int GetTestConfig()
    {
        JSONNode config = GetConfig("level_test");
        // JSONNode converts implicitly to string, so a null node from GetConfig counts as empty
        // and yields -1.
        if (string.IsNullOrEmpty(config))
        {
            return -1;
        }
        return config.AsInt;
    }

    /// <summary>
    /// 获取配置参数
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static JSONNode GetConfig(string key)
    {
        string config = PlatformAPI.GetTestConfig();
        if (String.IsNullOrEmpty(config))
        {
            return null;
        }

        JSONNode root = null;
        // Any parse or lookup exception is swallowed and returned as null, the same as an empty
        // config.
        try
        {
            root = JSON.Parse(config);
            root = root[key];
        }
        catch
        {
            root = null;
        }

        return root;
    }
}
