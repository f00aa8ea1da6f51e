/*
 * Opening the panel re-runs the radio's answer check, and closing it sets its audio source's
 * volume to zero.
 */
using UnityEngine;

public class MiniGame_037 : MiniGame
{
    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private Radio radio;
    protected override void OpenRect(RectTransform rect, CanvasGroup group)
    {
        base.OpenRect(rect, group);
        radio.CheckAnswer();
    }

    protected override void CloseRect(RectTransform rect, RectTransform endRect, CanvasGroup group)
    {
        base.CloseRect(rect, endRect, group);
        audioSource.volume = 0;
    }
}
