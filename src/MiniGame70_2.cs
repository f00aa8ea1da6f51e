/*
 * A numeric keypad lock. Each press appends the button's one-based number and shows the buffer.
 * The buffer keeps only the last answer.Length digits. When it equals answer, the box-open object
 * appears and the panel closes. Opening the panel clears the display and the buffer.
 */
using System.Collections.Generic;
using System.Linq;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame70_2 : MiniGame
{
    [SerializeField] private List<Button> passwordBtn;
    [SerializeField] private string answer;
    [SerializeField] private Text show;
    [SerializeField] private GameObject boxOpen;

    private string currentAnswer = "";

    public override void Open()
    {
        base.Open();
        show.text = "";
        currentAnswer = "";
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        foreach (var btn in passwordBtn)
        {
            btn.onClick.AddListener(()=>
            {
                OnClickPasswordBtn(btn);
            });
        }
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        foreach (var btn in passwordBtn)
        {
            btn.onClick.RemoveAllListeners();
        }
    }

    void OnClickPasswordBtn(Button btn)
    {
        // The "+ 1" makes the first button enter 1 rather than 0.
        var index = passwordBtn.IndexOf(btn) + 1;
        currentAnswer += index;

        // Example with answer "312": pressing 1, 3, 1, 2 gives "1312", which is trimmed to "312"
        // and succeeds.
        while (currentAnswer.Length > answer.Length)
        {
            currentAnswer = currentAnswer.Remove(0, 1);
        }

        show.text = currentAnswer;

        if (currentAnswer.SequenceEqual(answer))
        {
            Succeed();
        }
    }

    void Succeed()
    {
        Destroy(openBtn);
        boxOpen.gameObject.SetActive(true);
        Close();
    }
}
