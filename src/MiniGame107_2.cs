/*
 * Runs a mini game with three horizontal strips, each scrolled one cell at a time by its own left
 * and right buttons and clamped to seven positions; reset returns all three strips to the start.
 * Init captures the start x and the cell width, and every move then targets startX minus index
 * times width. Each strip keeps its own tween sequence, which is killed before a new one starts so
 * rapid clicks don't stack.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame107_2 : MiniGame
{
    [SerializeField]
    private RectTransform grid;
    [SerializeField]
    private RectTransform grids1;
    [SerializeField]
    private RectTransform grids2;
    [SerializeField]
    private RectTransform grids3;
    [SerializeField]
    private Button rightButton1;
    [SerializeField]
    private Button rightButton2;
    [SerializeField]
    private Button rightButton3;
    [SerializeField]
    private Button leftButton1;
    [SerializeField]
    private Button leftButton2;
    [SerializeField]
    private Button leftButton3;
    [SerializeField]
    private Button resetButton;

    /// <summary>
    /// Set in Init from grids1 only; all three strips share this start x.
    /// </summary>
    private float gridsStartPosX;
    /// <summary>
    /// Cell width, taken from the grid template in Init.
    /// </summary>
    private float gridWidth;

    /// <summary>
    /// Seven cells, so the indices run 0..6.
    /// </summary>
    private int gridMaxCount = 7;

    private int grids1CurrIndex = 0;
    private int grids2CurrIndex = 0;
    private int grids3CurrIndex = 0;

    /// <summary>
    /// One sequence per strip, kept so that strip's running tween can be killed on the next click.
    /// </summary>
    private Sequence grids1AnimSeq;
    private Sequence grids2AnimSeq;
    private Sequence grids3AnimSeq;

    public override void Init()
    {
        base.Init();
        // Init must run before any click; otherwise the start x and width stay 0 and every move
        // targets x = 0.
        gridsStartPosX = grids1.anchoredPosition.x;
        gridWidth = grid.rect.width;
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        // The handlers are lambdas that can't be removed one by one, which is why RemoveGameEvents
        // clears every listener on each button.
        rightButton1.onClick.AddListener(() => { OnRightClick(1); });
        rightButton2.onClick.AddListener(() => { OnRightClick(2); });
        rightButton3.onClick.AddListener(() => { OnRightClick(3); });
        leftButton1.onClick.AddListener(() => { OnLeftClick(1); });
        leftButton2.onClick.AddListener(() => { OnLeftClick(2); });
        leftButton3.onClick.AddListener(() => { OnLeftClick(3); });
        resetButton.onClick.AddListener(OnResetButtonClick);
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        rightButton1.onClick.RemoveAllListeners();
        rightButton2.onClick.RemoveAllListeners();
        rightButton3.onClick.RemoveAllListeners();
        leftButton1.onClick.RemoveAllListeners();
        leftButton2.onClick.RemoveAllListeners();
        leftButton3.onClick.RemoveAllListeners();
        resetButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// A left click raises the strip's index, capped at 6, which shifts the strip left. For
    /// example, with start 0 and width 100, index 3 targets x = -300.
    /// </summary>
    private void OnLeftClick(int gridsNum)
    {
        switch (gridsNum)
        {
            case 1:
                grids1CurrIndex = grids1CurrIndex >= gridMaxCount - 1 ? gridMaxCount - 1 : grids1CurrIndex + 1;
                // Killing the previous sequence keeps two tweens from fighting over
                // anchoredPosition; the new tween starts from the current, possibly mid-move,
                // position.
                grids1AnimSeq?.Kill();
                grids1AnimSeq = DOTween.Sequence();
                // Eases in over 0.35 s toward the absolute cell position, so repeated clicks can't
                // drift.
                grids1AnimSeq.Append(grids1.DOAnchorPosX((gridsStartPosX - grids1CurrIndex * gridWidth), 0.35f).SetEase(Ease.InSine));
                break;
            case 2:
                grids2CurrIndex = grids2CurrIndex >= gridMaxCount - 1 ? gridMaxCount - 1 : grids2CurrIndex + 1;
                grids2AnimSeq?.Kill();
                grids2AnimSeq = DOTween.Sequence();
                grids2AnimSeq.Append(grids2.DOAnchorPosX((gridsStartPosX - grids2CurrIndex * gridWidth), 0.35f).SetEase(Ease.InSine));
                break;
            case 3:
                grids3CurrIndex = grids3CurrIndex >= gridMaxCount - 1 ? gridMaxCount - 1 : grids3CurrIndex + 1;
                grids3AnimSeq?.Kill();
                grids3AnimSeq = DOTween.Sequence();
                grids3AnimSeq.Append(grids3.DOAnchorPosX((gridsStartPosX - grids3CurrIndex * gridWidth), 0.35f).SetEase(Ease.InSine));
                break;
            // Any strip number other than 1 to 3 is ignored.
            default:
                break;
        }
    }

    /// <summary>
    /// A right click lowers the index, floored at 0, which moves the strip back right toward its
    /// start.
    /// </summary>
    private void OnRightClick(int gridsNum)
    {
        switch (gridsNum)
        {
            case 1:
                grids1CurrIndex = grids1CurrIndex <= 0 ? 0 : grids1CurrIndex - 1;
                grids1AnimSeq?.Kill();
                grids1AnimSeq = DOTween.Sequence();
                grids1AnimSeq.Append(grids1.DOAnchorPosX((gridsStartPosX - grids1CurrIndex * gridWidth), 0.35f).SetEase(Ease.InSine));
                break;
            case 2:
                grids2CurrIndex = grids2CurrIndex <= 0 ? 0 : grids2CurrIndex - 1;
                grids2AnimSeq?.Kill();
                grids2AnimSeq = DOTween.Sequence();
                grids2AnimSeq.Append(grids2.DOAnchorPosX((gridsStartPosX - grids2CurrIndex * gridWidth), 0.35f).SetEase(Ease.InSine));
                break;
            case 3:
                grids3CurrIndex = grids3CurrIndex <= 0 ? 0 : grids3CurrIndex - 1;
                grids3AnimSeq?.Kill();
                grids3AnimSeq = DOTween.Sequence();
                grids3AnimSeq.Append(grids3.DOAnchorPosX((gridsStartPosX - grids3CurrIndex * gridWidth), 0.35f).SetEase(Ease.InSine));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets all three indices to 0 and tweens each strip back to the start x, killing any tween
    /// still running.
    /// </summary>
    private void OnResetButtonClick()
    {
        grids1CurrIndex = 0;
        grids1AnimSeq?.Kill();
        grids1AnimSeq = DOTween.Sequence();
        grids1AnimSeq.Append(grids1.DOAnchorPosX((gridsStartPosX - grids1CurrIndex * gridWidth), 0.35f).SetEase(Ease.InSine));
        grids2CurrIndex = 0;
        grids2AnimSeq?.Kill();
        grids2AnimSeq = DOTween.Sequence();
        grids2AnimSeq.Append(grids2.DOAnchorPosX((gridsStartPosX - grids2CurrIndex * gridWidth), 0.35f).SetEase(Ease.InSine));
        grids3CurrIndex = 0;
        grids3AnimSeq?.Kill();
        grids3AnimSeq = DOTween.Sequence();
        grids3AnimSeq.Append(grids3.DOAnchorPosX((gridsStartPosX - grids3CurrIndex * gridWidth), 0.35f).SetEase(Ease.InSine));
    }
}
