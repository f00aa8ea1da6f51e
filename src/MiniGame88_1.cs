/*
 * A light-order puzzle. Each press lights the matching lamp and appends the button's list index to
 * currentAnswer, which is checked after every press. A wrong step clears the input and turns every
 * lamp red. answer.Length correct presses win the stage, disable the open button and close the
 * game.
 */
using Escape.Core;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class MiniGame88_1 : MiniGame
{
    [SerializeField] private List<Button> buttons;
    [SerializeField] private string answer = "02134576";
    [SerializeField] private List<Image> lights;
    [SerializeField] private Sprite light_red;
    [SerializeField] private Sprite light_green;

    private string currentAnswer = "";

    public override void Open()
    {
        base.Open();
        // Input restarts empty each time the game opens.
        this.currentAnswer = "";
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents(); foreach (var btn in this.buttons)
        {
            btn.onClick.AddListener(() =>
            {
                this.OnClickLightBtn(btn);
            });
        }
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents(); foreach (var btn in this.buttons)
        {
            btn.onClick.RemoveAllListeners();
        }
    }

    private void OnClickLightBtn(Button btn)
    {
        // The index is appended as decimal text, so it is compared character by character against
        // answer.
        var index = buttons.IndexOf(btn);
        currentAnswer += index;
        LightenUp(index);
        if (currentAnswer.Length >= 9)
        {
            currentAnswer.Remove(currentAnswer.Length - 1);
        }
        CheckAnswer();
    }

    private void LightenUp(int index)
    {
        this.lights[index].sprite = this.light_green;
    }

    /// <summary>
    /// answer is treated as a ring. The first press may match any position, and every later press
    /// must be the character after the previous one, wrapping from the end to the start. With
    /// "02134576", presses 4, 5, 7, 6, 0 pass, because IndexOf('4') is 4 and the rest follow
    /// cyclically. Presses 4, 6 fail on the second press.
    /// </summary>
    private void CheckAnswer()
    {
        bool error = false;
        int currentAnswerIndex = 0;
        for(int i = 0; i < currentAnswer.Length; i++)
        {
            if(i > 0)
            {
                if(currentAnswerIndex > answer.Length - 1)
                {
                    currentAnswerIndex = 0;
                }

                if(answer[currentAnswerIndex] != currentAnswer[i - 1])
                {
                    error = true;
                }

                var nextIndex = currentAnswerIndex + 1 > answer.Length - 1 ? 0 : currentAnswerIndex + 1;
                if(answer[nextIndex] != currentAnswer[i])
                {
                    error = true;
                }
                currentAnswerIndex += 1;
            }
            if(i == 0)
            {
                currentAnswerIndex = answer.IndexOf(currentAnswer[0]);
            }
        }

        if (error)
        {
            this.currentAnswer = "";
            foreach (var light in this.lights)
            {
                light.sprite = this.light_red;
            }
        }

        if(currentAnswer.Length == answer.Length && !error)
        {
            StageBase.Instance.Win();
            this.openBtn.enabled = false;
            this.Close();
        }
    }
}
