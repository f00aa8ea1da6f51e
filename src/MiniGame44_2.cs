/*
 * Runs a rotating tile puzzle: a turn button rotates the board a quarter turn and moves the active
 * slot on to the next item, and only the active item reacts to clicks. Clicking a filled item
 * pushes its tile onto a two-cell stack, grid1 first and then grid2; clicking an empty item pops
 * the top cell back into it. After each pop lands, the first four items are compared with the
 * answer sprites, and a match either wins or plays the success move before closing.
 */
using System;
using Escape.Core;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame44_2 : MiniGame
{
    [SerializeField] private List<MiniGame44_2Item> items;
    [SerializeField] private RectTransform rect;
    [SerializeField] private Grid grid1,grid2;
    [SerializeField] private Button turnBtn;
    [SerializeField] private List<Sprite> answers;

    [SerializeField] private bool isWin = true;

    private int currentIndex;
    private bool isMove;
    
    private Sequence _sequence;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Killing the sequence keeps its completion callback from running after the object is
        // gone.
        _sequence?.Kill();
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();

        foreach (var item in items)
        {
            item.Init(() => OnClickItem(item));
        }
        turnBtn.onClick.AddListener(OnClickTurnBtn);
    }


    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        turnBtn.onClick.RemoveAllListeners();
    }

    private void OnClickTurnBtn()
    {
        if(isMove) return;
        // The index wraps over the item count; with 4 items it runs 0, 1, 2, 3, 0, and the board
        // angle is -90 times the index.
        currentIndex = (currentIndex + 1) % items.Count;
        _sequence = ResetSequence(_sequence);
        _sequence.Append(rect.DORotate(Vector3.forward * -90 * currentIndex, 0.3f));
    }

    private void OnClickItem(MiniGame44_2Item item)
    {
        // Ignores items that are not active; a filled item cannot push while grid2 is taken, and
        // an empty item cannot pop while grid1 is empty.
        if(!items.Contains(item) || items.IndexOf(item) != currentIndex) return;
        if(item.target != null && grid2.target != null) return;
        if(item.target == null && grid1.target == null) return;
        if (item.target == null)
        {
            OutGrid(item);
        }
        else
        {
            PushGrid(item);
        }
    }

    private void PushGrid(MiniGame44_2Item item)
    {
        if (grid1.target == null)
        {
            grid1.target = item.target;
            DoPushGrid(grid1);
        }
        else
        {
            grid2.target = item.target;
            DoPushGrid(grid2);
        }
        item.target = null;
    }
    
    private void OutGrid(MiniGame44_2Item item)
    {
        // grid2 is the top of the stack, so it is emptied before grid1.
        if (grid2.target != null)
        {
            item.target = grid2.target;
            grid2.target = null;
        }
        else
        {
            item.target = grid1.target;
            grid1.target = null;
        }
        DoOutGrid(item);
    }
    
    private void DoPushGrid(Grid grid)
    {
        isMove = true;
        _sequence = ResetSequence(_sequence);
        // The tile is reparented only after the move ends, and isMove blocks turning until then.
        _sequence.Append(grid.target.transform.DOMove(grid.rect.transform.position, 0.3f));
        _sequence.OnComplete(() =>
        {
            isMove = false;
            grid.target.transform.SetParent(grid.rect);
        });
    }
    
    private void DoOutGrid(MiniGame44_2Item item)
    {
        isMove = true;
        _sequence = ResetSequence(_sequence);
        _sequence.Append(item.target.transform.DOMove(item.rect.transform.position, 0.3f));
        _sequence.OnComplete(() =>
        {
            isMove = false;
            item.target.transform.SetParent(item.rect);
            if (CheckSucceed())
            {
                if(isWin) Win();
                else PlaySuccessAnim();
                Close();
            }
        });
    }

    private bool CheckSucceed()
    {
        // Every item must hold a tile, and then items 0 to 3 must show answers 0 to 3 in order, so
        // both lists need at least four entries.
        var emptyItems = items.FindAll(x => x.target == null);
        if (emptyItems.IsNullOrEmpty())
        {
            var value1 = items[0].target.sprite == answers[0];
            var value2 = items[1].target.sprite == answers[1];
            var value3 = items[2].target.sprite == answers[2];
            var value4 = items[3].target.sprite == answers[3];
            return value1 && value2 && value3 && value4;
        }
        return false;
    }

    private void PlaySuccessAnim()
    {
        openBtn.interactable = false;
        Timer.Schedule(0.4f,() =>
        {
            openBtn.transform.DOLocalMoveY(openBtn.transform.localPosition.y + 150, 0.45f);
        },this);
    }
    
    [Serializable]
    public class Grid
    {
        public RectTransform rect;
        public Image target;
    }
}
