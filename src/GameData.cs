/*
 * Holds the player's save data and the level and chapter tables as static state: progress, current
 * level, coins and unlocked paid chapters, all kept in CPlayerPrefs. Init must run first. It
 * creates the collections, reads progress, parses the level and chapter JSON from Resources and
 * opens the chapter asset bundles. Win records progress, and GotoNext and TryGotoLevel move the
 * current level. Both consult the chapter table to treat free chapters, which unlock through
 * overall progress, and paid chapters, which unlock by purchase and track their own progress,
 * differently. Coin changes update the CoinManager display, counting up one coin at a time when
 * coins are added.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;

public class GameData
{
    /// <summary>
    /// Highest level number; levels beyond it are treated as past the last level.
    /// </summary>
    private const int TOTAL_LEVELS_COUNT = 119;
    /// <summary>
    /// Defaults to -1 when nothing is saved, meaning no level has been passed yet.
    /// </summary>
    private static int maxPassedLevel;
    private static int currentLevel;
    private static int userCoins;
    private static List<LevelVO> levelVos;
    private static Dictionary<int, ChapterVO> chaptersVos;
    private static readonly string assetPath = "Levels/Levels";
    public static Dictionary<int, GameObject> levelDics;
    public static Dictionary<int, AssetBundle> assetBundleDics;

    public static Dictionary<int, ChapterVO> ChaptersVos
    {
        get => chaptersVos;
        set => chaptersVos = value;
    }

    public static AssetBundle ab;
    public static AssetBundleRequest request;

    public static void Init()
    {
        levelVos = new List<LevelVO>();
        chaptersVos = new Dictionary<int, ChapterVO>();
        levelDics = new Dictionary<int, GameObject>();
        assetBundleDics = new Dictionary<int, AssetBundle>();
        MonoSingleton<StrengthController>.Instance.Init();

        maxPassedLevel = CPlayerPrefs.GetInt("max_passed_level", -1);
        // On a first run maxPassedLevel is -1, so the default current level is min(0, 119) = 0.
        currentLevel = CPlayerPrefs.GetInt("current_level", Mathf.Min(maxPassedLevel + 1, TOTAL_LEVELS_COUNT));

        userCoins = CPlayerPrefs.GetInt("user_coins", 100100100);

        //获得实验室分组
        UserStrategy.GetUserGroup();

        GetLevelVoList();
        GetChapterVos();

        // Opens chapter_0 through chapter_10, eleven bundles keyed by index.
        for (var i = 0; i < 11; i++)
        {
            assetBundleDics[i] = AssetBundle.LoadFromFile($"{Application.streamingAssetsPath}/AssetBundles/chapter_{i}.assetbundle");
        }

        ab = AssetBundle.LoadFromFile($"{Application.streamingAssetsPath}/AssetBundles/wall_and_floor.assetbundle");
        // Starts an async load of every sprite in the bundle; the request is not stored here.
        ab.LoadAllAssetsAsync<Sprite>();
    }

    public static void Win(int level, bool haveHeart, Action action = null)
    {
        // Reported before any progress changes, with the current level, coins and hearts.
        SendReport("level_finish");
        ChapterVO chapterVo = GetChapterVoByLevel(level);
        // Paid chapters keep their own highest passed level through LevelProgressManager, so
        // passing one never moves maxPassedLevel.
        if (chapterVo.ChapterType == ChapterType.PAY)
        {
            int maxPassLevelInPayChapter = LevelProgressManager.GetMaxPassLevelInPayChapter(chapterVo);
            if (level > maxPassLevelInPayChapter)
            {
                LevelProgressManager.SaveMaxPassLevelInPayChapter(chapterVo, level);
            }
        }
        else
        {
            // Uses >= so replaying the highest passed level still saves it.
            if (level >= maxPassedLevel)
            {
                maxPassedLevel = level;
                CPlayerPrefs.SetInt("max_passed_level", maxPassedLevel);
            }
        }
    }

    public static void GotoNext(int level, bool haveHeart, Action action = null)
    {
        int nextLevel = level + 1;

        //获得实验室分组
        UserStrategy.GetUserGroup();

        // Reloads the level table, which may switch to another version file if the user group has
        // changed.
        GetLevelVoList();
        if (nextLevel <= TOTAL_LEVELS_COUNT)
        {
            ChapterVO nextChapterVo = GetChapterVoByLevel(nextLevel);
            bool chapterUnlockState = GetChapterUnlockState(nextChapterVo.ChapterId);
            // A locked next chapter opens the chapter list instead of advancing; the dialog is
            // passed ChapterId - 1.
            if (!chapterUnlockState)
            {
                DialogManager.ShowDialog(DialogType.ChapterListDialog, new ChapterListDialogContext(nextChapterVo.ChapterId - 1), DialogShowOption.STACK);
            }
            else
            {
                currentLevel = (nextLevel);
                CPlayerPrefs.SetInt("current_level", nextLevel);
                CPlayerPrefs.Save();
                // The level is already saved as current before the heart check, so the heart
                // dialog gets that level and the callback.
                if (haveHeart)
                {
                    if (action != null)
                    {
                        action();
                    }
                }
                else
                {
                    HeartNotEnoughDialogContext context = new HeartNotEnoughDialogContext(currentLevel, action);
                    DialogManager.ShowDialog(DialogType.HeartNotEnoughDialog, context, DialogShowOption.STACK);
                }
            }
        }
        else
        {
            // After level 119 the chapter list opens for the current level's chapter.
            DialogManager.ShowDialog(DialogType.ChapterListDialog, new ChapterListDialogContext(GetChapterVoByLevel(currentLevel).ChapterId - 1), DialogShowOption.STACK);
        }
    }

    public static void UpdateLevel()
    {
        maxPassedLevel = CPlayerPrefs.GetInt("max_passed_level", -1);
        currentLevel = CPlayerPrefs.GetInt("current_level", Mathf.Min(maxPassedLevel + 1, TOTAL_LEVELS_COUNT));
    }

    public static int GetCurrentLevel()
    {
        return currentLevel;
    }

    public static int GetMaxPassedLevel()
    {
        return maxPassedLevel;
    }

    public static int GetMaxLevelCount()
    {
        return TOTAL_LEVELS_COUNT;
    }

    public static bool TryGotoLevel(int levelOrder)
    {
        // Free levels can be entered up to one past the highest passed level. Example:
        // maxPassedLevel 5 gives a limit of 6, so level 7 in a free chapter returns false.
        int maxLevel = Mathf.Min(TOTAL_LEVELS_COUNT, maxPassedLevel + 1);
        ChapterVO targetChapterVo = GetChapterVoByLevel(levelOrder);
        if (levelOrder > maxLevel && targetChapterVo.ChapterType == ChapterType.Free)
        {
            return false;
        }

        // Paid levels use that chapter's own progress: one past its highest passed level is the
        // furthest allowed.
        if (targetChapterVo.ChapterType == ChapterType.PAY)
        {
            if (levelOrder > LevelProgressManager.GetMaxPassLevelInPayChapter(targetChapterVo) + 1)
            {
                return false;
            }
        }

        currentLevel = levelOrder;
        CPlayerPrefs.SetInt("current_level", currentLevel);
        return true;
    }

    public static int GetUserCoins()
    {
        // Reads the stored value on each call rather than the cached userCoins field.
        return CPlayerPrefs.GetInt("user_coins", 100100100);
    }

    public static void AddUserCoins(int addCoin)
    {
        // Re-reads the stored total first so the addition starts from the saved value.
        userCoins = CPlayerPrefs.GetInt("user_coins", 100100100);
        var lastCoins = userCoins;
        userCoins += addCoin;
        CPlayerPrefs.SetInt("user_coins", userCoins);

        if (addCoin > 0)
        {
            Sequence seq = DOTween.Sequence();
            // Spreads the count-up over about two seconds after a one-second delay. Example:
            // adding 4 coins waits 1s, then shows last+1 to last+4 at 0.5s steps. Each callback
            // increments the shared captured lastCoins, so the display climbs by one each time.
            float interval = 2f / addCoin;
            seq.AppendInterval(1);
            for (int i = 0; i < addCoin; i++)
            {
                seq.AppendCallback(() =>
                {
                    MonoSingleton<CoinManager>.Instance.Show(++lastCoins);
                });
                seq.AppendInterval(interval);
            }
        }
        else
        {
            // Zero or negative changes update the display at once with no count-up.
            MonoSingleton<CoinManager>.Instance.Show(userCoins);
        }

        CPlayerPrefs.Save();
    }

    public static void UpdateUserCoins()
    {
        userCoins = CPlayerPrefs.GetInt("user_coins", 100100100);
        MonoSingleton<CoinManager>.Instance.Show(userCoins);
    }

    public static string GetBasicInfo()
    {
        return "";
    }

    public static string GetLevelName(int level)
    {
        return string.Format("L{0:D5}_{1:D6}_{2}", level);
    }

    //获取关卡信息属性
    public static LevelVO GetLevelVoByLevel(int level)
    {
        // The level is used as a list index. Any level at or past the list's end returns the last
        // entry.
        if (level < levelVos.Count)
        {
            return levelVos[level];
        }

        if (level >= levelVos.Count)
        {
            return levelVos[levelVos.Count - 1];
        }

        return null;
    }

    //分层一代实验室 读取 Levels json 文件
    private static void GetLevelVoList()
    {
        levelVos.Clear();

        TextAsset levelAsset = null;

        // A group of -1 is not saved, so any previously saved group is kept.
        if (UserStrategy.TestUserGroup != -1)
        {
            CPlayerPrefs.SetInt("user_level_group", UserStrategy.TestUserGroup);
            CPlayerPrefs.Save();
        }

        // Groups A and B load their own Levels_{group} file; every other group uses the default
        // Levels file.
        switch (UserStrategy.TestUserGroup)
        {
            case (int)UserLevelVersionGroup.A:
            case (int)UserLevelVersionGroup.B:
                levelAsset = Resources.Load<TextAsset>($"Levels/Levels_{UserStrategy.TestUserGroup}");
                break;
            default:
                levelAsset = Resources.Load<TextAsset>("Levels/Levels");
                break;
        }

        JSONNode jsonNode = JSON.Parse(levelAsset.text);

        foreach (JSONNode item in jsonNode["Levels"].AsArray)
        {
            LevelVO levelVO = new LevelVO();
            levelVO.Level = item["Level"].AsInt;
            levelVO.Pass = item["Pass"].AsBool;
            levelVO.PassCount = item["PassCount"].AsInt;
            for (int i = 0; i < item["ShowItemName"].AsArray.Count; i++)
            {
                levelVO.ShowItemName.Add(item["ShowItemName"][i].Value);
            }

            // Reads PassIndexs entries up to PassCount, not up to the length of the array.
            for (int i = 0; i < item["PassCount"].AsInt; i++)
            {
                levelVO.PassIndexs.Add(item["PassIndexs"][i].AsInt);
            }

            for (int i = 0; i < item["NotShowItemName"].AsArray.Count; i++)
            {
                levelVO.NotShowItemName.Add(item["NotShowItemName"][i].Value);
            }

            levelVos.Add(levelVO);
        }
    }

    //章节解锁状态
    public static bool GetChapterUnlockState(int chapter)
    {
        if (!chaptersVos.ContainsKey(chapter))
        {
            return false;
        }

        // Paid chapters are unlocked only when their id is in the saved purchase list.
        if (chaptersVos[chapter].ChapterType == ChapterType.PAY)//是否是购买章节
        {
            var chapterUnLockProgress = GetChapterUnlockProgress();
            if (chapterUnLockProgress.Contains(chapter))
            {
                return true;
            }
        }
        else
        {
            // Free chapter 1 and below are always open; a later one opens once the previous
            // chapter's EndLevel is passed. Example: if chapter 1 ends at 10, chapter 2 opens when
            // maxPassedLevel reaches 10.
            if (chapter <= 1 || chaptersVos[chapter - 1].EndLevel <= maxPassedLevel)
            {
                return true;
            }
        }

        return false;
    }

    public static bool TryUnLockChapter(int chapter)
    {
        if (!chaptersVos.ContainsKey(chapter))
        {
            return false;
        }

        // Returns false for unknown chapters and for chapters already in the list, so an id is
        // never added twice.
        if (GetChapterUnlockProgress().Contains(chapter))
        {
            return false;
        }

        string unlockChapterProgress = CPlayerPrefs.GetString("unlock_chapter_progress", "");
        if (string.IsNullOrEmpty(unlockChapterProgress))
        {
            unlockChapterProgress = chapter.ToString();
        }
        else
        {
            // Ids are stored as one string joined by '/'. Example: "3" plus chapter 5 becomes
            // "3/5".
            unlockChapterProgress += "/" + chapter;
        }

        CPlayerPrefs.SetString("unlock_chapter_progress", unlockChapterProgress);
        CPlayerPrefs.Save();
        return true;
    }

    private static List<int> GetChapterUnlockProgress()
    {
        List<int> unlockChapterList = new List<int>();
        // With no saved value the default "0" parses to a list holding only chapter 0.
        string chapterStr = CPlayerPrefs.GetString("unlock_chapter_progress", "0");
        if (string.IsNullOrEmpty(chapterStr))
        {
            return unlockChapterList;
        }
        else
        {
            string[] splits = chapterStr.Split('/');
            for (int i = 0; i < splits.Length; i++)
            {
                unlockChapterList.Add(int.Parse(splits[i]));
            }

            return unlockChapterList;
        }
    }

    public static ChapterVO GetChapterVoById(int chapterId)
    {
        if (chaptersVos.IsNullOrEmpty())
        {
            return null;
        }

        // Out-of-range ids are clamped to 1..Count, so this looks up an existing key only when ids
        // run from 1 without gaps.
        chapterId = Mathf.Clamp(chapterId, 1, chaptersVos.Count);
        return chaptersVos[chapterId];
    }

    /// <summary>
    /// 根据关卡获取大关章节的VO
    /// </summary>
    public static ChapterVO GetChapterVoByLevel(int level)
    {
        // Picks the chapter whose StartLevel..EndLevel range includes the level, both ends
        // included.
        return chaptersVos.Find(x => x.StartLevel <= level && x.EndLevel >= level).Value.Value;
    }

    private static void GetChapterVos()
    {
        TextAsset chapterAsset = Resources.Load<TextAsset>("Levels/Chapters");

        JSONNode jsonNode = JSON.Parse(chapterAsset.text);

        foreach (JSONNode item in jsonNode["Chapters"].AsArray)
        {
            ChapterVO chapterVO = new ChapterVO();
            chapterVO.ChapterId = item["ChapterId"].AsInt;
            chapterVO.ChapterType = item["ChapterType"].AsInt;
            chapterVO.StartLevel = item["StartLevel"].AsInt;
            chapterVO.EndLevel = item["EndLevel"].AsInt;
            chapterVO.ChapterName = item["ChapterName"].Value;
            chapterVO.PicName = item["PicName"].Value;
            // A missing Price field gives a price of 0.
            if (item["Price"] != null)
            {
                chapterVO.Price = item["Price"].AsInt;
            }
            else
            {
                chapterVO.Price = 0;
            }

            // When two entries share a ChapterId, the first one read is kept.
            if (!chaptersVos.ContainsKey(chapterVO.ChapterId))
            {
                chaptersVos.Add(chapterVO.ChapterId, chapterVO);
            }
        }
    }

    private static void SendReport(string type)
    {
        int level = GetCurrentLevel();
        int coinCount = GetUserCoins();
        int heartCount = MonoSingleton<StrengthController>.Instance.GetHeartCount();

        // The level is padded to four digits. Example: level 7 gives gameCode "L0007_0007", and
        // userAccount is "coins@hearts".
        string levelStr = string.Format("{0:0000}", level);

        string gameCode = "L" + levelStr + "_" + levelStr;
        string userAccount = string.Format("{0}@{1}", coinCount, heartCount);
        Core.Reg.PlatformAPI.ReportEvent(type, gameCode, userAccount);
    }
}
