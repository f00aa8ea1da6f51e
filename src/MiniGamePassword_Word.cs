/*
 * A letter-code panel in which each button steps its letter one place through A–Z, mirrors it to
 * the small-screen text when one exists at that index, and rechecks the code. When the joined
 * letters equal answer, it runs the registered callback, locks the open button, slides, runs the
 * success callback, may win the stage and closes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniGamePassword_Word : MiniGame
{
    /// <summary>
    /// 密码显示框的GameObject和Index的映射关系
    /// </summary>
    [SerializeField] private List<Button> buttons;

    /// <summary>
    /// 密码显示框当前的显示内容
    /// </summary>
    [SerializeField] private List<Text> letters;

    /// <summary>
    /// 小屏密码显示文本
    /// </summary>
    [SerializeField] private List<Text> miniText;

    /// <summary>
    /// 密码
    /// </summary>
    [SerializeField] private string answer;

    /// <summary>
    /// 是否是大屏幕密码框，按下答案就赢
    /// </summary>
    [SerializeField] private bool win;

    private System.Action callBack;

    
    [Header("move target , not necessary")]
    [SerializeField] public Vector3 moveTargetPos;
    [SerializeField] private float delay;
    [SerializeField] private RectTransform rect ;
    
    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        foreach (var btn in buttons)
        {
            // Each iteration's btn is its own variable, so the handler gets the clicked button,
            // and IndexOf maps it to the same position in letters.
            btn.onClick.AddListener(()=>OnBtnClick(btn));
        }
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        foreach (var btn in buttons)
        {
            btn.onClick.RemoveAllListeners();
        }
    }

    public void AddCallBack(System.Action action)
    {
        // Replaces any earlier callback rather than adding to it.
        callBack = action;
    }

    private void OnBtnClick(Button btn)
    {
        int index = buttons.IndexOf(btn);
        // Wraps uppercase letters: 'A' (65) gives (65+1-65)%26+65 = 66, which is 'B'; 'Z' (90)
        // gives 26%26 = 0, back to 'A'. char.Parse needs exactly one character in the text.
        string letter = ((char)((char.Parse(letters[index].text) + 1 - 65) % 26 + 65)).ToString();
        letters[index].text = letter;
        if (!CollectionHelper.IsNullOrEmpty(miniText) && miniText.Count > index)
        {
            miniText[index].text = letter;
        }

        if (CheckAnswer())
        {
            Succeed();
        }
    }

    private bool CheckAnswer()
    {
        StringBuilder sb = new StringBuilder();
        foreach (var text in letters)
        {
            sb.Append(text.text);
        }

        // Compares character by character, so case and length must match exactly.
        if (answer.SequenceEqual(sb.ToString()))
        {
            return true;
        }

        return false;
    }

    private void Succeed()
    {        
        callBack?.Invoke();
        openBtn.enabled = false;
        DoMove();
        SucceedCallBack();
        if (win)
        {
            Escape.Core.StageBase.Instance.Win();
        }
        Close();
    }

    private void DoMove()
    {
        if (null != rect)
        {
            rect.DOLocalMove(moveTargetPos, delay).SetDelay(0.3f);
        }
    }
}
