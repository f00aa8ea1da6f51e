/*
 * One cell of a number grid: id is the target value from SetId, currentId is the shown value from
 * Init, and IsEquation reports whether they match. Only cells initialised with 0 or 1 are
 * clickable. Those toggle between blank and "X" and report each toggle to ClickFinish.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NumPuzzleBlock : MonoBehaviour
{
    public RectTransform myTransform;
    private int id;
    private int currentId;
    [SerializeField] private Button myButton;
    [SerializeField] private Text myText;
    private NumJigsaw numJigsaw;

    public void SetId(int myId)
    {
        id = myId;
    }

    public void Init(int myId, NumJigsaw jigsaw)
    {
        // Clearing first keeps a repeated Init from stacking click listeners.
        myButton.onClick.RemoveAllListeners();

        currentId = myId;
        numJigsaw = jigsaw;
        // Values above 10 show their last digit and stay disabled, e.g. 13 shows "3". 10 is a
        // disabled blank, and 2 to 9 show the digit, disabled.
        if(currentId > 10)
        {
            myText.text = (currentId % 10).ToString();
            myButton.interactable = false;
            return;
        }
        if(currentId == 10 )
        {
            myText.text = string.Empty;
            myButton.interactable = false;
            return;
        }
        if(0 <= currentId && currentId < 10)
        {
            myText.text = currentId.ToString();
            if(0 <= currentId && currentId <= 1)
            {
                myText.text = (0==currentId) ? string.Empty : "X";
                myButton.onClick.AddListener(OnMyButtonClicked);
                return;
            }
            myButton.interactable = false;
        }
    }
    public void Dispose()
    {
        myButton.onClick.RemoveAllListeners();
    }

    public bool IsEquation()
    {
        return currentId == id;
    }

    private void OnMyButtonClicked()
    {
        Debug.Log(currentId);
        if (0==currentId)
        {
            currentId = 1;
            myText.text = "X";
        }
        else if (1==currentId)
        {
            currentId = 0;
            myText.text = string.Empty;
        }
        numJigsaw.ClickFinish();
    }

    /// <summary>
    /// Sets the cell back to the blank 0 state without changing its listeners or interactable flag.
    /// </summary>
    public void OnReset()
    {
        currentId = 0;
        myText.text = string.Empty;
    }
}
