/*
 * Lever that flips the static moveRight flag MiniGame35_1 reads to decide which way its claw may
 * travel; being static, the flag is shared by every instance and keeps its value between openings.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame35_2 : MiniGame
{
    [SerializeField]
    private Button turnButton;

    [SerializeField]
    private Image handle;
    [SerializeField]
    private Image leftArrow;
    [SerializeField]
    private Image rightArrow;

    /// <summary>
    /// Starts true, so at first the claw may only stay or move to higher columns.
    /// </summary>
    public static bool moveRight = true;

    private Sequence _sequence;
    public override void Init()
    {
        base.Init();
        leftArrow.gameObject.SetActive(!moveRight);
        rightArrow.gameObject.SetActive(moveRight);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _sequence?.Kill();
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        turnButton.onClick.AddListener(TurnDir);
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        turnButton.onClick.RemoveAllListeners();
    }

    private void TurnDir()
    {
        moveRight = !moveRight;
        leftArrow.gameObject.SetActive(false);
        rightArrow.gameObject.SetActive(false);

        // The handle swings through 0° to -90° when right is chosen and to +90° when left; both
        // arrows stay hidden until the turn ends, then the new direction shows.
        int direction = moveRight ? -1 : 1;
        _sequence = ResetSequence(_sequence);
        _sequence.Append(handle.rectTransform.DORotate(Vector3.forward, .2f).SetEase(Ease.Linear));
        _sequence.Append(handle.rectTransform.DORotate(Vector3.forward * 90 * direction, .2f).SetEase(Ease.Linear));
        _sequence.AppendCallback(() =>
        {
            leftArrow.gameObject.SetActive(!moveRight);
            rightArrow.gameObject.SetActive(moveRight);
        });
    }
}
