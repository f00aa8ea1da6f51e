/*
 * Singleton that keeps a heart count capped at 10 and refills one heart every 15 minutes. The
 * count and the recovery start time are saved in CPlayerPrefs and mirrored in fields. Init loads
 * both and starts the once-a-second TimeUpdate coroutine, which must be running for refills to
 * happen.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class StrengthController : MonoSingleton<StrengthController>
{
    private TimeSpan unitTimeSpan = new TimeSpan(0, 15, 0);

    private const int heartMaxCount = 10;
    private int heartCount;

    private DateTime startRecoverTime;

    public int HeartCount
    {
        get { return heartCount; }
    }

    public int HeartMaxCount
    {
        get { return heartMaxCount; }
    }

    public TimeSpan UnitTimeSpan
    {
        get { return unitTimeSpan; }
    }

    public DateTime StartRecoverTime
    {
        get { return startRecoverTime; }
    }

    public void Init()
    {
        GetHeartCount();
        GetStartRecoverTime();
        StartCoroutine(TimeUpdate());
    }

    public int GetHeartCount()
    {
        // A missing key means a full count; a negative stored value reads as 0.
        heartCount = CPlayerPrefs.GetInt("heart_count", heartMaxCount);
        heartCount = heartCount < 0 ? 0 : heartCount;
        return heartCount;
    }

    public void SetHeartCount(int heartsCount)
    {
        heartCount = heartsCount;
        CPlayerPrefs.SetInt("heart_count", heartCount);
    }

    public int GetMaxHeartCount()
    {
        return heartMaxCount;
    }

    public DateTime GetStartRecoverTime()
    {
        startRecoverTime = CPlayerPrefs.GetDateTime("start_recover_time", DateTime.Now);
        return startRecoverTime;
    }

    public void SetStartRecoverTime(DateTime time)
    {
        startRecoverTime = time;
        CPlayerPrefs.SetDateTime("start_recover_time", time);
    }

    /// <summary>
    /// Adds only while the count is below the cap; the sum itself is not clamped.
    /// </summary>
    public void AddHeart(int addCount = 1)
    {
        var heartCount = GetHeartCount();
        if (heartCount >= heartMaxCount)
        {
            return;
        }
        SetHeartCount(heartCount + addCount);
    }

    public bool RemoveHeart(int removeCount = 1)
    {
        var heartCount = GetHeartCount();

        // Spending from a full count starts the recovery clock now, so the first refill comes 15
        // minutes after the first heart is used.
        if (heartCount == heartMaxCount)
        {
            SetStartRecoverTime(DateTime.Now);
        }

        if (heartCount <= 0)
        {
            return false;
        }
        SetHeartCount(heartCount - removeCount);
        return true;
    }

    IEnumerator TimeUpdate()
    {
        while (true)
        {
            if (heartCount < heartMaxCount)
            {
                if (DateTime.Now - startRecoverTime > unitTimeSpan)
                {
                    // Catches up on missed intervals one at a time. For example, a start time 40
                    // minutes ago with 7 hearts gives two refills: the count becomes 9, the start
                    // time moves 30 minutes forward, and 10 minutes remain toward the next heart.
                    while (DateTime.Now - startRecoverTime > unitTimeSpan && heartCount < heartMaxCount)
                    {
                        SetStartRecoverTime(startRecoverTime + unitTimeSpan);
                        AddHeart();
                    }
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

}
