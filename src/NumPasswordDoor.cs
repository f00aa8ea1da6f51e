/*
 * Digit lock. Each button cycles its digit and updates its text, and every change compares
 * currentAnswers with answers. On a full match, the door slides by movePos, the mini game closes
 * and openButton loses its listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Escape.Core;

public class NumPasswordDoor : MonoBehaviour
{
    [SerializeField] private Vector2 movePos;
    [SerializeField] private Image door;
    [SerializeField] private Button openButton;
    [SerializeField] private MiniGame miniGame;
    [SerializeField] private Button[] passwordButtons;
    [SerializeField] private Text[] passwordTexts;
    [SerializeField] private int[] answers;
    [SerializeField] private int[] currentAnswers;

    void Start()
    {
        for (int i = 0; i < passwordButtons.Length; i++)
        {
            // Copying i gives each lambda its own index, not the loop's final value.
            int index = i;
            passwordButtons[i].onClick.AddListener(()=> 
            {
                OnPasswordClick(index);
            });
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < passwordButtons.Length; i++)
        {
            passwordButtons[i].onClick.RemoveAllListeners();
        }
    }

    private void OnPasswordClick(int index)
    {
        // Digits wrap from 9 to 0, so 3 becomes 4 and 9 becomes 0.
        currentAnswers[index] = (currentAnswers[index] == 9) ? 0 : currentAnswers[index] + 1;
        passwordTexts[index].text = currentAnswers[index].ToString();
        CheckAnswer();
    }

    private void CheckAnswer()
    {
        // Only answers.Length entries are compared, so currentAnswers must be at least that long.
        for (int i = 0; i < answers.Length; i++)
        {
            if (answers[i] != currentAnswers[i])
            {
                return;
            }
        }
        var doorPos = door.transform.localPosition;
        door.transform.DOLocalMove(new Vector2(doorPos.x, doorPos.y) + movePos, 0.5f);
        miniGame.Close();
        // Removing the listeners keeps the solved lock from being opened again.
        openButton.onClick.RemoveAllListeners();
    }
}
