// Stands in for the Android ad bridge (AndroidAdBridge) that AppRewardAd registers its callbacks
// with. There is no ad network: no ad ever loads, and ShowAd answers through the failure callbacks
// registered for that view id. Called members only.
using System;
using System.Collections.Generic;

public class AndroidAdBridge
{
    private static AndroidAdBridge instance;
    /// <summary>The last bridge made (one is made on first use).</summary>
    public static AndroidAdBridge Instance { get { return instance ?? new AndroidAdBridge(); } }

    public AndroidAdBridge() { instance = this; }

    private readonly Dictionary<int, List<Action>> failure = new Dictionary<int, List<Action>>();

    // Only failures are ever reported, so the other callbacks are accepted and never called.
    public void RegisterAdLoaded(int viewId, Action callback) { }
    public void RegisterAdRewarded(int viewId, Action callback) { }
    public void RegisterAdClicked(int viewId, Action callback) { }
    public void RegisterAdClosed(int viewId, Action callback) { }

    public void RegisterAdFailure(int viewId, Action callback)
    {
        List<Action> list;
        if (!failure.TryGetValue(viewId, out list)) failure[viewId] = list = new List<Action>();
        list.Add(callback);
    }

    public void LoadAd(int viewId) { }
    public bool IsAdLoaded(int viewId) { return false; }
    public bool IsAdLoadedWhenShow(int viewId) { return false; }
    public bool IsLoadAdOnVideoClose(int viewId) { return false; }

    public void ShowAd(int viewId)
    {
        List<Action> list;
        if (failure.TryGetValue(viewId, out list))
            foreach (var callback in list.ToArray()) callback();
    }
}
