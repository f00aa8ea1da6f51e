/*
 * Tracks a stamina ("heart") count capped at ten that refills one heart per fifteen minutes,
 * persisted through CPlayerPrefs. Static fields cache the count and the recovery start time,
 * getters reload them from storage, and setters write through. Spending from full stamps the
 * recovery start. Update credits each elapsed interval, then shows the remaining minutes and
 * seconds, or hides the timer when full.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class PhysicalStrengthController : MonoBehaviour
{
    [SerializeField]
    private Image waitTimebg;
    [SerializeField]
    private Text heartCountText;
    [SerializeField]
    private Text recoverWaitTimeMinute;
    [SerializeField]
    private Text colonText;
    [SerializeField]
    private Text recoverWaitTimeSecond;
    [SerializeField]
    private Button addButton;

    /// <summary>
    /// Update advances startRecoverTime by this span for each heart it grants.
    /// </summary>
    private TimeSpan unitTimeSpan = new TimeSpan(0, 15, 0);     //15----每个回血单位时间, 单位分钟

    private const int heartMaxCount = 10;
    private static int heartCount;

    /// <summary>
    /// Static, so shared by every instance; marks the start of the interval now counting toward the
    /// next heart.
    /// </summary>
    private static DateTime startRecoverTime;                   //开始恢复的时间

    private void Awake()
    {
        Init();
    }
    public void Init()
    {
        GetHeartCount();
        GetStartRecoverTime();

    }
    private void OnDestroy()
    {

    }
    public static int GetHeartCount()
    {
        // A missing key means full stamina; a negative stored value is clamped to zero in the
        // cache but not written back.
        heartCount = CPlayerPrefs.GetInt("heart_count", heartMaxCount);
        heartCount = heartCount < 0 ? 0 : heartCount;

        return heartCount;
    }
    public static void SetHeartCount(int heartsCount)
    {
        heartCount = heartsCount;
        CPlayerPrefs.SetInt("heart_count", heartCount);
    }

    public static int GetMaxHeartCount()
    {
        return heartMaxCount;
    }

    public DateTime GetStartRecoverTime()
    {
        // With nothing stored, this defaults to now, so the first interval starts at load.
        startRecoverTime = CPlayerPrefs.GetDateTime("start_recover_time", DateTime.Now);
        return startRecoverTime;
    }
    public static void SetStartRecoverTime(DateTime time)
    {
        startRecoverTime = time;
        CPlayerPrefs.SetDateTime("start_recover_time", time);
    }
    /// <summary>
    /// 增加体力
    /// </summary>
    /// <param name="addCount">增加的体力值</param>
    public static void AddHeart(int addCount = 1)
    {
        int h = GetHeartCount();
        // Only a full count blocks the add; below the cap the sum isn't clamped, so h=9 with
        // addCount 3 stores 12.
        if (h >= heartMaxCount) return;
        SetHeartCount(h + addCount);
    }
    /// <summary>
    /// 减少体力
    /// </summary>
    /// <param name="removeCount">减少的体力值</param>
    public static bool RemoveHeart(int removeCount = 1)
    {
        int h = GetHeartCount();
        // The clock starts only when leaving full, so spending below the cap keeps the interval
        // already running.
        if (h == heartMaxCount)
        {
            SetStartRecoverTime(DateTime.Now);
        }
        if (h <= 0) return false;
        SetHeartCount(h - removeCount);
        return true;
    }

    void Update()
    {
        if (heartCount >= heartMaxCount)
        {
            heartCountText.text = heartCount.ToString();
            recoverWaitTimeMinute.text = string.Empty;
            colonText.text = string.Empty;
            recoverWaitTimeSecond.text = string.Empty;
            waitTimebg.DOFade(0, 0);
        }
        else
        {
            if ((DateTime.Now - startRecoverTime) > unitTimeSpan)
            {
                // Advancing by whole units instead of resetting to now keeps leftover time: 40
                // minutes elapsed grants two hearts and leaves 10 minutes already counted.
                while ((DateTime.Now - startRecoverTime) > unitTimeSpan && heartCount < heartMaxCount)
                {
                    SetStartRecoverTime(startRecoverTime + unitTimeSpan);
                    AddHeart();
                }
            }
            TimeSpan timeLeft = unitTimeSpan - (DateTime.Now - startRecoverTime);
            // Cuts the fractional seconds from the string form before reparsing, so the shown
            // seconds are truncated, not rounded.
            timeLeft = TimeSpan.Parse(System.Text.RegularExpressions.Regex.Replace(timeLeft.ToString(), @"\.\d+$", string.Empty));
            recoverWaitTimeMinute.text = timeLeft.Minutes.ToString();
            colonText.text = ":";
            recoverWaitTimeSecond.text = timeLeft.Seconds.ToString("00");
            heartCountText.text = heartCount.ToString();
            waitTimebg.DOFade(1, 0);
        }
    }
}
