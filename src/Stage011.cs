/*
 * Runs a sliding-tile puzzle on a 5×5 grid of Grid cells, where each arrow button shifts one inner
 * row or column (index 1 to 3) by one cell and the end cell wraps around to the other side. A
 * click goes to OnBtnClick, which asks CheckCanMove whether the line may shift. If it may, Move
 * gathers the five cells, ChangeGridsState rotates their images and states, and CheckWin tests the
 * target cells. Every step reads the grids dictionary, which Init fills once from the five row
 * lists. The puzzle sits in a panel that opens and closes with tweens, and a win closes it and
 * hides its open button.
 */
using System.Collections.Generic;
using DG.Tweening;
using Escape.Core;
using level_11;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;
using Grid = level_11.Grid;

public class Stage011 : StageBase
{
    #region  Inspector Panel变量
    [SerializeField]
    private RectTransform miniGame;
    [SerializeField]
    private CanvasGroup miniGameGroup;
    [SerializeField]
    private Button MiniGameButton;
    [SerializeField]
    private Button CloseMiniButton;

    enum EMoveDir
    {
        Up, Down, Left, Right
    }

    /// <summary>
    /// Each list is one row, and the row number is the list's suffix. Every list needs at least
    /// five cells, because each shift reads indices 0 to 4.
    /// </summary>
    [SerializeField, Header("Grids")]
    private List<Grid> grids_4;
    [SerializeField] private List<Grid> grids_3;
    [SerializeField] private List<Grid> grids_2;
    [SerializeField] private List<Grid> grids_1;
    [SerializeField] private List<Grid> grids_0;
    [SerializeField, Header("Buttons")]
    private Button btn_up_1;
    [SerializeField] private Button btn_up_2;
    [SerializeField] private Button btn_up_3;
    [SerializeField] private Button btn_down_1;
    [SerializeField] private Button btn_down_2;
    
    [SerializeField] private Button btn_down_3;
    [SerializeField] private Button btn_left_1;
    [SerializeField] private Button btn_left_2;
    [SerializeField] private Button btn_left_3;
    [SerializeField] private Button btn_right_1;
    [SerializeField] private Button btn_right_2;
    [SerializeField] private Button btn_right_3;
    #endregion
    
    #region 其他变量

    /// <summary>
    /// Cells are keyed by (index in their row list, row number), so grids_2[3] sits at (3, 2). The
    /// keys hold whole-number floats, so a lookup with new Vector2(x, y) matches exactly, and a key
    /// that is not present throws KeyNotFoundException.
    /// </summary>
    private Dictionary< Vector2, Grid> grids;
    /// <summary>
    /// Set once the puzzle is solved and never cleared, so it blocks later button clicks and
    /// reopening the panel.
    /// </summary>
    private bool win = false;


    #endregion

    protected override void Awake()
    {
        base.Awake();
        Init();
    }

    private void Init()
    {
        AddEvents();
        // Dictionary.Add throws on a duplicate key, which cannot happen here because each list is
        // given its own row number.
        grids = new Dictionary<Vector2, Grid>();
        InitGrids(grids_0, 0);
        InitGrids(grids_1, 1);
        InitGrids(grids_2, 2);
        InitGrids(grids_3, 3);
        InitGrids(grids_4, 4);
    }

    private void OnDestroy()
    {
        RemoveEvents();
    }

    private void InitGrids(List<Grid> grids, int id_Y)
    {
        for (int i = 0; i < grids.Count; i++)
        {
            this.grids.Add(new Vector2(i, id_Y), grids[i]);
        }
    }

    private void AddEvents()
    {
        MiniGameButton.onClick.AddListener(OpenMiniGame);
        CloseMiniButton.onClick.AddListener(CloseMiniGame);
        
        btn_up_1.onClick.AddListener(() => OnBtnClick(EMoveDir.Down, 1));
        btn_up_2.onClick.AddListener(() => OnBtnClick(EMoveDir.Down, 2));
        btn_up_3.onClick.AddListener(() => OnBtnClick(EMoveDir.Down, 3));
        btn_down_1.onClick.AddListener(() => OnBtnClick(EMoveDir.Up, 1));
        btn_down_2.onClick.AddListener(() => OnBtnClick(EMoveDir.Up, 2));
        btn_down_3.onClick.AddListener(() => OnBtnClick(EMoveDir.Up, 3));
        btn_left_1.onClick.AddListener(() => OnBtnClick(EMoveDir.Right, 1));
        btn_left_2.onClick.AddListener(() => OnBtnClick(EMoveDir.Right, 2));
        btn_left_3.onClick.AddListener(() => OnBtnClick(EMoveDir.Right, 3));
        btn_right_1.onClick.AddListener(() => OnBtnClick(EMoveDir.Left, 1));
        btn_right_2.onClick.AddListener(() => OnBtnClick(EMoveDir.Left, 2));
        btn_right_3.onClick.AddListener(() => OnBtnClick(EMoveDir.Left, 3));
    }

