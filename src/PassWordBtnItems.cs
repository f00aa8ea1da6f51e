/*
 * A password button that reports its ItemID on click and shows an answer sprite and text set by
 * the caller. It counts as correct when the shown sprite is its own serialized answerSprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 密碼按鈕項目
/// </summary>
public class PassWordBtnItems : MonoBehaviour
{
    [SerializeField]
    private Image showImage;
    [SerializeField]
    private Text showText;
    [SerializeField]
    private Button triggerBtn;
    [SerializeField]
    private Sprite answerSprite;

    public int ItemID { get; private set; }
    public int AnswerID { get; private set; }


    public void InitItem(int id, Action<int> triggerBtnEvent)
    {
        ItemID = id;
        // A null event keeps any existing listeners; otherwise the old listener is replaced.
        if (triggerBtnEvent != null)
        {
            triggerBtn.onClick.RemoveAllListeners();
            triggerBtn.onClick.AddListener(() =>
            {
                triggerBtnEvent(ItemID);
            });
        }
    }

    public void ChangeAnswer(int answerID, Sprite answerSprite, string answerText = null)
    {
        AnswerID = answerID;
        // The parameter hides the field: the image shows the parameter, while IsCorrectAnswer
        // compares against the field.
        showImage.sprite = answerSprite;
        // Null or empty text keeps the previous label.
        if (!string.IsNullOrEmpty(answerText))
        {
            showText.text = answerText;
        }
    }

    public bool IsCorrectAnswer()
    {
        return showImage.sprite == answerSprite;
    }

    private void OnDestroy()
    {
        triggerBtn.onClick.RemoveAllListeners();
    }
}
