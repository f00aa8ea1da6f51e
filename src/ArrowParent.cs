/*
 * Holds the shared progress index for the arrow puzzle, starting at 1, and wires up or tears down
 * every child arrow; Success hides the door image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArrowParent : MonoBehaviour
{
    [SerializeField] private List<Arrow> arrows;

    [SerializeField] private Image door;

    private int selectIndex = 1;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        selectIndex = 1;

        foreach (var arrow in arrows)
        {
            arrow.Init();
        }
    }


    public void Dispose()
    {
        foreach (var arrow in arrows)
        {
            arrow.Dispose();
        }
    }

    public void Success()
    {
        door.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        Dispose();
    }

    public int GetSelectIndex()
    {
        return selectIndex;
    }

    public void SetSelectIndex(int index)
    {
        selectIndex = index;

        // Reverts the arrow at list position index - 2, so index 3 reverts arrows[1]; an index
        // below 2 reverts arrows[0].
        if (index >= 2)
        {
            arrows[index - 2].ShowNormalState();
        }
        else
        {
            arrows[0].ShowNormalState();
        }
    }
}
