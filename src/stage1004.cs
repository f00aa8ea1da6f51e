using Escape.Core;

/// <summary>
/// 1004关: won by PalmPrintLock_L1004 once the palm print is taken.
/// </summary>
public class stage1004 : StageBase
{
}
