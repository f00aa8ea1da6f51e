/*
 * Names the application events: wins, level changes, payments, guide, mini-games.
 */
namespace Core.Events
{
    public enum AppEventType
    {
        GAME_WIN,
        ENTER_NEXT_LEVEL,
        PAYMENT_SUCCEED,
        PAYMENT_FAILED,
        GuideLevel,
        MiniGame_Succeed_CallBack
    }
}
