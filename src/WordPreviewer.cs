/*
 * Shows the typed password as one cell per answer character and checks keypad input. Init creates
 * the cells and Layout centres them. InputAnswer appends a letter and reveals it; a full match
 * locks input and after 0.2s closes the InputDevicePanel, then wins the stage and slides moveRect.
 * A full-length mismatch locks input, flashes the cells and clears after 0.3s. isInput and
 * inputAnswer are the state that InputAnswer and InputClear pass back and forth.
 */
using System.Collections.Generic;
using Core;
using DG.Tweening;
using Escape.Core;
using UnityEngine;

/// <summary>
/// 輸入裝置-字母展示
/// </summary>
public class WordPreviewer : MonoBehaviour
{
    [SerializeField]
    private RectTransform myRectTransform;
    [SerializeField]
    private PreviewLetterCell letterCellPrefab;
    [SerializeField]
    private InputDevicePanel inputDevicePanel;
    [SerializeField]
    private string answer;
    
    private StageBase stageBase;
    private RectTransform moveRect;
    private bool isLeftMove;
    private bool isInput = true;
    private int answerLength;
    private string inputAnswer;
    private List<PreviewLetterCell> letterCells = new List<PreviewLetterCell>();
    public Vector2 cellSize = new Vector2(100, 100);
    private float gap = 15;
    private System.Action callBack;
    private System.Action successCallback;
    
    /// <summary>
    /// An empty levelAnswer keeps the serialized answer.
    /// </summary>
    public void Init(string levelAnswer = "")
    {
        if (!string.IsNullOrEmpty(levelAnswer))
        {
            answer = levelAnswer;
        }
        
        for (int i = 0; i < answer.Length; i++)
        {
            var letterCell = Instantiate(letterCellPrefab);
            letterCell.myRectTransform.SetParent(myRectTransform, false);
            letterCell.SetLetter(answer[i].ToString());
            letterCells.Add(letterCell);
        }
    }

    public void Layout()
    {
        int count = letterCells.Count;
        // Centres the row on x 0: with 4 cells of width 100 and gap 15, startX = (100 - 400 - 45)
        // / 2 = -172.5, so cells sit at -172.5, -57.5, 57.5 and 172.5.
        float startX = (cellSize.x - cellSize.x * count - gap * (count - 1)) * 0.5f;

        for (int i = 0; i < count; i++)
        {
            letterCells[i].myRectTransform.anchoredPosition = new Vector2(startX + i * (cellSize.x + gap), 0f);
        }
    }

    public void SetStage(StageBase stage)
    {
        stageBase = stage;
    }

    public void SetMoveRect(RectTransform rect, bool leftMove)
    {
        moveRect = rect;
        isLeftMove = leftMove;
    }
    
    public void SetCallBack(System.Action action, System.Action successAction)
    {
        callBack = action;
        successCallback = successAction;
    }

    public void InputAnswer(string letter)
    {
        // Input is locked once the answer is right, and during the wrong-answer pause until
        // InputClear runs.
        if (!isInput) return;
        // inputAnswer starts null, and C# concatenation treats null as empty, so the first letter
        // works without a prior InputClear.
        inputAnswer += letter;
        for (int i = 0; i < inputAnswer.Length; i++)
        {
            var index = i;
            // Each typed position is redrawn after 0.05s; index is copied so each closure keeps
            // its own value. Every call also flashes all cells once per typed letter.
            Timer.Schedule(0.05f, () => 
            {
                letterCells[index].ShowLetter(inputAnswer[index].ToString());
            }, this);
            InputAnim();
        }

        if (inputAnswer == answer)
        {
            SoundHelper.PlaySound("correct_password");
            // In level 0 the guide receives event value 11 here on success, and 10 below on a
            // wrong answer.
            if (GameData.GetCurrentLevel() == 0) Core.Reg.EventDispatcher.DispatchEvent(Core.Events.AppEventType.GuideLevel, 11);
            isInput = false;
            SuccessAnim();
            // callBack fires at once, before the panel closes; successCallback waits for the
            // close.
            callBack?.Invoke();
        }
        else if (inputAnswer.Length == answer.Length && inputAnswer != answer)
        {
            SoundHelper.PlaySound("wrong_password");
            if (GameData.GetCurrentLevel() == 0) Core.Reg.EventDispatcher.DispatchEvent(Core.Events.AppEventType.GuideLevel, 10);
            // Locking at full length keeps inputAnswer from growing past the answer length.
            isInput = false;
            Timer.Schedule(0.3f, InputClear, this);
            WrongAnim();
        }
        
    }

    public void InputClear()
    {
        inputAnswer = string.Empty;
        for (int i = 0; i < answer.Length; i++)
        {
            // SetLetter without isShow blanks each cell back to its placeholder.
            letterCells[i].SetLetter(answer[i].ToString());
        }

        isInput = true;
    }

    private void InputAnim()
    {
        foreach (var item in letterCells)
            item.InputAnim();
    }

    private void SuccessAnim()
    {
        foreach (var item in letterCells)
            item.SuccessAnim();
        // After 0.2s the panel closes; the stage win and the slide run only after its animation,
        // from the close completion.
        Timer.Schedule(0.2f, () =>
        {
            inputDevicePanel.Close(() =>
            {       
                if (null != stageBase)
                {
                    stageBase.Win();
                }
                if (null != moveRect)
                {
                    if (isLeftMove)
                    {
                        // Slides moveRect by its own width, left or right, over 0.5s;
                        // successCallback fires only when moveRect was set.
                        moveRect.DOLocalMoveX(moveRect.localPosition.x - moveRect.sizeDelta.x, .5f);
                    }
                    else
                    {
                        moveRect.DOLocalMoveX(moveRect.sizeDelta.x + moveRect.localPosition.x, .5f);
                    }
                    successCallback?.Invoke();
                }
            });
        }, this);
    }

    private void WrongAnim()
    {
        foreach (var item in letterCells)
            item.WrongAnim();
    }
}
