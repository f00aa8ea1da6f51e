/*
 * Runs a set of toggle buttons, each showing a frame while selected. The puzzle is solved when
 * exactly the button indices in answers are selected. It then moves the door by movePos, closes
 * the mini game and removes openButton's listeners.
 */
using System.Collections.Generic;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Password_108 : MonoBehaviour
{
    [SerializeField]
    private MiniGame miniGame;
    [SerializeField]
    private Vector2 movePos;
    [SerializeField]
    private Image door;
    [SerializeField]
    private Button openButton;
    [SerializeField]
    private Button[] buttons;
    [SerializeField]
    private Image[] buttonFrames;
    [SerializeField]
    private int[] answers;

    /// <summary>
    /// One flag per button, built in Awake in the same order as buttons.
    /// </summary>
    private List<bool> stateList = new List<bool>();

    private void Awake()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            stateList.Add(false);
            int index = i;
            buttons[i].onClick.AddListener(() => { OnButtonClick(index); });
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
        // The frame becomes visible when the button turns on and hidden when it turns off.
        if (stateList[index])
        {
            buttonFrames[index].gameObject.SetActive(false);
        }
        else
        {
            buttonFrames[index].gameObject.SetActive(true);
        }
        stateList[index] = !stateList[index];
        CheckAnswer();
    }

    private void CheckAnswer()
    {
        // answers holds button indices, and every listed button must be on; each index must be
        // below buttons.Length.
        for (int i = 0; i < answers.Length; i++)
        {
            if (!stateList[answers[i]])
            {
                return;
            }
        }
        // Counting all selected buttons rejects extras. For example, with answers {0,2}, selecting
        // {0,2,3} gives 3 > 2 and fails, while {0,2} opens the door.
        int useItemCount = 0;
        for (int i = 0; i < stateList.Count; i++)
        {
            if (stateList[i])
            {
                useItemCount += 1;
            }
        }
        if (useItemCount > answers.Length)
        {
            return;
        }
        else
        {
            Vector3 oldPos = door.transform.localPosition;
            // Moves the door relative to its current position, with z set to 0.
            door.transform.DOLocalMove((Vector2)oldPos + movePos, 0.5f);
            miniGame.Close();
            openButton.onClick.RemoveAllListeners();
        }
    }
}
