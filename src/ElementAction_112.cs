/*
 * Runs a digit lock whose buttons each step one digit from 0 to 9. The lock only opens after
 * PlayElementAction sets isKey, so the code and the key may come in either order. Once both hold,
 * the door shifts by movePos, the mini game closes and openButton loses its listeners.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class ElementAction_112 : ElementAction
{
    [SerializeField]
    private Vector2 movePos;
    [SerializeField]
    private Image door;
    [SerializeField]
    private Button openButton;
    [SerializeField]
    private MiniGame miniGame;
    [SerializeField]
    private Button[] passwordButtons;
    [SerializeField]
    private Text[] passwordTexts;
    [SerializeField]
    private int[] answers;
    [SerializeField]
    private int[] currentAnswers;

    private bool isKey;

    private void Start()
    {
        for (int i = 0; i < passwordButtons.Length; i++)
        {
            // The copy gives each lambda its own index instead of the shared loop variable.
            int index = i;
            passwordButtons[i].onClick.AddListener(() => { OnPasswordClick(index); });
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < passwordButtons.Length; i++)
        {
            passwordButtons[i].onClick.RemoveAllListeners();
        }
    }

    public override void PlayElementAction()
    {
        isKey = true;
        CheckAnswer();
    }

    private void OnPasswordClick(int index)
    {
        // Wraps 9 back to 0.
        currentAnswers[index] = currentAnswers[index] == 9 ? 0 : currentAnswers[index] + 1;
        passwordTexts[index].text = currentAnswers[index].ToString();
        CheckAnswer();
    }

    private void CheckAnswer()
    {
        if (!isKey)
        {
            return;
        }
        // Only the first answers.Length digits are compared, so currentAnswers must be at least
        // that long.
        for (int i = 0; i < answers.Length; i++)
        {
            if (answers[i] != currentAnswers[i])
            {
                return;
            }
        }
        Vector3 oldPos = door.transform.localPosition;
        // The Vector2 casts drop z, so the target's z becomes 0.
        door.transform.DOLocalMove((Vector3)((Vector2)oldPos + movePos), 0.5f);
        miniGame.Close();
        openButton.onClick.RemoveAllListeners();
    }
}
