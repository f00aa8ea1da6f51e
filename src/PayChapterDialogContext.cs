/// <summary>
/// 关卡支付弹窗
/// </summary>
public class PayChapterDialogContext : DialogContext
{
    public readonly int Index;  // 关卡
    public readonly bool IsFromHome = true;  // 是否是从Home界面的解锁按钮打开
    /// <summary>
    /// HomeController passes the chapter's position among VIP chapters as index, or 0 when the
    /// current chapter is free.
    /// </summary>
    public PayChapterDialogContext(int index = 0,bool isFromHome = true, string from = null) : base(from) {
        Index = index;
        IsFromHome = isFromHome;
    }
}
