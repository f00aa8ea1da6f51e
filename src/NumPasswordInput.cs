/*
 * Number wheels: each button cycles its digit from 0 up to maxAnswer and back to 0, shows it, and
 * compares the answers with the current digits. On a full match the mini game closes if it is set.
 * Then showItem is activated and faded in, or the stage is won when showItem is absent, and the
 * mask fades out and is deactivated.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class NumPasswordInput : MonoBehaviour
{
    [SerializeField] private CanvasGroup mask;
    [SerializeField] private CanvasGroup showItem;

    [SerializeField] private MiniGame miniGame;

    [SerializeField] private Button[] numButtons;
    [SerializeField] private Text[] numTexts;
    [SerializeField] private int[] answers;
    [SerializeField] private int[] currentAnswers;
    [SerializeField] private int maxAnswer;


    private void Awake()
    {
        for (int i = 0; i < numButtons.Length;i++)
        {
            // Copying i gives each listener its own index instead of the loop variable's final
            // value.
            int index = i;
            numButtons[i].onClick.AddListener(() => { OnNumClick(index);});
        }
    }

    private void OnDestroy()
    {
        foreach (Button btn in numButtons)
            btn.onClick.RemoveAllListeners();
    }

    private void OnNumClick(int index)
    {
        // For example, with maxAnswer 9 a digit of 9 becomes 0 and a 4 becomes 5.
        currentAnswers[index] = (currentAnswers[index] == maxAnswer) ? 0 : currentAnswers[index]+1;
        numTexts[index].text = currentAnswers[index].ToString();
        CheckAnswer();
    }

    private void CheckAnswer()
    {
        // Only the first answers.Length entries are compared, so currentAnswers must be at least
        // that long, and any single mismatch ends the check.
        for(int i = 0; i < answers.Length;i++)
        {
            if(answers[i]!=currentAnswers[i])
            {
                return;
            }
        }

        if(null!=miniGame)
        {
            miniGame.Close();
        }

        if(null!=showItem)
        {
            showItem.gameObject.SetActive(true);
            showItem.DOFade(1, 0.25f);
        }
        else
        {
            StageBase.Instance.Win();
        }



        if (null!=mask)
        {
            mask.DOFade(0, 0.4f)
                .OnComplete(() => { mask.gameObject.SetActive(false); });
        }
    }

}
