/*
 * Static helpers that run an action after a delay by starting a coroutine on the given
 * MonoBehaviour, which owns it: destroying that behaviour or deactivating its GameObject stops the
 * wait. They offer scaled-time, real-time and frame-count waits, and the returned Coroutine can be
 * passed to StopCoroutine to cancel.
 */
using System;
using System.Collections;
using UnityEngine;

public class Timer
{
    public static Coroutine Schedule(float delay, Action task, MonoBehaviour behaviour)
    {
        return behaviour.StartCoroutine(DoTask(task, delay));
    }

    static IEnumerator DoTask(Action task, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (task != null)
        {
            task();
        }
    }

    public static Coroutine ScheduleRealtime(float delay, Action task, MonoBehaviour behaviour)
    {
        return behaviour.StartCoroutine(DoTaskRealtime(task, delay));
    }

    static IEnumerator DoTaskRealtime(Action task, float delay)
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so this still fires while the game is
        // paused.
        yield return new WaitForSecondsRealtime(delay);
        if (task != null)
        {
            task();
        }
    }

    public static Coroutine ScheduleFrames(int frames, Action task, MonoBehaviour behaviour)
    {
        return behaviour.StartCoroutine(WaitForFrames(task, frames));
    }

    static IEnumerator WaitForFrames(Action task, int frames)
    {
        // Each step waits for the end of a frame; with frames at 0 or less the task runs within
        // the StartCoroutine call.
        while (frames > 0)
        {
            yield return new WaitForEndOfFrame();
            --frames;
        }

        if (task != null)
        {
            task();
        }
    }
}
