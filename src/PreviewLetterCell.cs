/*
 * One slot of the answer display: it shows a typed letter, or a placeholder image when empty, and
 * plays short fade flashes for input and for wrong answers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 輸入裝置-顯示的字母
/// </summary>
public class PreviewLetterCell : MonoBehaviour
{
    public RectTransform myRectTransform;
    [SerializeField]
    private Text letterText;
    [SerializeField]
    private Image nullTextImage;
    
    private string myLetter;

    /// <summary>
    /// Stores the letter but hides it unless isShow, showing a space and the placeholder instead;
    /// this is how the previewer resets slots.
    /// </summary>
    public void SetLetter(string letter, bool isShow = false)
    {
        myLetter = letter;
        nullTextImage.gameObject.SetActive(!isShow);
        if (isShow)
        {
            letterText.text = myLetter;
        }
        else
        {
            letterText.text = " ";
        }
    }

    public void ShowLetter(string letter)
    {
        letterText.text = letter;
        // The placeholder appears only for a null or empty letter.
        nullTextImage.gameObject.SetActive(string.IsNullOrEmpty(letter));
    }

    public void InputAnim()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(letterText.DOFade(0f, 0.05f));
        seq.Append(letterText.DOFade(1, 0.05f));
    }

    public void WrongAnim()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(letterText.DOFade(0f, 0.05f));
        seq.Append(letterText.DOFade(1, 0.05f));
        // Three loops of a 0.1s fade out and in, 0.3s in total, the same as the delay before the
        // previewer clears input.
        seq.SetLoops(3);
    }

    public void SuccessAnim()
    {
        letterText.color = Color.green;
    }
}
