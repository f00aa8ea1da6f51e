/*
 * Runs a key-toggle puzzle. Each key forwards its click here, the key then changes its own state,
 * and the states of all keys are concatenated in list order and compared with the password string.
 * A match stops further input, closes the mini game and slides the safe door up.
 */
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame84_2 : MiniGame
{
    [SerializeField] List<MiniGame84_2_Key> keyList;
    [SerializeField] RectTransform safeBoxDoorRect;

    private string password_KeyState = "010110001";
    private bool isSuccess;

    public override void Init()
    {
        base.Init();
        for (int i = 0; i < keyList.Count; i++)
        {
            keyList[i].Init(i, OnKeyClick);
        }
    }

    void OnKeyClick(MiniGame84_2_Key keyItem)
    {
        if (isSuccess) return;
        // Keys change state only through this call, so the isSuccess guard freezes every key once
        // the puzzle is solved.
        keyItem.OnTriggerBtn();
        CheckWin();
    }

    void CheckWin()
    {
        var sb = new StringBuilder();
        foreach (var item in keyList)
        {
            sb.Append(item.CurState);
        }
        if (sb.ToString().Equals(password_KeyState))
        {
            isSuccess = true;
            Win();
        }
    }

    void Win()
    {
        var sq = DOTween.Sequence();
        sq.AppendInterval(0.25f);
        sq.AppendCallback(Close);
        sq.AppendInterval(0.55f);
        // The target is the anchored Y plus 552.5, read when Win runs.
        sq.Append(safeBoxDoorRect.DOLocalMoveY(safeBoxDoorRect.anchoredPosition.y + 552.5f, 0.65f).SetEase(Ease.InSine));
    }
}
