/*
 * Tracks level progress in two stores: maxPassedLevel and currentLevel in CPlayerPrefs, and an
 * AllLevelProgressInfo list cached to a file. Init must run before LoadProgresses, which loads or
 * rebuilds the list and then gives currentLevel an entry. The shared levelProgressInfo field holds
 * whichever entry was built last. Pay chapters keep a separate max passed level for each chapter
 * id.
 */
using UnityEngine;

/// <summary>
/// 关卡进度管理
/// </summary>
public static class LevelProgressManager
{
    private static AllLevelProgressInfo allLevelProgressInfo;
    private static LevelProgressInfo levelProgressInfo;

    /// <summary>
    /// 最后通过的关卡
    /// </summary>
    private static int maxPassedLevel;
    
    /// <summary>
    /// 当前需要挑战的关卡
    /// </summary>
    private static int currentLevel;

    public static void Init()
    {
        // -1 means no level has been passed, so a fresh install gets currentLevel 0 from the
        // default maxPassedLevel + 1.
        maxPassedLevel = CPlayerPrefs.GetInt(GetMaxPassedLevelPrefKey(), -1);
        currentLevel = CPlayerPrefs.GetInt(GetCurrentLevelPrefKey(), maxPassedLevel + 1);
    }

    /// <summary>
    /// 加载关卡
    /// </summary>
    public static void LoadProgresses()
    {
        LoadProgress();

        // Rebuilds the list only when the cache is empty and some level is passed, maxPassedLevel
        // itself included.
        if (allLevelProgressInfo.LevelProgressInfos.Count == 0 && maxPassedLevel != -1)
        {
            // Example with maxPassedLevel 2: entries 0, 1 and 2 are added as passed, then 3 as not
            // passed if 3 is within GetMaxLevelCount. Orders start at 0, so each Insert lands at
            // the end.
            for (int i = 0; i <= maxPassedLevel; i++)
            {
                levelProgressInfo = GenerateLevelProgressInfo(i, true);
                allLevelProgressInfo.AddProgressInfo(levelProgressInfo);
            }

            if (maxPassedLevel + 1 <= GameData.GetMaxLevelCount())
            {
                levelProgressInfo = GenerateLevelProgressInfo(maxPassedLevel + 1, false);
                allLevelProgressInfo.AddProgressInfo(levelProgressInfo);
            }
        }
        // Gives the level being played an entry even when the cache already existed.
        TryUpdateProgress(currentLevel);

    }

    private static string GetCurrentLevelPrefKey()
    {
        return "current_level";
    }

    private static string GetMaxPassedLevelPrefKey()
    {
        return "max_passed_level";
    }
    
    public static int GetCurrentLevel()
    {
        return currentLevel;
    }

    public static void SetCurrentLevel(int level, bool autoSave = true)
    {
        currentLevel = level;
        CPlayerPrefs.SetInt(GetCurrentLevelPrefKey(), level);
        // Passing autoSave false lets a caller batch several writes and call Save once.
        if(autoSave)
            CPlayerPrefs.Save();
    }

    public static int GetMaxPassedLevel()
    {
        return maxPassedLevel;
    }

    public static void SetMaxPassedLevel(int level, bool autoSave = true)
    {
        maxPassedLevel = level;
        CPlayerPrefs.SetInt(GetMaxPassedLevelPrefKey(), level);
        if(autoSave)
            CPlayerPrefs.Save();
    }

    /// <summary>
    /// 获取关卡进度
    /// </summary>
    /// <returns></returns>
    public static AllLevelProgressInfo GetProgressInfo()
    {
        // Adds an entry for currentLevel if it has none, and rewrites an existing one stored as
        // passed to not passed, because isPass defaults to false.
        TryUpdateProgress(currentLevel);
        
        return allLevelProgressInfo;
    }

    /// <summary>
    /// 保存关卡进度
    /// </summary>
    public static void SaveProgress()
    {
        // Nothing is written before LoadProgresses has created or loaded the list.
        if (allLevelProgressInfo != null)
        {
            CacheUtil<AllLevelProgressInfo>.Save(allLevelProgressInfo, "all_level_progress.dat");
        }
    }

    /// <summary>
    /// 加载关卡进度
    /// </summary>
    private static void LoadProgress()
    {
        AllLevelProgressInfo load = CacheUtil<AllLevelProgressInfo>.Load("all_level_progress.dat");
        if (load != null)
        {
            allLevelProgressInfo = load;
        }
        else
        {
            // When Load returns null, an empty list is used, which LoadProgresses may then rebuild
            // from maxPassedLevel.
            allLevelProgressInfo = new AllLevelProgressInfo();
        }
    }

    /// <summary>
    /// 尝试更新关卡进度
    /// </summary>
    /// <param name="levelOrder"></param>
    /// <param name="isPass"></param>
    public static void TryUpdateProgress(int levelOrder, bool isPass = false)
    {
        var isNew = true;
        levelProgressInfo = GenerateLevelProgressInfo(levelOrder, isPass);;
        // On an empty list, Insert at index levelOrder succeeds only for level 0.
        if (allLevelProgressInfo.LevelProgressInfos.Count == 0)
        {
            allLevelProgressInfo.AddProgressInfo(levelProgressInfo);
        }
        // Replaces the entry by list index, relying on the index being equal to LevelOrder; break
        // is required because modifying the list makes the running foreach throw.
        foreach (var info in allLevelProgressInfo.LevelProgressInfos)
        {
            if (info.LevelOrder == levelOrder && info.IsPass != isPass)
            {
                allLevelProgressInfo.ChangeProgressInfo(levelProgressInfo);
                SaveProgress();
                break;
            }
        }
        
        foreach (var info in allLevelProgressInfo.LevelProgressInfos)
        {
            if (info.LevelOrder == levelOrder)
            {
                isNew = false;
                break;
            }
        }

        // Appends only when no entry with this order exists, so this method never adds a second
        // entry for one level.
        if (isNew)
        {
            allLevelProgressInfo.AddProgressInfo(levelProgressInfo);
            SaveProgress();
        }
    }

    private static LevelProgressInfo GenerateLevelProgressInfo(int levelOrder, bool isPass)
    {
        return LevelProgressInfo.CreateWith(levelOrder, isPass);
    }
    
    /// <summary>
    /// 获取Pay关卡进度 - 支付关卡
    /// </summary>
    /// <returns></returns>
    /// 
    public static int GetMaxPassLevelInPayChapter(ChapterVO chapterVo)
    {
        // Example: StartLevel 41 with nothing saved gives max(0, 40) = 40.
        return Mathf.Max(CPlayerPrefs.GetInt("max_passed_level" + chapterVo.ChapterId, 0),
            chapterVo.StartLevel - 1); // 关卡数应不小于初始值(刚解锁关卡为1)
    }
    
    /// <summary>
    /// 保存Pay关卡进度 - 支付关卡
    /// </summary>
    /// <returns></returns>
    public static void SaveMaxPassLevelInPayChapter(ChapterVO chapterVo, int level)
    {
        CPlayerPrefs.SetInt("max_passed_level" + chapterVo.ChapterId, level);
        CPlayerPrefs.Save();
    }
}
