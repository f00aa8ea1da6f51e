/*
 * Plays a five-step flash on a TV screen on each click of its button. It uses one DOTween sequence
 * that is killed and rebuilt per click, so runs never overlap. Before Callback has run, all five
 * steps show the white sprite. After it, the steps show the three channel sprites with white
 * between them.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class Level86_Television : ElectronicEffect
{
    [SerializeField] private Button selfBtn;
    [SerializeField] private Image screen;
    [SerializeField] private Sprite screen_white;
    [SerializeField] private Sprite screen_TV1;
    [SerializeField] private Sprite screen_TV2;
    [SerializeField] private Sprite screen_TV3;
    private bool repair;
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

    /// <summary>
    /// Reached through the ElectronicEffect override. repair is never cleared here, so every later
    /// click plays the channel sequence.
    /// </summary>
    public override void Callback()
    {
        this.repair = true;
    }

    private void OnClickSelfBtn()
    {
        this.ShowTV();
    }

    private void ShowTV()
    {
        if(this.repair)
        {
            this.screen.SetAlpha(0);
            // The sequence must be assigned before AppendTVSequence runs, because that method
            // returns null and adds nothing while _sequence is null.
            this._sequence = this.ResetSequence(this._sequence);
            this.AppendTVSequence(this.screen_TV1);
            this.AppendTVSequence(this.screen_TV2);
            this.AppendTVSequence(this.screen_white);
            this.AppendTVSequence(this.screen_TV3);
            this.AppendTVSequence(this.screen_white);
        }
        else
        {
            this.screen.SetAlpha(0);
            this._sequence = this.ResetSequence(this._sequence);
            this.AppendTVSequence(this.screen_white);
            this.AppendTVSequence(this.screen_white);
            this.AppendTVSequence(this.screen_white);
            this.AppendTVSequence(this.screen_white);
            this.AppendTVSequence(this.screen_white);
        }
    }
    
    /// <summary>
    /// One step swaps the sprite, then fades in for 0.3 s, holds for 0.3 s and fades out for 0.3 s.
    /// That makes 0.9 s per step and 4.5 s for five steps. The lambda captures this call's sprite,
    /// so each step shows its own.
    /// </summary>
    private Sequence AppendTVSequence(Sprite sprite)
    {
        if(this._sequence == null)
        {
            return null;
        }
        this._sequence.AppendCallback(() =>
        {
            this.screen.sprite = sprite;
        });
        this._sequence.Append(this.screen.DOFade(1, 0.3f));
        this._sequence.AppendInterval(0.3f);
        this._sequence.Append(this.screen.DOFade(0, 0.3f));
        return this._sequence;
    }

    private Sequence ResetSequence(Sequence sequence)
    {
        if(sequence != null)
        {
            sequence.Kill();
        }
        sequence = DOTween.Sequence();
        return sequence;
    }
}
