/*
 * A nine-cell grid password. Each click toggles a cell's on/off sprite, and the puzzle is solved
 * when exactly the cells listed in answer are on. Solving it fades out the entry group and closes
 * the mini game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NineCellPasswordInput : MonoBehaviour
{
    [SerializeField] private MiniGame miniGame = null;
    [SerializeField] private Button[] cells = null;
    [SerializeField] private Sprite[] stateSprites = null;
    [SerializeField] private CanvasGroup enterGroup = null;
    [SerializeField] private int[] answer = null;
    /// <summary>
    /// Parallel to cells and filled in Awake with one false per cell.
    /// </summary>
    List<bool> cellsState = new List<bool>();     // 格子是否打开

    void Awake()
    {
        for (int index = 0; index < cells.Length; index++)
        {
            // Copied into a local so each listener captures its own index instead of the shared
            // loop variable.
            int cellIndex = index;
            cells[index].onClick.AddListener(delegate { OnCellClick(cellIndex); });
            cellsState.Add(false);
        }
    }
    private void OnDestroy()
    {
        foreach (var cell in cells)
        {
            cell.onClick.RemoveAllListeners();
        }
    }

    void OnCellClick(int index)
    {
        if (cellsState[index])
        {
            // stateSprites[0] is the off image and stateSprites[1] the on image.
            cells[index].transform.GetComponent<Image>().sprite = stateSprites[0];
        }
        else
        {
            cells[index].transform.GetComponent<Image>().sprite = stateSprites[1];
        }
        cellsState[index] = !cellsState[index];
        CheckAnswer();
    }

    void CheckAnswer()
    {
        for (int i = 0; i < answer.Length; i++)
        {
            // 判断答案为true的是否打开，如果没有打开，直接退出
            if (!cellsState[answer[i]]) return;
        }
        // 解决答案为true的都打开了后要判断非答案的值
        int count = 0;
        for (int i = 0; i < cellsState.Count; i++)
        {
            if (cellsState[i])
            {
                count++;
            }
        }
        // Every answer cell being on, plus a count equal to answer.Length, means no other cell is
        // on; with answer {0, 4, 8}, also turning on cell 2 makes the count 4 and fails.
        if (answer.Length == count)
        {
            enterGroup.DOFade(0, 0.3f).OnComplete(() =>
            {
                enterGroup.gameObject.SetActive(false);
            });
            miniGame.Close();
        }
    }
}
