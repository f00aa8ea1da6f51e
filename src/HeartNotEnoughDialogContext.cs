/*
 * Dialog context carrying the level the player tried to enter and an optional callback, both fixed
 * at construction; from goes to DialogContext.
 */
using System;

/// <summary>
/// 体力不够的弹窗的Context
/// </summary>

public class HeartNotEnoughDialogContext : DialogContext
{
    public int EnterLevel
    {
        get;
        private set;
    }

    public Action Callback
    {
        get;
        private set;
    }

    public HeartNotEnoughDialogContext(int enterLevel, Action callback = null, string from = null)
        : base(from)
    {
        EnterLevel = enterLevel;
        Callback = callback;
    }
}
