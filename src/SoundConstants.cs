/// <summary>
/// Names used for sounds. BGM_HOME and BGM_GAME are settable; AudioController.InitBGM sets them at
/// startup from PlayerPrefs, falling back to the two default names when nothing is saved or the
/// saved clip is missing. The other constants are fixed clip names. StrengthView passes the same
/// text as STRENGTH_USED_SHINE and STRENGTH_USED_EXPLODE as literal strings, so renaming those
/// constants alone does not change what it plays.
/// </summary>
public class SoundConstants
{
    /// <summary>
    /// Empty until InitBGM runs, so reading it earlier gives an empty name.
    /// </summary>
    public static string BGM_HOME = "";
    public static string BGM_GAME = "";
    public const string BGM_HOME_DEFAULT = "HomeBGM";
    public const string BGM_GAME_DEFAULT = "GameBGM";

    public const string BUTTON_CLICK = "button_click";
    public const string DOOR_OPEN = "door_open"; //挂锁上 打开抽屉
    public const string KEYBOARD_INPUT = "keyboard_input";
    public const string WRONG_PASSWORD = "wrong_password";
    public const string CORRECT_PASSWORD = "correct_password";
    public const string COLLECT_ITEM = "collect_item";//点击物品
    public const string ITEM_CLICK_DOWN = "item_click_down";
    public const string ITEM_CLICK_UP = "item_click_up";
    public const string ITEM_CLICK_SWOOSH = "item_click_swoosh";
    public const string ITEM_CLICK_HARD = "item_click_hard";
    public const string ITEM_CLICK_SOFT = "item_click_soft";
 
    public const string ITEM_CLOTH_MOVE = "item_cloth_move";
    public const string ITEM_OPEN = "item_open";
    public const string ITEM_ROCK_MOVE = "item_rock_move";
    public const string ITEM_WOOD_MOVE = "item_wood_move";

    public const string SMALL_GAME_SUCCESS = "small_game_success";
    public const string ITEM_COMBINE = "item_combine";//九宫格合并物品
    public const string SMALL_GAME_SHOW = "small_game_show";
    public const string SMALL_GAME_HIDE = "small_game_hide";
    public const string MARIMBA_ = "marimba_";
    public const string COIN_APPEAR = "coin_appear";
    public const string COIN_COLLECT = "coin_collect";
    public const string STRENGTH_APPEAR = "strength_appear";
    public const string STRENGTH_COLLECT = "strength_collect";
    public const string STRENGTH_USED_EXPLODE = "strength_used_explode";
    public const string STRENGTH_USED_SHINE = "strength_used_shine";
}