    private void RemoveEvents()
    {
        MiniGameButton.onClick.RemoveAllListeners();
        CloseMiniButton.onClick.RemoveAllListeners();
        btn_up_1.onClick.RemoveAllListeners();
        btn_up_2.onClick.RemoveAllListeners();
        btn_up_3.onClick.RemoveAllListeners();
        btn_down_1.onClick.RemoveAllListeners();
        btn_down_2.onClick.RemoveAllListeners();
        btn_down_3.onClick.RemoveAllListeners();
        btn_left_1.onClick.RemoveAllListeners();
        btn_left_2.onClick.RemoveAllListeners();
        btn_left_3.onClick.RemoveAllListeners();
        btn_right_1.onClick.RemoveAllListeners();
        btn_right_2.onClick.RemoveAllListeners();
        btn_right_3.onClick.RemoveAllListeners();
    }

    #region Event Delegate Methods

    private void OnBtnClick(EMoveDir eMoveDir, int id)
    {
        if (win)
        {
            return;
        }
        // The click sound plays for every click before the win, even when CheckCanMove then
        // refuses the shift.
        SoundHelper.PlaySound("item_click_swoosh");
        if (CheckCanMove(eMoveDir, id))
        {
            Move(eMoveDir, id);
            // The win is checked only after a move that actually happened, and is handled 0.2 s
            // later. win is set at once, so clicks in the meantime are ignored.
            if (CheckWin())
            {
                win = true;
                Timer.Schedule(0.2f, () =>
                {
                    CloseMiniGame();
                    MiniGameButton.gameObject.SetActive(false);
                    Win();
                }, this);
            }
        }
    }
    #endregion
    
    #region Other Methods

