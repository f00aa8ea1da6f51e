/*
 * Toggle-button lock. Each button flips on and off, showing sprites[1] when on and sprites[0] when
 * off. It is solved when every button index in answers is on and no more buttons are on than
 * answers has entries. Solving moves the door, or calls StageBase.Instance.Win when door is null,
 * then closes the mini game and removes the open listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Escape.Core;

public class PasswordDoor_105 : MonoBehaviour
{
    [SerializeField] private MiniGame miniGame;
    [SerializeField] private Vector2 movePos;
    [SerializeField] private Image door;
    [SerializeField] private Button openButton;
    [SerializeField] private Button[] buttons;
    [SerializeField] private Image[] buttonBgs;
    [SerializeField] private Sprite[] sprites;
    [SerializeField] private int[] answers;
    private List<bool> stateList = new List<bool>();

    private void Awake()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // stateList gets one entry per button, all off, so its indices match the buttons.
            stateList.Add(false);
            int index = i;
            buttons[i].onClick.AddListener(()=> 
            {
                OnButtonClick(index);
            });
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].onClick.RemoveAllListeners();
        }
    }

    private void OnButtonClick(int index)
    {
        if (stateList[index])
        {
            buttonBgs[index].sprite = sprites[0];
        }
        else
        {
            buttonBgs[index].sprite = sprites[1];
        }
        stateList[index] = !stateList[index];
        CheckAnswer();
    }

    private void CheckAnswer()
    {
        for (int i = 0; i < answers.Length; i++)
        {
            // answers holds button indices, not values, and each must be below buttons.Length.
            if (!stateList[answers[i]])
            {
                return;
            }
        }
        int count = 0;
        for (int i = 0; i < stateList.Count; i++)
        {
            if (stateList[i]) count += 1;
        }
        // This rejects extra buttons. For example, with answers {0,2} and buttons 0, 2 and 3 on,
        // count is 3, which exceeds 2, so nothing opens.
        if (count > answers.Length)
        {
            return;
        }
        // Whether door is assigned decides between opening a door and finishing the stage.
        if (null != door)
        {
            var doorPos = door.transform.localPosition;
            door.transform.DOLocalMove(new Vector2(doorPos.x, doorPos.y) + movePos, 0.5f);
        }
        else
        {
            StageBase.Instance.Win();
        }
        miniGame.Close();
        openButton.onClick.RemoveAllListeners();
    }
}
