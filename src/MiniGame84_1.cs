/*
 * Runs a rotation puzzle. Each item turns a quarter step when clicked and reports back here. The
 * items' direction indices are concatenated in list order and compared with the password. On a
 * match, every item is locked, the items scale down, the mini game closes and the wall picture
 * slides right. Separate buttons open and close the view that holds the items by scaling it
 * between 0 and 1.
 */
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Escape.Core;
using UnityEngine;

public class MiniGame84_1 : MiniGame
{
    [SerializeField] List<MiniGame84_1_RotateItem> roteItemList;
    [SerializeField] RectTransform picOnWallRect;
    [SerializeField] RectTransform rotateViewRect;
    [SerializeField] UnityEngine.UI.Button rotateViewOpenBtn;
    [SerializeField] UnityEngine.UI.Button rotateViewCLoseBtn;
    bool isSuccess = false;
    private string passwordDirect = "0132";
    private Sequence rotateViewAnimSeq;

    public override void Init()
    {
        base.Init();
        for (int i = 0; i < roteItemList.Count; i++)
        {
            // Each item gets its list index, 4 clicks per full turn (90° each) and CheckWin as its
            // callback.
            roteItemList[i].Init(i, 4, CheckWin);
        }
    }

    void CheckWin(int id)
    {
        if (isSuccess) return;
        var sb = new StringBuilder();
        foreach (var item in roteItemList)
        {
            // With four positions each index is one digit from 0 to 3, so, for example, indices
            // 2,0,1,3 give "2013".
            sb.Append(item.CurDirectIndex);
        }

        if (sb.ToString().Equals(passwordDirect))
        {
            Win();
            isSuccess = true;
            foreach (var item in roteItemList)
            {
                // Flagging each item stops further clicks from turning it.
                item.isSuccess = true;
            }
        }
    }

    void Win()
    {
        var sq = DOTween.Sequence();
        sq.AppendInterval(0.55f);
        foreach (var item in roteItemList)
        {
            // Join attaches these scale tweens to the first interval, so they run alongside it
            // rather than after it.
            sq.Join(item.SelfRect.DOScale(0.85f, 0.45f).SetEase(Ease.OutBack));
        }
        sq.AppendInterval(0.25f);
        sq.AppendCallback(Close);
        sq.AppendInterval(0.55f);
        // The target is the anchored X plus 256, read when Win is called, not when the tween
        // starts.
        sq.Append(picOnWallRect.DOLocalMoveX(picOnWallRect.anchoredPosition.x + 256f, 0.65f).SetEase(Ease.InSine));

    }

    void OpenRotateView()
    {
        // Killing the running tween lets open and close interrupt each other mid-scale.
        rotateViewAnimSeq?.Kill();
        rotateViewAnimSeq = DOTween.Sequence();
        rotateViewAnimSeq.Append(rotateViewRect.DOScale(1f, 0.45f).SetEase(Ease.InSine));
    }

    void CloseRotateView()
    {
        rotateViewAnimSeq?.Kill();
        rotateViewAnimSeq = DOTween.Sequence();
        rotateViewAnimSeq.Append(rotateViewRect.DOScale(0f, 0.45f).SetEase(Ease.OutSine));
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        rotateViewOpenBtn.onClick.AddListener(OpenRotateView);
        rotateViewCLoseBtn.onClick.AddListener(CloseRotateView);
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        rotateViewOpenBtn.onClick.RemoveAllListeners();
        rotateViewCLoseBtn.onClick.RemoveAllListeners();
    }
}
