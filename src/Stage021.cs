/*
 * Runs level 21's four mini-game panels, each opened and closed by button listeners that Awake
 * adds and OnDestroy removes. OpenRect and CloseRect animate a panel between full size at the
 * world origin and scale zero over its open button, and they fade the matching CanvasGroup. Game 2
 * is a toggle puzzle solved by selecting exactly the right buttons. Game 4 is a three-digit lock
 * checked against passWord, which L21_Scales also reads to angle its pointer. Game 1 links two
 * fluorescence triggers, and game 3 only opens and closes.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 21关
/// 各个小游戏逻辑都在第21关里处理
/// </summary>
public class Stage021 : StageBase
{
    [Header("miniGame_1")] 
    [SerializeField] private Button game1_OpenBtn;
    [SerializeField] private Button game1_CloseBtn;
    [SerializeField] private RectTransform game1_Rect;
    [SerializeField] private CanvasGroup myGroup_1;
    [SerializeField] private FluorescenceTrigger game1_OpenBtn_GridTrigger;
    [SerializeField] private FluorescenceTrigger fish_pic_GridTrigger;
    
    [Header("miniGame_2")]
    [SerializeField] private Button game2_OpenBtn;
    [SerializeField] private Button game2_CloseBtn;
    [SerializeField] private RectTransform game2_Rect;
    [SerializeField] private CanvasGroup myGroup_2;
    [SerializeField] private List<Button> game2_btns;
    /// <summary>
    /// Indexes into game2_btns that must be selected, in any order, with no others.
    /// </summary>
    private List<int> correctAnswer = new List<int>()
    {
        1,9,13,16,22
    };
    /// <summary>
    /// Indexes of the currently selected buttons; the list is created in AddGame2Events, so clicks
    /// rely on Awake having run.
    /// </summary>
    private List<int> currentAnswer;

    [Header("miniGame_3")] 
    [SerializeField] private Button game3_OpenBtn;
    [SerializeField] private Button game3_CloseBtn;
    [SerializeField] private RectTransform game3_Rect;
    [SerializeField] private CanvasGroup myGroup_3;
    
    
    [Header("miniGame_4")] 
    [SerializeField] private Button game4_OpenBtn;
    [SerializeField] private Button game4_CloseBtn;
    [SerializeField] private RectTransform game4_Rect;
    [SerializeField] private CanvasGroup myGroup_4;
    [SerializeField] private Button button_x;
    [SerializeField] private Button button_y;
    [SerializeField] private Button button_z;
    [SerializeField] private Text text_x;
    [SerializeField] private Text text_y;
    [SerializeField] private Text text_z;
    
    //指针密码
    public static readonly Vector3 passWord = new Vector3(4,9,5);
    
    
    //道具合并对象
    public enum EElement
    {
        Scales = 1,
        IronBall = 2,
        Pointer = 3,
    }

    protected override void Awake()
    {
        base.Awake();
        AddEvents();
    }

    private void OnDestroy()
    {
        RemoveEvents();
    }

    /// <summary>
    /// 添加事件监听
    /// </summary>
    private void AddEvents()
    {
        AddGame1Events();
        AddGame2Events();
        AddGame3Events();
        AddGame4Events();
    }

    /// <summary>
    /// 移除事件监听
    /// </summary>
    private void RemoveEvents()
    {
        RemoveGame1Events();
        RemoveGame2Events();
        RemoveGame3Events();
        RemoveGame4Events();
    }

    /// <summary>
    /// 添加小游戏1事件
    /// </summary>
    private void AddGame1Events()
    {
        // The two triggers' callbacks activate each other's object, so completing one reveals the
        // other.
        game1_OpenBtn_GridTrigger.callBack = () =>
        { fish_pic_GridTrigger.gameObject.SetActive(true);};
        fish_pic_GridTrigger.callBack = ()=>
        { game1_OpenBtn_GridTrigger.gameObject.SetActive(true);};
        game1_OpenBtn.onClick.AddListener(() =>
        {
            OpenRect(game1_Rect, myGroup_1);
        });
        game1_CloseBtn.onClick.AddListener(() =>
        {
            CloseRect(game1_Rect, game1_OpenBtn.GetComponent<RectTransform>(), myGroup_1);
        });
    }

    /// <summary>
    /// 移除小游戏1事件
    /// </summary>
    private void RemoveGame1Events()
    {
        game1_OpenBtn.onClick.RemoveAllListeners();
        game1_CloseBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 添加小游戏2事件
    /// </summary>
    private void AddGame2Events()
    {
        game2_OpenBtn.onClick.AddListener(() =>
        {
            OpenRect(game2_Rect, myGroup_2);
        });
        game2_CloseBtn.onClick.AddListener(() =>
        {
            CloseRect(game2_Rect, game2_OpenBtn.GetComponent<RectTransform>(), myGroup_2);
        });
        currentAnswer = new List<int>();

        // Each listener captures its own btn, because C# gives every foreach iteration a fresh
        // variable.
        foreach (var btn in game2_btns)
        {
            btn.onClick.AddListener(() =>
            {
                OnButtonClick(btn);
            });
        }
    }

    /// <summary>
    /// 移除小游戏2事件
    /// </summary>
    private void RemoveGame2Events()
    {
        // RemoveAllListeners clears the runtime listeners added in AddGame2Events, including each
        // game 2 button's toggle.
        game2_OpenBtn.onClick.RemoveAllListeners();
        game2_CloseBtn.onClick.RemoveAllListeners();
        foreach (var btn in game2_btns)
        {
            btn.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// 按钮点击
    /// </summary>
    /// <param name="btn"></param>
    private void OnButtonClick(Button btn)
    {
        SoundHelper.PlaySound("item_click_hard");
        // The index is the button's position in game2_btns, the same numbering correctAnswer uses.
        int index = game2_btns.IndexOf(btn);
        // Clicks toggle: a selected button returns to full scale and leaves the answer, and an
        // unselected one shrinks to 0.8 and joins it; clicking button 9 twice leaves it
        // unselected.
        if (currentAnswer.Contains(index))
        {
            btn.transform.localScale = Vector3.one;
            currentAnswer.Remove(index);
        }
        else
        {
            btn.transform.localScale = Vector3.one * 0.8f;
            currentAnswer.Add(index);
        }

        // The answer is checked after every click, so the puzzle closes the moment the selection
        // matches.
        if (CheckAnswer())
        {
            CloseRect(game2_Rect, game2_OpenBtn.GetComponent<RectTransform>(), myGroup_2);
            // Hiding the open button stops the solved puzzle from being reopened.
            game2_OpenBtn.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// 检查答案
    /// </summary>
    /// <returns></returns>
    private bool CheckAnswer()
    {
        // Sorting makes order irrelevant; SequenceEqual then also needs the same count, so an
        // extra selection such as 1, 2, 9, 13, 16, 22 fails.
        currentAnswer.Sort();
        correctAnswer.Sort();
        return currentAnswer.SequenceEqual(correctAnswer);
    }

    /// <summary>
    /// 添加小游戏3事件
    /// </summary>
    private void AddGame3Events()
    {
        game3_OpenBtn.onClick.AddListener(() =>
        {
            OpenRect(game3_Rect, myGroup_3);
        });
        game3_CloseBtn.onClick.AddListener(() =>
        {
            CloseRect(game3_Rect, game3_OpenBtn.GetComponent<RectTransform>(), myGroup_3);
        });
    }

    /// <summary>
    /// 移除小游戏3事件
    /// </summary>
    private void RemoveGame3Events()
    {
        game3_OpenBtn.onClick.RemoveAllListeners();
        game3_CloseBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 添加小游戏4事件
    /// </summary>
    private void AddGame4Events()
    {
        game4_OpenBtn.onClick.AddListener(() =>
        {
            OpenRect(game4_Rect, myGroup_4);
        });
        game4_CloseBtn.onClick.AddListener(() =>
        {
            CloseRect(game4_Rect, game4_OpenBtn.GetComponent<RectTransform>(), myGroup_4);
        });

        button_x.onClick.AddListener(() =>
        {
            OnGame4BtnClick(text_x);
        });
        button_y.onClick.AddListener(() =>
        {
            OnGame4BtnClick(text_y);
        });
        button_z.onClick.AddListener(() =>
        {
            OnGame4BtnClick(text_z);
        });
    }

    /// <summary>
    /// 移除小游戏4事件
    /// </summary>
    private void RemoveGame4Events()
    {
        game4_OpenBtn.onClick.RemoveAllListeners();
        game4_CloseBtn.onClick.RemoveAllListeners();
        button_x.onClick.RemoveAllListeners();
        button_y.onClick.RemoveAllListeners();
        button_z.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 按钮点击响应
    /// </summary>
    /// <param name="text"></param>
    private void OnGame4BtnClick(Text text)
    {
        SoundHelper.PlaySound("item_click_hard");
        // Each label must hold an integer or int.Parse throws; the digit steps up and wraps, so 9
        // becomes 0.
        int digit = int.Parse(text.text);
        text.text = ((digit + 1) % 10).ToString();
        // As in game 2, the lock is checked after each press, so Win runs as soon as the labels
        // read 4, 9, 5.
        if (CheckWin())
        {
            CloseRect(game4_Rect, game4_OpenBtn.GetComponent<RectTransform>(), myGroup_4);
            Win();
        }
    }

    /// <summary>
    /// 检测密码
    /// </summary>
    /// <returns></returns>
    private bool CheckWin()
    {
        int x = int.Parse(text_x.text);
        int y = int.Parse(text_y.text);
        int z = int.Parse(text_z.text);
        // passWord holds floats; the small whole digits compare exactly against the parsed ints.
        return x == passWord.x && y == passWord.y && z == passWord.z;
    }
    
    /// <summary>
    /// 游戏界面动画打开
    /// </summary>
    /// <param name="rect">游戏界面</param>
    /// <param name="group">组件,处理背景界面</param>
    private void OpenRect(RectTransform rect, CanvasGroup group)
    {
        // DOMove targets world position (0,0,0), and all three tweens run in parallel for 0.5
        // seconds.
        rect.gameObject.SetActive(true);
        rect.DOScale(1f, 0.5f);
        rect.DOMove(Vector3.zero, 0.5f);
        group.DOFade(1f, 0.5f);
    }
    
    /// <summary>
    /// 游戏界面动画关闭
    /// </summary>
    /// <param name="rect"> 游戏界面</param>
    /// <param name="endRect">结束动画坐标</param>
    /// <param name="group">组件,处理背景界面</param>
    private void CloseRect(RectTransform rect ,RectTransform endRect, CanvasGroup group)
    {
        // The panel shrinks to zero over 0.3 seconds while flying to endRect, the open button, and
        // it stays active so OpenRect can tween it back.
        rect.DOScale( 0, 0.3f);
        rect.DOMove(endRect.position, 0.3f);
        // The backdrop fade lasts 0.5 seconds, outlasting the 0.3-second shrink.
        group.DOFade( 0, 0.5f);
    }
}
