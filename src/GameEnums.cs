/// <summary>Each name is the prefab loaded as Dialogs/{name}.</summary>
public enum DialogType
{
    Null,
    AddCreditsAction,
    AddHeartAction,
    ChapterListDialog,
    GameBackDialog,
    HeartNotEnoughDialog,
    HintDialog,
    LevelListDialog,
    LoadingDialog,
    OpenChapterDialog,
    PauseDialog,
    PayChapterDialog,
    RateUsDialog,
    RateUsSubmitDialog,
    ShopDialog,
    Toast
}

public enum DialogShowOption
{
    STACK,
    REPLACE_CURRENT,
    DONT_SHOW_IF_OTHERS_SHOWING,
    TOAST
}

/// <summary>Each name is the prefab loaded as Transitions/{name}.</summary>
public enum TransitionType
{
    Flash
}

public enum ShopType
{
    Coin,
    Heart
}

/// <summary>Values of ChapterVO.ChapterType: 1 free, 2 paid (VIP chapters are the paid ones).</summary>
public static class ChapterType
{
    public const int Free = 1;
    public const int VIP = 2;
    public const int PAY = 2;
}

/// <summary>Remote test groups that load Levels/Levels_{group number}.</summary>
public enum UserLevelVersionGroup
{
    A = 1,
    B = 2
}

public enum LevelListItemState
{
    Pass,
    Deblocking,
    Lock,
    ComingSoon
}

/// <summary>Level 11 cell contents; the wood bars come after Blue and never wrap.</summary>
public enum EGuideState
{
    Null,
    Red,
    Yellow,
    Blue,
    WoodHor,
    WoodVer
}

public enum MiniGame43_1_WeightArea
{
    waitingArea,
    leftFray,
    rightFray
}

public enum ItemInMicrowave_L1004
{
    nullItem,
    buffer,
    bread
}

public enum ClickMoveSoundType
{
    Cloth,
    Rock,
    Wood,
    OpenThings
}

public enum NailMoveType
{
    Horizontal,
    Vertical
}

public enum Type_37
{
    Left,
    Right
}
