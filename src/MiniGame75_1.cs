/*
 * Hole-punch mini game over five rows: each chosen row position is recorded and the paper slides
 * left to the next row. After the fifth choice it spawns a collectible paper carrying the
 * positions, then closes and resets. It refuses to open again until havePaper is set.
 */
using System.Collections.Generic;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame75_1:MiniGame
{
    [SerializeField] private Image paper;
    [SerializeField] private Element paperPre;
    [SerializeField] private Level75PaperLine gridsLine1;
    [SerializeField] private Level75PaperLine gridsLine2;
    [SerializeField] private Level75PaperLine gridsLine3;
    [SerializeField] private Level75PaperLine gridsLine4;
    [SerializeField] private Level75PaperLine gridsLine5;

    /// <summary>
    /// Created only in Reset, so Reset must run before the first OnLineChoose.
    /// </summary>
    private List<int> answerIndex;
    private int currentIndex;

    public bool havePaper;

    private Sequence sequence;

    public override void Open()
    {
        if (!havePaper)
        {
            return;
        }
        base.Open();
    }

    void DoMoveAni()
    {
        sequence = ResetSequence(sequence);
        // Offset is -134 per row already punched: after two rows the paper sits at x -268.
        sequence.Append(paper.transform.DOLocalMoveX(-134 * currentIndex, 0.3f));
    }

    public void OnLineChoose(int id)
    {
        answerIndex.Add(id);
        currentIndex++;
        if (currentIndex >= 5)
        {
            var paperCopy = Instantiate(paperPre, transform.parent);
            paperCopy.gameObject.SetActive(true);
            // Hands over the list itself; Reset below assigns a new list rather than clearing this
            // one, so the spawned paper keeps its five entries.
            paperCopy.GetComponent<Level75Paper>().chooseIndex = answerIndex;
            paperCopy.InitiativeCollectItem();
            Close();
            Reset();
            havePaper = false;
        }
        else
        {
            DoMoveAni();
        }
    }

    public void Reset()
    {
        answerIndex = new List<int>();
        currentIndex = 0;
        gridsLine1.Reset();
        gridsLine2.Reset();
        gridsLine3.Reset();
        gridsLine4.Reset();
        gridsLine5.Reset();
        paper.transform.localPosition = new Vector2(0, -125);
    }
}
