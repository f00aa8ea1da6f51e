/*
 * Runs a seven-cell sliding puzzle in which three pieces of one kind face three of the other
 * across a single empty cell. A tap moves a piece into the empty cell if that cell lies within two
 * cells in the piece's own direction. Reset builds the grid dictionary and sprites, and
 * OnClickGridBtn checks the move. ChangeValue swaps the two cells and closes the game once the two
 * sides have traded places.
 */
using System;
using System.Collections.Generic;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame38_3 : MiniGame
{
    [SerializeField] private Button resetBtn;
    [SerializeField] private List<Button> gridBtn;
    [SerializeField] private List<Image> gridImages;
    [SerializeField] private GameObject cabinetOpen;
    [SerializeField] private List<Sprite> sprites;
    /// <summary>
    /// Keyed by cell index 0..6, matching positions in gridBtn and gridImages; every Reset builds a
    /// new one.
    /// </summary>
    private Dictionary<int, Grid> grids;
    class Grid
    {
        public Image show;
        public int state; // 0：空位 1、-1：两种棋子
    }

    public override void Init()
    {
        base.Init();
        Reset();
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        resetBtn.onClick.AddListener(Reset);
        foreach (Button btn in gridBtn)
        {
            btn.onClick.AddListener(() => { OnClickGridBtn(btn); });
        }
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        resetBtn.onClick.RemoveAllListeners();
        foreach (Button btn in gridBtn)
        {
            btn.onClick.RemoveAllListeners();
        }
    }

    public void OnClickGridBtn(Button btn)
    {
        int index = gridBtn.IndexOf(btn);
        // Reset leaves exactly one cell with state 0 and swaps keep that count, so this finds the
        // empty cell.
        var curGrid = CollectionHelper.Find(grids, x => x.state == 0);
        if (index == curGrid.Value.Key) return;
        if (curGrid.Value.Key > index + 2 || curGrid.Value.Key < index - 2) return; //不超过间隔2
        // A -1 piece only moves to a higher index and a +1 piece only to a lower one. For example,
        // with 3 empty, tapping 2 (-1) swaps and leaves 2 empty; then tapping 4 (+1, distance 2)
        // jumps into it.
        if (grids[index].state < 0 && curGrid.Value.Key > index || grids[index].state > 0 && curGrid.Value.Key < index)
        {
            ChangeValue(index, curGrid.Value.Key);
        }

        CheckWin();
    }

    private void ChangeValue(int index1, int index2)
    {
        //交换State
        int state = grids[index1].state;
        grids[index1].state = grids[index2].state;
        grids[index2].state = state;
        //交换贴图
        Sprite sprite = grids[index1].show.sprite;
        grids[index1].show.sprite = grids[index2].show.sprite;
        grids[index2].show.sprite = sprite;
        if (CheckWin())
        {
            Destroy(openBtn);
            cabinetOpen.SetActive(true);
            Close();
        }
    }

    /// <summary>
    /// Also bound to resetBtn; sprites[2] marks -1 pieces, sprites[1] the empty cell and sprites[0]
    /// the +1 pieces.
    /// </summary>
    private void Reset()
    {
        grids = new Dictionary<int, Grid>();
        grids.Add(0, new Grid { show = gridImages[0], state = -1 });
        grids.Add(1, new Grid { show = gridImages[1], state = -1 });
        grids.Add(2, new Grid { show = gridImages[2], state = -1 });
        grids.Add(3, new Grid { show = gridImages[3], state = 0 });
        grids.Add(4, new Grid { show = gridImages[4], state = 1 });
        grids.Add(5, new Grid { show = gridImages[5], state = 1 });
        grids.Add(6, new Grid { show = gridImages[6], state = 1 });
        gridImages[0].sprite = sprites[2];
        gridImages[1].sprite = sprites[2];
        gridImages[2].sprite = sprites[2];
        gridImages[3].sprite = sprites[1];
        gridImages[4].sprite = sprites[0];
        gridImages[5].sprite = sprites[0];
        gridImages[6].sprite = sprites[0];
    }

    private bool CheckWin()
    {
        bool i = grids[0].state == 1;
        bool i1 = grids[1].state == 1;
        bool i2 = grids[2].state == 1;
        bool i3 = grids[3].state == 0;
        bool i4 = grids[4].state == -1;
        bool i5 = grids[5].state == -1;
        bool i6 = grids[6].state == -1;
        return i && i1 && i2 && i3 && i4 && i5 && i6;
    }

}
