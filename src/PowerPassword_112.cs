/*
 * Runs six counters, each stepping from 0 to 6 and shown by lighting that many images in its own
 * row. When every counter matches answer, the mini game closes and the open button image is
 * hidden.
 */
using System.Collections.Generic;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class PowerPassword_112 : MonoBehaviour
{
    [SerializeField]
    private Image openButton;
    [SerializeField]
    private MiniGame miniGame;
    [SerializeField]
    private Button[] countButtons;
    [SerializeField]
    private Image[] powers_1;
    [SerializeField]
    private Image[] powers_2;
    [SerializeField]
    private Image[] powers_3;
    [SerializeField]
    private Image[] powers_4;
    [SerializeField]
    private Image[] powers_5;
    [SerializeField]
    private Image[] powers_6;
    [SerializeField]
    private int[] answer;
    [SerializeField]
    private int[] currentAnswer;

    /// <summary>
    /// Rows are added in Awake in order 1 to 6, so row k pairs with countButtons[k].
    /// </summary>
    private List<Image[]> powers = new List<Image[]>();

    private void Awake()
    {
        powers.Add(powers_1);
        powers.Add(powers_2);
        powers.Add(powers_3);
        powers.Add(powers_4);
        powers.Add(powers_5);
        powers.Add(powers_6);
        for (int i = 0; i < countButtons.Length; i++)
        {
            int index = i;
            countButtons[i].onClick.AddListener(() => { OnPowerClick(index); });
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < countButtons.Length; i++)
        {
            countButtons[i].onClick.RemoveAllListeners();
        }
    }

    private void OnPowerClick(int index)
    {
        // Wraps 6 back to 0, so a row should hold six images.
        currentAnswer[index] = currentAnswer[index] == 6 ? 0 : currentAnswer[index] + 1;
        for (int i = 0; i < powers[index].Length; i++)
        {
            // Lights the first n images. For example, a count of 3 turns on images 0 to 2 and
            // turns the rest off.
            if (i < currentAnswer[index])
            {
                powers[index][i].gameObject.SetActive(true);
            }
            else
            {
                powers[index][i].gameObject.SetActive(false);
            }
        }
        CheckAnswer();
    }

    private void CheckAnswer()
    {
        // Compares the first answer.Length counters, so currentAnswer must be at least that long.
        for (int i = 0; i < answer.Length; i++)
        {
            if (answer[i] != currentAnswer[i])
            {
                return;
            }
        }
        miniGame.Close();
        // Hiding the open button's object keeps it from being used again.
        openButton.gameObject.SetActive(false);
    }
}
