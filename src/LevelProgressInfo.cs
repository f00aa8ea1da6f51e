/*
 * Serializable record of one level's order number and whether it has been passed; GenerateInfo and
 * CreateWith both call the constructor with the same two values.
 */
using System;

/// <summary>
/// 关卡进度信息
/// </summary>
[Serializable]
public class LevelProgressInfo
{
    /// <summary>
    /// 关卡号
    /// </summary>
    public int LevelOrder;

    /// <summary>
    /// 是否已通过
    /// </summary>
    public bool IsPass;

    public LevelProgressInfo(int order, bool isPass)
    {
        LevelOrder = order;
        IsPass = isPass;
    }

    public static LevelProgressInfo GenerateInfo(int levelOrder, bool isPass)
    {
        return new LevelProgressInfo(levelOrder, isPass);
    }

    public static LevelProgressInfo CreateWith(int order, bool isPass)
    {
        return new LevelProgressInfo(order, isPass);
    }
}
