/*
 * Handles payment results raised on Reg.EventDispatcher, adding listeners in Awake and removing
 * them in OnDestroy. Both events carry a MultiValue whose v1 is the PayableUnit and whose v2 is an
 * error message. On success the unit's coins are added and the user is marked as a purchaser; on
 * failure the message is shown as a toast. Each outcome is reported with the unit's price under
 * sku_click.
 */
using Core;
using Core.Events;
using UnityEngine;

public class ApplicationStart : MonoSingleton<ApplicationStart>
{
    protected override void Awake()
    {
        base.Awake();
        Reg.EventDispatcher.AddEventListener(AppEventType.PAYMENT_SUCCEED, OnPaymentSucceed);
        Reg.EventDispatcher.AddEventListener(AppEventType.PAYMENT_FAILED, OnPaymentFailed);
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.PAYMENT_SUCCEED, OnPaymentSucceed);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.PAYMENT_FAILED, OnPaymentFailed);
    }

    private void OnPaymentSucceed(AppEvent evt)
    {
        PayableUnit unit = evt.GetValue<MultiValue<PayableUnit, string>>().v1;
        GameData.AddUserCoins(unit.Coins);
        AddCreditsAction.AddCredits(unit.Coins, MonoSingleton<CoinManager>.Instance.GetIcon(), Vector3.zero);
        IapStrategy.SetPurchased();
        Reg.isShowFreeCoinsDialog = false;
        Reg.PlatformAPI.ReportRealTimeEvent("sku_click", unit.Price, "success");
    }

    private void OnPaymentFailed(AppEvent evt)
    {
        MultiValue<PayableUnit, string> value = evt.GetValue<MultiValue<PayableUnit, string>>();
        string errorMessage = value.v2;
        PayableUnit unit = value.v1;
        // A null or empty message skips the toast, but the failure is still reported.
        if (!string.IsNullOrEmpty(errorMessage))
        {
            Reg.PlatformAPI.ShowToast(errorMessage);
        }
        Reg.PlatformAPI.ReportRealTimeEvent("sku_click", unit.Price, "failure");
    }
}
