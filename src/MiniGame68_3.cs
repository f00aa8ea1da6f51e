/*
 * A button-sequence puzzle. Each press appends the button's zero-based index to a buffer. The
 * buffer keeps only the last answer.Length characters, so a stray press does not force a restart.
 * When the buffer matches answer, the lights turn yellow and the puzzle closes for good. The
 * buffer is not reset on opening, so earlier presses still count.
 */
using System.Collections.Generic;
using System.Linq;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame68_3 : MiniGame
{
    [SerializeField] private Image light1;
    [SerializeField] private Image light2;
    [SerializeField] private Sprite lightYellow;
    
    [SerializeField] private List<Button> buttons;
    [SerializeField] private string answer;

    private string currentAnswer;
    
    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        
        foreach (var btn in buttons)
        {
            // Each listener captures its own button, so the press can be looked up by position.
            btn.onClick.AddListener(()=>
            {
                OnClickButton(btn);
            });
        }
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        foreach (var button in buttons)
        {
            button.onClick.RemoveAllListeners();
        }
    }
    
    void OnClickButton(Button btn)
    {
        var index = buttons.IndexOf(btn);
        currentAnswer += index;

        // Example with answer "120": pressing 3, 1, 2, 0 builds "3120", which is trimmed to "120"
        // and matches.
        while (currentAnswer.Length > answer.Length)
        {
            currentAnswer = currentAnswer.Remove(0, 1);
        }

        if (currentAnswer.SequenceEqual(answer))
        {
            Succeed();
        }
    }

    void Succeed()
    {
        light1.sprite = lightYellow;
        light2.sprite = lightYellow;
        Destroy(openBtn.gameObject);
        Close();
    }
}
