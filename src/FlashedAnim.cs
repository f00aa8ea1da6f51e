/*
 * Flashes an image in a fixed pattern that loops forever: three quick blinks, one long glow, two
 * quick blinks, then a long dark pause.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlashedAnim : MonoBehaviour
{
    [SerializeField] private Image light;

    private void Awake()
    {
        // Each quick blink is a 0.1 s fade in, a 0.1 s hold, a 0.1 s fade out and a 0.1 s gap.
        var sq = DOTween.Sequence();
        sq.Append(light.DOFade(1f, 0.1f));
        sq.AppendInterval(0.1f);
        sq.Append(light.DOFade(0f, 0.1f));
        sq.AppendInterval(0.1f);
        sq.Append(light.DOFade(1f, 0.1f));
        sq.AppendInterval(0.1f);
        sq.Append(light.DOFade(0f, 0.1f));
        sq.AppendInterval(0.1f);
        sq.Append(light.DOFade(1f, 0.1f));
        sq.AppendInterval(0.1f);
        sq.Append(light.DOFade(0f, 0.1f));
        // One second dark, then a single glow held for 0.7 s.
        sq.AppendInterval(1f);
        sq.Append(light.DOFade(1f, 0.1f));
        sq.AppendInterval(0.7f);
        sq.Append(light.DOFade(0f, 0.1f));
        sq.AppendInterval(1f);

        sq.Append(light.DOFade(1f, 0.1f));
        sq.AppendInterval(0.1f);
        sq.Append(light.DOFade(0f, 0.1f));
        sq.AppendInterval(0.1f);
        sq.Append(light.DOFade(1f, 0.1f));
        sq.AppendInterval(0.1f);
        sq.Append(light.DOFade(0f, 0.1f));
        sq.AppendInterval(1f);


        // Together with the 1 s interval before it, the image stays dark for 6 s before the loop
        // restarts.
        sq.AppendInterval(5f);
        sq.SetLoops(-1);
    }
}