    /// <summary>
    /// The first check looks at the cell whose content would wrap to the opposite end: (id, 4) for
    /// Up, (id, 0) for Down, (0, id) for Left and (4, id) for Right. The shift is refused if that
    /// cell holds a state declared after Blue in EGuideState, so only states up to Blue can wrap
    /// around.
    /// </summary>
    bool CheckCanMove(EMoveDir eMoveDir, int id)
    {
        switch (eMoveDir)
        {
            case EMoveDir.Up:
                if(grids[new Vector2(id, 4)].EGuideState > EGuideState.Blue)
                    return false;
                break;
            case EMoveDir.Down:
                if(grids[new Vector2(id, 0)].EGuideState > EGuideState.Blue)
                    return false;
                break;
            case EMoveDir.Left:
                if (grids[new Vector2(0, id)].EGuideState > EGuideState.Blue)
                    return false;
                break;
            case EMoveDir.Right:
                if (grids[new Vector2(4, id)].EGuideState > EGuideState.Blue)
                    return false;
                break;
        }
        // The second check refuses a column shift while any of its five cells holds WoodHor, and a
        // row shift while any holds WoodVer.
        switch (eMoveDir)
        {
            case EMoveDir.Up:
            case EMoveDir.Down:
                for (int i = 0; i < 5; i++)
                {
                    if(grids[new Vector2(id, i)].EGuideState == EGuideState.WoodHor)
                        return false;
                }
                break;
            case EMoveDir.Left:
            case EMoveDir.Right:
                for (int i = 0; i < 5; i++)
                {
                    if(grids[new Vector2(i, id)].EGuideState == EGuideState.WoodVer)
                        return false;
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Cells are gathered in increasing coordinate order (y for a column, x for a row), so list
    /// index 0 is the (id, 0) or (0, id) end. Up and Right rotate with dir -1, which moves content
    /// toward index 4, and Down and Left with dir 1, which moves it toward index 0.
    /// </summary>
    void Move(EMoveDir eMoveDir, int id)
    {
        List<Grid> thisGrids = new List<Grid>();
        switch (eMoveDir)
        {
            case EMoveDir.Up:
            case EMoveDir.Down:
                for (int i = 0; i < 5; i++)
                {
                    thisGrids.Add( grids[new Vector2(id, i)]);
                }
                break;
            case EMoveDir.Left:
            case EMoveDir.Right:
                for (int i = 0; i < 5; i++)
                {
                    thisGrids.Add(grids[new Vector2(i, id)]);
                }
                break;
        }

        switch (eMoveDir)
        {
            case EMoveDir.Up:
            case EMoveDir.Right:
                ChangeGridsState(thisGrids, -1);
                break;
            case EMoveDir.Down:
            case EMoveDir.Left:
                ChangeGridsState(thisGrids, 1);
                break;
        }
    }

    /// <summary>
    /// Rotates image and state by one place among the five cells. With dir 1, states [A,B,C,D,E]
    /// become [B,C,D,E,A]; with any other value they become [E,A,B,C,D]. Each cell that takes its
    /// neighbour's image calls Move to tween it into place.
    /// </summary>
    void ChangeGridsState(List<Grid> thisGrids, int dir)
    {
        if (dir == 1)
        {
            // The loop overwrites cell 0 first, so its image and state are parked in its
            // substitute fields and handed to cell 4 after the loop.
            thisGrids[0].substitute = thisGrids[0].target;
            thisGrids[0].substituteState = thisGrids[0].EGuideState;
            
            for (int i = 0; i < 4; i++)
            {
                thisGrids[i].target = thisGrids[i+1].target;
                thisGrids[i].EGuideState = thisGrids[i+1].EGuideState;
                thisGrids[i].Move();
            }
            
            thisGrids[4].target = thisGrids[0].substitute;
            // The parked fields are cleared so that they hold nothing between shifts.
            thisGrids[0].substitute = null;
            thisGrids[4].EGuideState = thisGrids[0].substituteState;
            thisGrids[0].substituteState = EGuideState.Null;
        }
        else
        {
            // Mirror of the branch above: cell 4 is overwritten first, so its content is parked
            // and then given to cell 0.
            thisGrids[4].substitute = thisGrids[4].target;
            thisGrids[4].substituteState = thisGrids[4].EGuideState;

            for (int i = 4; i > 0; i--)
            {
                thisGrids[i].target = thisGrids[i-1].target;
                thisGrids[i].EGuideState = thisGrids[i-1].EGuideState;
                thisGrids[i].Move();
            }

            thisGrids[0].target = thisGrids[4].substitute;
            thisGrids[4].substitute = null;
            thisGrids[0].EGuideState = thisGrids[4].substituteState;
            thisGrids[4].substituteState = EGuideState.Null;
        }
    }

    /// <summary>
    /// The puzzle is solved when row 4 reads Red, Yellow and Blue in columns 1, 2 and 3. No other
    /// cell is checked.
    /// </summary>
    bool CheckWin()
    {
        bool a = grids[new Vector2(1, 4)].EGuideState == EGuideState.Red;
        bool b = grids[new Vector2(2, 4)].EGuideState == EGuideState.Yellow;
        bool c = grids[new Vector2(3, 4)].EGuideState == EGuideState.Blue;
        return a && b && c;
    }
    
    /// <summary>
    /// Reopening is blocked after a win. The panel is activated, then tweens to full scale at the
    /// world origin and fades in over 0.5 s.
    /// </summary>
    void OpenMiniGame()
    {
        if (win)
        {
            return;
        }
        miniGame.gameObject.SetActive(true);
        miniGame.DOScale(Vector3.one, 0.5f);
        miniGame.transform.DOMove(Vector3.zero, 0.5f);
        miniGameGroup.DOFade(1, 0.5f);
    }
    
    /// <summary>
    /// Shrinks the panel toward the open button's position and fades it out over 0.5 s. The object
    /// stays active, so OpenMiniGame can tween it back.
    /// </summary>
    void CloseMiniGame()
    {
        miniGame.DOScale(Vector3.zero, 0.5f);
        miniGame.transform.DOMove(MiniGameButton.transform.position, 0.5f);
        miniGameGroup.DOFade(0, 0.5f);
    }
    #endregion
}
