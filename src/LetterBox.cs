/*
 * One key of the keypad: it shows a letter and, when clicked, either sends that letter to a
 * WordPreviewer or clears its input.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 字母方塊
/// </summary>
public class LetterBox : MonoBehaviour
{
    public RectTransform myRectTransform;
    
    [SerializeField]
    private Text letterText;
    [SerializeField]
    private Button myButton;
    
    private string myLetter;

    public void Initialize()
    {
        
    }

    /// <summary>
    /// The item_click_down sound plays once, when the listener is attached, not on click. Each call
    /// adds one more listener, which Dispose removes. The click reads myLetter at click time, so
    /// SetLetter may come before or after this.
    /// </summary>
    public void SetButtonOnClicked(WordPreviewer wordPreviewer, bool clear = false)
    {
        SoundHelper.PlaySound("item_click_down");
        myButton.onClick.AddListener(() =>
        {
            SoundHelper.PlaySound("keyboard_input");
            if (clear) wordPreviewer.InputClear();
            else wordPreviewer.InputAnswer(myLetter);
        });
    }

    public void SetSize(Vector2 size)
    {
        myRectTransform.sizeDelta = size;
    }
    
    public void SetLetter(string letter)
    {
        myLetter = letter;
        letterText.text = myLetter;
    }

    public string GetLetter()
    {
        return myLetter;
    }

    public void Dispose()
    {
        myButton.onClick.RemoveAllListeners();
    }
}
