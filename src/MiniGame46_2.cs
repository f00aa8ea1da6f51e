/*
 * A code-entry puzzle. Each button appends its position in the list to the input. Once the most
 * recent characters equal answer, it shows OpenObj, destroys the open button and closes the game.
 */
using Escape.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class MiniGame46_2 : MiniGame
{
    [SerializeField]
    private List<Button> buttons;

    [SerializeField]
    private string answer;

    [SerializeField]
    private GameObject OpenObj;

    protected override void AddGameEvents()
    {
        base.AddGameEvents();

        foreach (var button in buttons)
        {
            button.onClick.AddListener(() => { OnClickButton(button); });
        }
    }

    private void OnClickButton(Button button)
    {
        AddAnswer(buttons.IndexOf(button));
    }

    private string currentAnswer = "";

    private void AddAnswer(int input)
    {
        // The input is trimmed from the front to answer's length. For example, with answer "312",
        // pressing 4, 3, 1, 2 gives "4312", which is trimmed to "312" and matches. A button index
        // of 10 or more appends two characters.
        currentAnswer += input;

        while (currentAnswer.Length > answer.Length)
        {
            currentAnswer = currentAnswer.Remove(0, 1);
        }

        if (currentAnswer.SequenceEqual(answer))
        {
            OpenObj.gameObject.SetActive(true);
            Destroy(openBtn);
            Close();
        }
    }
}
