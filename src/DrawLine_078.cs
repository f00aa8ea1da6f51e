/*
 * Runs a line-drawing puzzle: clicking two DrawLineButtons draws a line image between them. Each
 * pair is then checked, and every valid pair marks one slot in winStates. Any other pair puts the
 * puzzle into a lost state until reset. When every slot is set, the puzzle group fades out and
 * answerPic fades in. The reset button clears the slots and destroys the drawn line copies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DrawLine_078 : MonoBehaviour
{
    [SerializeField]
    MiniGame miniGame;
    [SerializeField]
    DrawLineButton[] drawLineButtons;
    [SerializeField]
    int winLinesCount = 7;
    [SerializeField]
    Button resetButton;
    [SerializeField]
    Image answerPic;

    [SerializeField]
    CanvasGroup canvasGroup;

    List<bool> winStates = new List<bool>();

    /// <summary>
    /// currentIndex is 0 while waiting for the first endpoint and 1 while waiting for the second.
    /// </summary>
    int currentIndex;
    DrawLineButton button_1;
    DrawLineButton button_2;

    /// <summary>
    /// Once set, CheckAnswer ignores all later pairs until OnResetClick clears it. Lines are still
    /// drawn meanwhile.
    /// </summary>
    bool loseState;

    // Use this for initialization
    void Awake()
    {
        for (int i = 0; i < winLinesCount; i++)
        {
            winStates.Add(false);
        }

        for (int i = 0; i < drawLineButtons.Length; i++)
        {
            drawLineButtons[i].Init();
        }

        resetButton.onClick.AddListener(OnResetClick);
    }

    private void OnDestroy()
    {
        for (int i = 0; i < drawLineButtons.Length; i++)
        {
            drawLineButtons[i].Dispose();
        }

        resetButton.onClick.RemoveAllListeners();
    }

    public void OnButtonClick(DrawLineButton drawLineButton)
    {
        if (currentIndex == 0)
        {
            button_1 = drawLineButton;
            currentIndex++;
        }
        else if (currentIndex == 1)
        {
            button_2 = drawLineButton;
            currentIndex = 0;
            // Clicking the same button twice discards the pair: nothing is drawn and currentIndex
            // has already gone back to 0.
            if (button_2 == button_1)
            {
                Debug.LogError(123456789);
                return;
            }
            DrawLine();
            CheckAnswer();
        }
    }

    private void DrawLine()
    {
        Vector3 dirRot = button_2.transform.localPosition - button_1.transform.localPosition;
        // Vector2.Angle is unsigned (0 to 180) and measures from straight up, so the sign is set
        // on the next line.
        float angle = Vector2.Angle(new Vector2(0, 1).normalized, dirRot.normalized);

        // A positive Z angle turns counter-clockwise, so targets to the right need a negative
        // angle. Example: a target directly right gives 90, which becomes -90 and turns the
        // up-pointing line to face right.
        angle = dirRot.x > 0 ? -angle : angle;
        float distance = Vector2.Distance(button_1.transform.localPosition, button_2.transform.localPosition);

        // Copies the first button's template line under that line's own parent. The copy is
        // stretched to the gap length and keeps its width.
        Image image = Instantiate(button_1.GetLine(), button_1.GetLine().transform.parent);
        // A zero-length fade sets the copy fully opaque at once.
        image.DOFade(1.0f, 0.0f);
        image.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
        image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x, distance);
    }

    private void CheckAnswer()
    {
        if (loseState)
            return;

        // Example: ids 3 and 4 differ by 1 and sum to 7. Integer 7/2 is 3, so slot 2 is marked.
        // Ids 1 and 2 mark slot 0.
        int idSum = button_2.GetMyId() + button_1.GetMyId();

        if (Mathf.Abs(button_2.GetMyId() - button_1.GetMyId()) == 1)
        {
            winStates[(idSum / 2) - 1] = true;
        }
        else if (Mathf.Abs(button_2.GetMyId() - button_1.GetMyId()) == 3 && idSum == 9)
        {
            winStates[winStates.Count - 1] = true;
        }
        else
        {
            loseState = true;
        }

        if (loseState)
            return;

        foreach (bool winState in winStates)
        {
            if (!winState)
            {
                return;
            }
        }

        // The answer fades in over 0.3 s, and the puzzle group is deactivated only after that fade
        // completes.
        canvasGroup.DOFade(0.0f, 0.15f);
        answerPic.DOFade(1.0f, 0.3f).OnComplete(() =>
        {
            canvasGroup.gameObject.SetActive(false);
        });
    }

    private void OnResetClick()
    {
        // Does not restore canvasGroup or answerPic, so a solved puzzle stays shown as solved.
        currentIndex = 0;

        loseState = false;

        for (int i = 0; i < winStates.Count; i++)
        {
            winStates[i] = false;
        }

        foreach (DrawLineButton drawLineButton in drawLineButtons)
        {
            //scorll 或 GridLayout 內的物件，清除時會有影響，必須固定每個物件至固定位置，
            //[記得拉大layout]否則會以自身大小自動排序無法在取得正確的childCount
            //所以才寫著固定為2，而非List->Clear
            for (int i = 0, len = drawLineButton.transform.childCount; i < len; i++)
            {
                if (i != 0 && i != 1)
                    Destroy(drawLineButton.transform.GetChild(i).gameObject);
            }
        }
    }
}
