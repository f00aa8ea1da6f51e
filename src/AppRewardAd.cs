/*
 * Wraps one rewarded video ad slot, keyed by a view id, over AndroidAdBridge. setup must run first
 * to create the static AddCoins instance. Its constructor binds five UnityEvents to the bridge's
 * callbacks for that id, and the other methods forward to AndroidAdBridge.Instance with the same
 * id.
 */
using UnityEngine.Events;

public class AppRewardAd
{
    public static AppRewardAd AddCoins { get; private set; }
    public int ViewId { get; private set; }

    public UnityEvent OnVideoLoaded { get; set; }
    public UnityEvent OnVideoRewarded { get; set; }
    public UnityEvent OnVideoClosed { get; set; }
    public UnityEvent OnVideoClicked { get; set; }
    public UnityEvent OnVideoFailure { get; set; }

    public static void setup(AndroidAdBridge adBridge)
    {
        AddCoins = new AppRewardAd(3, adBridge);
    }

    private AppRewardAd(int viewId, AndroidAdBridge adBridge)
    {
        ViewId = viewId;
        RegisterCallbacks(adBridge);
    }

    private void RegisterCallbacks(AndroidAdBridge adBridge)
    {
        // The events are created before binding because each bridge callback is the Invoke of that
        // exact instance. A UnityEvent assigned to a property later is never called, so listeners
        // belong on the existing events.
        OnVideoLoaded   = new UnityEvent();
        OnVideoRewarded = new UnityEvent();
        OnVideoClicked  = new UnityEvent();
        OnVideoFailure  = new UnityEvent();
        OnVideoClosed   = new UnityEvent();

        adBridge.RegisterAdLoaded(ViewId, OnVideoLoaded.Invoke);
        adBridge.RegisterAdRewarded(ViewId, OnVideoRewarded.Invoke);
        adBridge.RegisterAdClicked(ViewId, OnVideoClicked.Invoke);
        adBridge.RegisterAdFailure(ViewId, OnVideoFailure.Invoke);
        adBridge.RegisterAdClosed(ViewId, () =>
        {
            OnVideoClosed.Invoke();

            // OnVideoClosed listeners run before any automatic reload that the bridge allows for
            // this id.
            if (AndroidAdBridge.Instance.IsLoadAdOnVideoClose(ViewId))
            {
                adBridge.LoadAd(ViewId);
            }
        });
    }
    
    public void LoadAd()
    {
        AndroidAdBridge.Instance.LoadAd(ViewId);
    }

    public bool IsLoaded()
    {
        return AndroidAdBridge.Instance.IsAdLoaded(ViewId);
    }

    public bool IsLoadedWhenShow()
    {
        return AndroidAdBridge.Instance.IsAdLoadedWhenShow(ViewId);
    }

    public void ShowAd()
    {
        AndroidAdBridge.Instance.ShowAd(ViewId);
    }
}
