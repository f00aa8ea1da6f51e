/*
 * A digit-wheel password. Each button advances the text at the same index, and after every press
 * the texts are joined in list order and compared with the answer. On a match the door slides to
 * local x 280, the open button is disabled and the mini game closes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Escape.Core;

public class MiniGame89_2 : MiniGame
{
    [SerializeField] private List<Button> passwordButtons;
    [SerializeField] private List<Text> texts;
    [SerializeField] private string answer;
    [SerializeField] private GameObject door;

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        // Listeners are added and removed alongside the base class events, so the buttons respond
        // only while those events are registered.
        foreach (Button btn in passwordButtons)
            btn.onClick.AddListener(() => { OnClickBtn(btn); });
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        foreach (Button btn in passwordButtons)
            btn.onClick.RemoveAllListeners();
    }

    private void OnClickBtn(Button btn)
    {
        int index = passwordButtons.IndexOf(btn);
        // Buttons and texts are paired by index, and the digit wraps, e.g. "9" becomes (9 + 1) %
        // 10 = "0". The text must hold an integer, or Parse throws.
        texts[index].text = ((int.Parse(texts[index].text) + 1) % 10).ToString();
        CheckAnswer();
    }

    private void CheckAnswer()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (Text t in texts)
        {
            sb.Append(t.text);
        }

        if (answer.SequenceEqual(sb.ToString()))
        {
            door.transform.DOLocalMoveX(280, 0.3f);
            openBtn.enabled = false;
            Close();
        }
    }
}
