/*
 * Displays one coin pack in a shop list and starts its purchase: Fill stores the pack and sets its
 * labels, and the button handler later uses that stored pack for payment and analytics.
 */
using UnityEngine;
using UnityEngine.UI;

public class IapRow : MonoBehaviour {

	[SerializeField] Text numCoinsText;
	[SerializeField] Text priceText;
	[SerializeField] Image coinImage;
	[SerializeField] Sprite[] coinSprites;
	PayableUnit cachedItem;

	public void Fill(PayableUnit item) {
		cachedItem = item;
		numCoinsText.text = item.Coins.ToString ("n0") + "  Coins";

		var skuPrice = Core.Reg.PlatformAPI.GetSkuPrice (item.Sku);
		// Without a platform price string, shows the pack's own price, e.g. 4.99 as "$4.99".
		if (string.IsNullOrEmpty (skuPrice)) {
			priceText.text = string.Format ("${0:F2}", item.Price);
		} else {
			priceText.text = skuPrice;
		}
	}

	public void SetCoinImage(int index) {
		coinImage.sprite = coinSprites [index];
		coinImage.SetNativeSize ();
	}

	public void OnPurchaseButtonPressed() 
	{
		// Relies on Fill having run first to set cachedItem.
		PaymentController.Instance.GotoPayment(cachedItem);
		Core.Reg.PlatformAPI.ReportEvent ("shop_dialog", "click", cachedItem.Price.ToString());
		Core.Reg.PlatformAPI.ReportRealTimeEvent ("sku_click", cachedItem.Price, GameData.GetUserCoins().ToString());
	}

	public static void LogSkuClick(string sku)
	{
	}

}
