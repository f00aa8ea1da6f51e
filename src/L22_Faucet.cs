/*
 * Animates a faucet: a falling-water loop starts on Awake and repeats without end. When the
 * inherited Callback fires, the kettle appears and its full image fades in. The kettle's Element
 * is disabled for the 0.3 s fill and enabled again when the fill completes, so it cannot be used
 * mid-animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Escape.Core;
public class L22_Faucet : ElectronicEffect {
    [SerializeField] private Image water;
    [SerializeField] private Image fullKettle;
    [SerializeField] private Image kettle;

    Sequence waterSequence;
    Sequence kettleSequence;
    private void Awake () {
        DoWaterSequence ();
    }
    public override void Callback () {
        kettle.gameObject.SetActive (true);
        kettle.GetComponent<Element> ().enabled = false;
        DoKettleSequence ();
    }

    private void DoWaterSequence () {
        waterSequence = ResetSequence (waterSequence);
        waterSequence.Append (water.rectTransform.DOLocalMoveY (-10f, 1f));
        waterSequence.Append (water.rectTransform.DOLocalMoveY (-400f, 0.4f).SetEase (Ease.InQuad));
        waterSequence.Join (water.DOFade (0, 0.1f).SetDelay (0.3f));
        waterSequence.AppendInterval (0.5f);
        // Each 1.9 s cycle moves to y −10 over 1 s, drops to −400 in 0.4 s with a fade that starts
        // 0.3 s in, then waits 0.5 s; −1 repeats forever.
        waterSequence.SetLoops (-1);
    }

    private void DoKettleSequence () {
        kettleSequence = ResetSequence (kettleSequence);
        kettleSequence.Append (fullKettle.DOFade (1, 0.3f));
        kettleSequence.OnComplete (() => {
            kettle.GetComponent<Element> ().enabled = true;
        });
    }
    /// <summary>
    /// Kills the old sequence before building a new one, so two sequences never drive the same
    /// target at once.
    /// </summary>
    private Sequence ResetSequence (Sequence sequence) {
        if (sequence != null) {
            sequence.Kill ();
        }
        sequence = DOTween.Sequence ();

        return sequence;
    }
}
