/*
 * When the ElectronicEffect callback fires, the password button is enabled, every light switches
 * to the green sprite and the card is shown. The card then fades in, slides down and fades out, in
 * that order.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level88Password : ElectronicEffect
{
    [SerializeField] private Button passwordBtn;
    [SerializeField] private List<Image> lights;
    [SerializeField] private Sprite light_green;
    [SerializeField] private Image card;
    private Sequence _sequence;

    private void OnDestroy()
    {
        this._sequence?.Kill();
    }

    public override void Callback()
    {
        this.passwordBtn.enabled = true;
        foreach(var light in this.lights)
        {
            light.sprite = light_green;
        }        
        this.card.gameObject.SetActive(true);

        this._sequence = this.ResetSequence(this._sequence);
        this._sequence.Append(this.card.DOFade(1, 0.3f));
        // The target y is read when this line runs, so the card ends 250 units below its position
        // at callback time.
        this._sequence.Append(this.card.transform.DOLocalMoveY(this.card.rectTransform.localPosition.y - 250f, 0.3f));
        this._sequence.Append(this.card.DOFade(0, 0.3f));
    }

    private Sequence ResetSequence(Sequence sequence)
    {
        if (sequence != null)
        {
            sequence.Kill();
        }
        sequence = DOTween.Sequence();
        return sequence;
    }
}
