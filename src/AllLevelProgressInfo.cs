/*
 * Serializable list of per-level progress entries, kept so that each entry's list index matches
 * its LevelOrder, which is the index ChangeProgressInfo replaces.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 所有关卡的进度信息
/// </summary>
[Serializable]
public class AllLevelProgressInfo
{
    public List<LevelProgressInfo> LevelProgressInfos = new List<LevelProgressInfo>();

    public void AddProgressInfo(LevelProgressInfo levelProgressInfo)
    {
        // List.Insert throws unless LevelOrder is between 0 and the current count.
        LevelProgressInfos.Insert(levelProgressInfo.LevelOrder, levelProgressInfo);
    }

    public void ChangeProgressInfo(LevelProgressInfo levelProgressInfo)
    {
        LevelProgressInfos.RemoveAt(levelProgressInfo.LevelOrder);
        LevelProgressInfos.Insert(levelProgressInfo.LevelOrder, levelProgressInfo);
    }
}
