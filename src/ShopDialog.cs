/*
 * Shop dialog that lists four coin packs, five heart items and a rewarded-video entry, and shows
 * either the coin view or the heart view according to the ShopType in its context. Buying goes
 * through PaymentController, and a PAYMENT_SUCCEED event passes the coins bought to the context's
 * close callback. The video entry follows the AppRewardAd.AddCoins ad: its button is enabled once
 * the ad is loaded, a flag is set when the video rewards, and coins are granted only when the
 * video then closes. Listeners added in Initialize, InitAdInfo and LoadPurchaseProps are removed
 * in OnDestroy, which Unity calls when DialogBase destroys the GameObject.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopDialog : DialogBase<ShopDialogContext>
{
    public override DialogType DialogType
    {
        get { return DialogType.ShopDialog; }
    }

    [SerializeField] private Transform iapItemsParent;
    [SerializeField] private IapRow iapRowPrefab;
    [SerializeField] private Transform heartItemParent;
    [SerializeField] private HeartItem heartPrefab;
    [SerializeField] private GameObject coinsView;
    [SerializeField] private GameObject heartView;
    [SerializeField] private Button closeButton;


    /// <summary>
    /// Set by OnVideoRewarded and consumed by OnVideoClosed, so coins are granted once per rewarded
    /// viewing.
    /// </summary>
    [Header("Ad")] private bool isVideoRewarded;
    [SerializeField] private GameObject adItem;
    [SerializeField] private Button videoButton;
    [SerializeField] private GameObject videoIcon;
    [SerializeField] private GameObject videoLoading;
    private readonly List<HeartItem> heartItems = new List<HeartItem>();
    /// <summary>
    /// Coins granted for each rewarded video.
    /// </summary>
    private const int adFreeCoins = 15;

    public const int hintPrice = 90;
    
    /// <summary>
    /// Entry point that wraps the shop type and callback in a ShopDialogContext and shows it with
    /// the default STACK option.
    /// </summary>
    public static void ShowDialog(ShopType shopType = ShopType.Coin, System.Action<int> closeCallBack = null)
    {
        DialogManager.ShowDialog(DialogType.ShopDialog,
            new ShopDialogContext()
            {
                closeCallBack =  closeCallBack ,
                shopType = shopType
            });
    }

    public override void Initialize(DialogContext context)
    {
        // base.Initialize runs first, so the canvas is set up before its sorting order is changed
        // below.
        base.Initialize(context);
        LoadPurchaseProps();
        InitAdInfo();
        SetHeartView();
        if (dialogContext.shopType == ShopType.Coin)
        {
            // In coin mode the canvas is drawn one sorting order above its prefab value.
            transform.GetComponent<Canvas>().sortingOrder = transform.GetComponent<Canvas>().sortingOrder+1;
            OnCoinsClicked();
        }
        else if (dialogContext.shopType == ShopType.Heart)
        {
            OnHeartClicked();
        }

        closeButton.onClick.AddListener(OnCloseButtonPressed);
        videoButton.onClick.AddListener(OnVideoClick);
    }

    private void InitAdInfo()
    {
        AppRewardAd.AddCoins.OnVideoLoaded.AddListener(OnVideoLoaded);
        AppRewardAd.AddCoins.OnVideoRewarded.AddListener(OnVideoRewarded);
        AppRewardAd.AddCoins.OnVideoClosed.AddListener(OnVideoClosed);

        RefreshAdState();
    }

    private void RefreshAdState()
    {
        // IsLoadedWhenShow sets both the button state and whether a load is requested. While no ad
        // is available the loading indicator shows and LoadAd is started; OnVideoLoaded later
        // enables the button.
        var isAdAvailable = AppRewardAd.AddCoins.IsLoadedWhenShow();
        videoButton.interactable = isAdAvailable;
        videoLoading.gameObject.SetActive(!isAdAvailable);
        if (!isAdAvailable)
        {
            AppRewardAd.AddCoins.LoadAd();
        }
    }

    private void OnDestroy()
    {
        AppRewardAd.AddCoins.OnVideoLoaded.RemoveListener(OnVideoLoaded);
        AppRewardAd.AddCoins.OnVideoRewarded.RemoveListener(OnVideoRewarded);
        AppRewardAd.AddCoins.OnVideoClosed.RemoveListener(OnVideoClosed);
        // The payment listener added in LoadPurchaseProps is removed here along with the ad
        // listeners, so events after destruction do not reach this dialog.
        Core.Reg.EventDispatcher.RemoveEventListener(Core.Events.AppEventType.PAYMENT_SUCCEED, OnPaymentSucceed);

        for (var i = 0; i < heartItems.Count; i++)
        {
            heartItems[i].Dispose();
        }

        closeButton.onClick.RemoveAllListeners();
        videoButton.onClick.RemoveAllListeners();
    }

    public void OnVideoClick()
    {
        if (AppRewardAd.AddCoins.IsLoadedWhenShow())
        {
            AppRewardAd.AddCoins.ShowAd();
        }
    }

    private void LoadPurchaseProps()
    {
        var purchaseProps = new List<PayableUnit>();
        // Each entry is product id, price and coins; the index passed to SetCoinImage is the row's
        // display position.
        purchaseProps.Add(PayableUnit.Create("coin_2", 1.99f, 300));
        purchaseProps.Add(PayableUnit.Create("coin_5",4.99f, 800));
        purchaseProps.Add(PayableUnit.Create("coin_10", 9.99f, 1800));
        purchaseProps.Add(PayableUnit.Create("coin_40",39.99f, 7500));

        int i = 0;
        foreach (var unit in purchaseProps)
        {
            // Passing false keeps the prefab's local transform values under the new parent rather
            // than its world position.
            var row = Instantiate(iapRowPrefab, iapItemsParent.transform, false);
            row.Fill(unit);
            row.SetCoinImage(i);
            i++;
        }
        // SetParent makes the ad item the last child, so it appears after the coin rows.
        adItem.transform.SetParent(iapItemsParent.transform);

        Core.Reg.EventDispatcher.AddEventListener(Core.Events.AppEventType.PAYMENT_SUCCEED, OnPaymentSucceed);
    }

    private void SetHeartView()
    {
        // Five heart items are created, each given its index 0 to 4, and kept in heartItems so
        // OnDestroy can dispose of them.
        for (int i = 0; i < 5; ++i)
        {
            var item = Instantiate(heartPrefab, heartItemParent);
            item.Init(i);
            heartItems.Add(item);
        }
    }

    private void OnCoinsClicked()
    {
        coinsView.SetActive(true);
        heartView.SetActive(false);
    }


    private void OnHeartClicked()
    {
        coinsView.SetActive(false);
        heartView.SetActive(true);
    }

    /// <summary>
    /// Starts the payment for one pack and reports the click with the pack's price and SKU; the
    /// coins are not granted here but arrive through OnPaymentSucceed.
    /// </summary>
    private void BuyItem(PayableUnit payableUnit, bool isPack = false)
    {
        PaymentController.Instance.GotoPayment(payableUnit);
        Core.Reg.PlatformAPI.ReportEvent("shop_dialog", "click", payableUnit.Price.ToString());
        Core.Reg.PlatformAPI.ReportRealTimeEvent("sku_click", payableUnit.Price, GameData.GetBasicInfo());
        IapRow.LogSkuClick(payableUnit.Sku);
    }

    public void OnCloseButtonPressed()
    {
        // Close fades the dialog out and fires the manager's closed callback; the close event is
        // reported right after.
        Close();
        Core.Reg.PlatformAPI.ReportEvent("shop_dialog", "store_close", GameData.GetBasicInfo());
    }

    private void OnPaymentSucceed(Core.Events.AppEvent evt)
    {
        // Only purchases with a positive coin count call back, passing that count; the callback
        // itself is optional.
        var unit = evt.GetValue<Core.MultiValue<PayableUnit, string>>().v1;
        if (unit.Coins>0)
        {
            dialogContext.closeCallBack?.Invoke(unit.Coins);
        }
    }

    private void OnVideoLoaded()
    {
        videoButton.interactable = true;
        videoIcon.gameObject.SetActive(true);
        videoLoading.gameObject.SetActive(false);
    }

    private void OnVideoRewarded()
    {
        isVideoRewarded = true;
    }

    private void OnVideoClosed()
    {
        if (isVideoRewarded)
        {
            isVideoRewarded = false;
            GameData.AddUserCoins(adFreeCoins);
           // Coins are added to the saved total first, then the credit animation is played.
           AddCreditsAction.AddCredits(adFreeCoins, CoinManager.Instance.GetIcon(), Vector3.zero);
        }
        // Refreshing after every close re-checks availability and requests the next ad when none
        // is ready.
        RefreshAdState();
    }
}
