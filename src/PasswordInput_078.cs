/*
 * Runs a letter lock: each button cycles its own letter slot from A to Z and updates its label.
 * After every click, the first `answers.Length` slots are compared with `answers`. A match hides
 * the lock and closes the mini game, and when `isSuccess` is set, the stage is won 0.4 s later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PasswordInput_078 : MonoBehaviour
{
    [SerializeField]
    MiniGame miniGame;
    [SerializeField]
    Image lockImage;
    [SerializeField]
    Button[] buttons;
    [SerializeField]
    bool isSuccess = true;
    [SerializeField]
    Text[] texts;

    /// <summary>
    /// Letter indexes starting at 0 for A. Example: {2, 0} needs the slots to read "C" and "A".
    /// </summary>
    [SerializeField]
    int[] answers;

    string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    List<int> currentAnswers = new List<int>();

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            int index = i;
            // Adds one slot per button, so `texts` and `answers` are indexed in the same order as
            // `buttons`.
            currentAnswers.Add(0);
            buttons[i].onClick.AddListener(() => { OnButtonIndexClick(index); });
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].onClick.RemoveAllListeners();
        }
    }

    private void OnButtonIndexClick(int index)
    {
        currentAnswers[index]++;
        // Wraps after Z back to A, keeping the index inside the 26 letters.
        currentAnswers[index] = currentAnswers[index] == 26 ? 0 : currentAnswers[index];
        texts[index].text = letters[currentAnswers[index]].ToString();
        CheckAnswer();
    }

    private void CheckAnswer()
    {
        // Only the first answers.Length slots are checked, so any extra slots are ignored.
        for (int i = 0; i < answers.Length; i++)
        {
            if (answers[i] != currentAnswers[i])
            {
                return;
            }
        }

        lockImage.gameObject.SetActive(false);
        miniGame.Close();

        if (isSuccess)
        {
            Timer.Schedule(0.4f, () =>
            {
                Escape.Core.StageBase.Instance.Win();
            }, this);
        }

    }
}
