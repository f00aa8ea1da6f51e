/*
 * Runs a four-button code entry. Each press is checked against "2431" position by position, any
 * wrong press clears the whole entry, and a complete correct entry slides the bookcase 503 units
 * left. After that, input is ignored.
 */
using System.Collections.Generic;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame107_Table : MonoBehaviour
{
    [SerializeField]
    private Button button1;
    [SerializeField]
    private Button button2;
    [SerializeField]
    private Button button3;
    [SerializeField]
    private Button button4;
    [SerializeField]
    private RectTransform bookcaseRect;

    /// <summary>
    /// Each character is compared with the pressed button number converted to a string.
    /// </summary>
    private string password = "2431";
    private List<int> currentAnswer;
    private bool isWinGame;

    private void Awake()
    {
        currentAnswer = new List<int>();
        button1.onClick.AddListener(() => { OnButtonClick(1); });
        button2.onClick.AddListener(() => { OnButtonClick(2); });
        button3.onClick.AddListener(() => { OnButtonClick(3); });
        button4.onClick.AddListener(() => { OnButtonClick(4); });
    }

    private void OnDestroy()
    {
        button1.onClick.RemoveAllListeners();
        button2.onClick.RemoveAllListeners();
        button3.onClick.RemoveAllListeners();
        button4.onClick.RemoveAllListeners();
    }

    private void OnButtonClick(int buttonNum)
    {
        if (isWinGame) return;
        currentAnswer.Add(buttonNum);
        bool isCorrect = true;
        for (int i = 0; i < currentAnswer.Count; i++)
        {
            // A mismatch clears the list, so the wrong press is discarded too and entry restarts
            // from scratch. For example, presses 2,4,1 fail at position 3 ('3' vs 1).
            if (password[i].ToString() != currentAnswer[i].ToString())
            {
                isCorrect = false;
                currentAnswer.Clear();
            }

            // Win fires only when the check reaches the fourth position still correct, such as
            // after presses 2,4,3,1.
            if (i == password.Length - 1 && isCorrect)
            {
                Win();
            }
        }
    }

    private void Win()
    {
        // Latching the win blocks further presses, so the bookcase moves only once.
        isWinGame = true;
        bookcaseRect.DOAnchorPosX((bookcaseRect.anchoredPosition.x - 503f), 0.4f);
    }
}
