/*
 * Runs a dial puzzle. The right and left buttons turn a lock dial 45° one way or the other and
 * record 0 or 1 in a rolling history that holds as many presses as the answer has digits. After
 * each press the history is compared with the answer string. On a match, the mini game closes and
 * the safe door fades out and is hidden.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame80_2 : MiniGame
{
    [SerializeField] private Button rightBtn, leftBtn;
    [SerializeField] private RectTransform rotateRect;

    [SerializeField] private CanvasGroup safeBoxDoorGroup;

    private int changeAnglePerClick = 45;
    private string answer = "0001101";


    /// <summary>
    /// Holds at most answer.Length ids; the oldest is dropped before each new one is added.
    /// </summary>
    List<int> clickedList;
    bool isWin = false;


    private int targetAngle = 0;
    private int currentIndex = 0;

    Sequence codeLockAnim;

    public override void Init()
    {
        base.Init();
        clickedList = new List<int>();
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        rightBtn.onClick.AddListener(() => { OnBtnClick(0); });
        leftBtn.onClick.AddListener(() => { OnBtnClick(1); });
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        rightBtn.onClick.RemoveAllListeners();
        leftBtn.onClick.RemoveAllListeners();
    }

    void OnBtnClick(int id)
    {
        // Presses after the puzzle is solved are ignored.
        if (isWin) return;
        // Makes the list a sliding window, so presses made before the correct run do not block a
        // match.
        if (clickedList.Count >= answer.Length)
        {
            clickedList.RemoveAt(0);
        }

        switch (id)
        {
            case 0:
                targetAngle -= changeAnglePerClick;
                // Keeps the angle within -315..315; for example, at -315 a right press gives -360,
                // which wraps to 0.
                if (targetAngle <= -360)
                {
                    targetAngle += 360;
                }
                break;
            case 1:
                targetAngle += changeAnglePerClick;
                // For example, 315 + 45 = 360, which wraps to 0.
                if (targetAngle >= 360)
                {
                    targetAngle -= 360;
                }
                break;
        }
        DoRotateAnim();
        clickedList.Add(id);
        CheckAnswer();
    }

    void DoRotateAnim()
    {
        // Killing the previous tween lets rapid presses head straight for the newest angle.
        codeLockAnim?.Kill();
        codeLockAnim = DOTween.Sequence();
        codeLockAnim.Append(rotateRect.DORotate(new Vector3(0f, 0f, targetAngle), 0.25f).SetEase(Ease.InOutSine));
    }

    void CheckAnswer()
    {
        var sb = new System.Text.StringBuilder();
        // Ids 0 and 1 append as single digits, so the string compares directly with answer.
        foreach (int id in clickedList)
        {
            sb.Append(id);
        }
        if (sb.ToString().Equals(answer))
        {
            isWin = true;
            Win();
        }
    }

    void Win()
    {
        var sq = DOTween.Sequence();
        // Close runs first; the door fade starts 0.55 s later.
        sq.AppendCallback(Close);
        sq.AppendInterval(0.55f);
        sq.Append(safeBoxDoorGroup.DOFade(0f, 0.35f));
        sq.OnComplete(() =>
        {
            safeBoxDoorGroup.gameObject.SetActive(false);
        });
    }
}
