/*
 * Opens a door only when a digit code is correct and the key has been used, in either order. The
 * digit buttons step values 0 to 9. AddMultipleActions maps the key object to Action1 and the
 * cloth object to Action2; the cloth swaps one print object for another. CheckSuccess runs after
 * each of these events, and on success the door shifts by movePos, the mini game closes and
 * openButton's listeners are removed.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class NumPassword_112 : MultipleTriggerElement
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
    [SerializeField]
    private GameObject key;
    [SerializeField]
    private GameObject cloth;
    [SerializeField]
    private GameObject showPrint;
    [SerializeField]
    private GameObject closePrint;


    /// <summary>
    /// Two independent conditions; either can be met first.
    /// </summary>
    private bool isKey;
    private bool isPassword;

    private void Start()
    {
        for (int i = 0; i < passwordButtons.Length; i++)
        {
            // The copy gives each lambda its own index.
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

    private void OnPasswordClick(int index)
    {
        // Wraps 9 back to 0.
        currentAnswers[index] = currentAnswers[index] == 9 ? 0 : currentAnswers[index] + 1;
        passwordTexts[index].text = currentAnswers[index].ToString();
        CheckAnswer();
    }

    private void CheckAnswer()
    {
        for (int i = 0; i < answers.Length; i++)
        {
            if (answers[i] != currentAnswers[i])
            {
                return;
            }
        }
        // Once set, isPassword stays true even if the digits are changed afterwards.
        isPassword = true;
        CheckSuccess();
    }

    public override void AddMultipleActions()
    {
        // The key object triggers Action1 and the cloth object triggers Action2.
        multipleActions.Add(key, Action1);
        multipleActions.Add(cloth, Action2);
    }

    private void Action1()
    {
        isKey = true;
        CheckSuccess();
    }

    private void Action2()
    {
        // Shows one print object and hides the other.
        showPrint.SetActive(true);
        closePrint.SetActive(false);
    }

    private void CheckSuccess()
    {
        if (isKey && isPassword)
        {
            Vector3 oldPos = door.transform.localPosition;
            // The Vector2 sum is converted back to Vector3 with z set to 0.
            door.transform.DOLocalMove((Vector2)oldPos + movePos, 0.5f);
            miniGame.Close();
            openButton.onClick.RemoveAllListeners();
        }
    }
}
