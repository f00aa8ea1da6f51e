/*
 * A puzzle that is solved only when every item reports a correct answer. Solving it removes its
 * open button and closes it.
 */
using System.Collections.Generic;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame68_2 : MiniGame
{
    [SerializeField] private List<MiniGame68_2Item> items;

    public void CheckAnswer()
    {
        bool isAnswer = true;
        
        foreach (var item in items)
        {
            // Because of short-circuiting, the items after the first wrong one are not asked. An
            // empty list counts as solved.
            isAnswer = isAnswer && item.CheckAnswer();
        }

        if (isAnswer)
        {
            Succeed();
        }
    }

    void Succeed()
    {
        Destroy(openBtn.gameObject);
        Close();
    }
}
