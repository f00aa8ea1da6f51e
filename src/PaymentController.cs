/*
 * Tracks the one purchase in progress and reacts to the platform's result. GotoPayment stores the
 * unit, shows loading and asks the platform to buy its SKU. PaymentSuccess or PaymentFailure later
 * receive a message, which is matched against that SKU. A match clears the pending unit,
 * dispatches a payment event and records the result. A message that matches nothing only ends
 * loading, and starting a new payment replaces any unit still pending.
 */
using Core;
using Core.Events;
using System;
using UnityEngine;

public class PaymentController : MonoSingleton<PaymentController>
{
    /// <summary>
    /// Null when nothing is pending. GotoPayment sets it, and only a matching success or failure
    /// clears it.
    /// </summary>
    private PayableUnit? currentPayableUnit = null;

    public void GotoPayment(PayableUnit unit)
    {
        this.currentPayableUnit = unit;
        LoadingDialog.StartLoading();
        DoPaymentAction();
    }

    private void DoPaymentAction()
    {
        if (currentPayableUnit.HasValue)
        {
            Reg.PlatformAPI.MakePurchase(currentPayableUnit.Value.Sku);
        }
    }

    public void PaymentSuccess(string msg)
    {
        LoadingDialog.EndLoading(false);

        // A no_ads message that does not match a pending no_ads unit sets the ad-free flag and
        // returns. When it does match, handling falls through to the normal path below.
        if (string.Equals(msg, "no_ads"))
        {
            if (currentPayableUnit.HasValue && this.currentPayableUnit.Value.Sku.Equals(msg))
            {
            }
            else
            {
                Reg.IsNOAdFree = true;
                return;
            }
        }

        if (currentPayableUnit.HasValue)
        {
            // Case is ignored here, so a message of "COIN_5" completes a pending coin_5 unit.
            if (string.Equals(msg, currentPayableUnit.Value.Sku, StringComparison.OrdinalIgnoreCase))
            {
                PayableUnit unit = this.currentPayableUnit.Value;
                // The unit is cleared before dispatching, so a repeated message for the same SKU
                // finds nothing pending and does nothing more.
                this.currentPayableUnit = null;
                Reg.EventDispatcher.DispatchEvent<PayableUnit, string>(AppEventType.PAYMENT_SUCCEED, unit, msg);
                TestHelper.RecordPurchasedAction(unit.Sku);

                IapStrategy.SetPurchased();
                if (!string.IsNullOrEmpty(unit.Sku))
                {
                    IapStrategy.RecordPurchasedSKU(unit.Sku, unit.Price);
                }
                // The reported price comes from the table below, not from unit.Price.
                string price = getUSDPriceString(unit.Sku); 
                Reg.PlatformAPI.RecordPurchaseSuccess(price);
                Reg.PlatformAPI.ReportEvent("purchase_coins","success",unit.Coins.ToString());

            }
        }
    }

    public void PaymentFailure(string msg)
    {
        LoadingDialog.EndLoading(false);
        if (currentPayableUnit.HasValue)
        {
            if (string.Equals(msg, currentPayableUnit.Value.Sku, StringComparison.OrdinalIgnoreCase))
            {
                PayableUnit unit = this.currentPayableUnit.Value;
                this.currentPayableUnit = null;
                Reg.EventDispatcher.DispatchEvent<PayableUnit, string>(AppEventType.PAYMENT_FAILED, unit, msg);
                Reg.PlatformAPI.ReportEvent("purchase_coins","failure",unit.Coins.ToString());

            }
        }
    }

    private void OnPaymentRetry(AppEvent data)
    {
        this.DoPaymentAction();
    }

    /// <summary>
    /// USD prices：https://support.google.com/googleplay/android-developer/table/185994?hl=en
    /// </summary>
    /// <param name="sku"></param>
    /// <returns></returns>
    public string getUSDPriceString(string sku)
    {
        // SKUs must match exactly, including case. Any other SKU, including null, falls through to
        // "1.99".
        string result = null;
        if (string.Equals(sku, "coin_1"))
        {
            result = "0.99";
        }
        else if (string.Equals(sku, "coin_5"))
        {
            result = "4.99";
        }
        else if (string.Equals(sku, "coin_10"))
        {
            result = "9.99";
        }
        else if (string.Equals(sku, "coin_20"))
        {
            result = "19.99";
        }
        else if (string.Equals(sku, "coin_40"))
        {
            result = "39.99";
        }
        else if (string.Equals(sku, "freehint100_1"))
        {
            result = "3.99";
        }
        else if (string.Equals(sku, "freehint100_2"))
        {
            result = "4.99";
        }
        else if (string.Equals(sku, "freehint100_3"))
        {
            result = "7.99";
        }
        else if (string.Equals(sku, "beginner_bundle"))
        {
            result = "1.99";
        }
        else if (string.Equals(sku, "big_bundle"))
        {
            result = "6.99";
        }
        else if (string.Equals(sku, "super_bundle"))
        {
            result = "12.99";
        }
        else if (string.Equals(sku, "mega_bundle"))
        {
            result = "24.99";
        }
        else if (string.Equals(sku, "giant_bundle"))
        {
            result = "49.99";
        }
        else
        {
            result = "1.99";
        }
        return result;
    }
}
