/*
 * Opens a board once two buckles are unlocked. After that, each id passed to DoFork goes into a
 * sliding window as long as answer, and the stage is won when the window equals answer. Fork
 * clicks only play the animation and slide the right board.
 */
using DG.Tweening;

using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class Level87_TuningFork : MonoBehaviour
{
    [SerializeField] private Image board;
    [SerializeField] private Animator ani;
    [SerializeField] private string answer;
    [SerializeField] private Image boardRight;
    [SerializeField] private Button forkBtn;
    private int unlockBuckle;
    private bool showFork;
    private string currentAnswer; 

    private void Awake()
    {
        this.forkBtn.onClick.AddListener(this.OnClickForkBtn);
    }

    private void OnDestroy()
    {
        this.forkBtn.onClick.RemoveAllListeners();
    }

    public void UnlockBuckle()
    {
        this.unlockBuckle += 1;
        this.CheckOpenBox();
    }

    private void CheckOpenBox()
    {
        // When the count reaches 2, the board slides down 300 and fades out, and it is disabled
        // when the fade ends.
        if (unlockBuckle >= 2)
        {
            this.board.transform.DOLocalMoveY(-300, 0.3f);
            this.board.DOFade(0, 0.3f).OnComplete(() =>
            {
                this.board.gameObject.SetActive(false);
            });
            this.showFork = true;
        }
    }

    public void DoFork(int id)
    {
        if(!this.showFork)
        {
            return;
        }
        // currentAnswer starts null, and string concatenation treats that as empty. Trimming from
        // the front keeps the last answer.Length digits. For example, answer "312" with taps 3, 3,
        // 1, 2 gives "3", "33", "331", then "312", which wins.
        this.currentAnswer += id;
        while(this.currentAnswer.Length > this.answer.Length)
        {
            this.currentAnswer = this.currentAnswer.Remove(0, 1);
        }

        

        CheckWin();

        //击打, 播放动画
        this.ani.Play("Play");
    }

    private void OnClickForkBtn()
    {
        //击打, 播放动画
        this.ani.Play("Play");

        this.boardRight.transform.DOLocalMoveX(200, 0.3f);
    }

    private void CheckWin()
    {
        if(this.answer.SequenceEqual(this.currentAnswer))
        {
            Escape.Core.StageBase.Instance.Win();
        }
    }
}
