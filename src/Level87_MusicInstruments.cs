/*
 * Each click on an instrument pulses its rect to 1.2 scale and back three times (six 0.2 s tweens,
 * 1.2 s in all). It reports its id to the tuning fork at once, not after the pulse.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class Level87_MusicInstruments : MonoBehaviour
{
    [SerializeField] private int id;
    [SerializeField] private Button selfBtn;
    [SerializeField] private RectTransform rect;
    [SerializeField] private Level87_TuningFork _fork;
    private Sequence _sequence;

    private void Awake()
    {
        this.selfBtn.onClick.AddListener(this.OnClickSelfBtn);
    }

    private void OnDestroy()
    {
        this.selfBtn.onClick.RemoveAllListeners();
        this._sequence?.Kill();
    }

    private void OnClickSelfBtn()
    {
        // Killing the running pulse first keeps rapid clicks from stacking scale tweens on the
        // same rect.
        this._sequence?.Kill();
        this._sequence = DOTween.Sequence();
        this._sequence.Append(this.rect.DOScale(1.2f, 0.2f));
        this._sequence.Append(this.rect.DOScale(1, 0.2f));
        this._sequence.Append(this.rect.DOScale(1.2f, 0.2f));
        this._sequence.Append(this.rect.DOScale(1f, 0.2f));
        this._sequence.Append(this.rect.DOScale(1.2f, 0.2f));
        this._sequence.Append(this.rect.DOScale(1, 0.2f));
        this._fork.DoFork(this.id);
    }
}
