/*
 * Runs a marimba mini game. Each key gets its list position as its id and reports clicks here. The
 * last four keys played are kept in a sliding window, and after each click their ids are joined
 * and compared with three fixed answers. A match plays back a demo melody key by key while the
 * mask takes raycasts, and clicking the mask blinks the keys.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Text;

public class MiniGame80_1 : MiniGame
{
    [SerializeField]
    List<MiniGame80_1_Key> marimbaKeysList;
    string answer1 = "0642";
    string answer2 = "4512";
    string answer3 = "5143";
    int maxAnswerLength = 4;
    [SerializeField]
    CanvasGroup keysCanvasGroup;
    [SerializeField]
    Image mask;
    [SerializeField]
    Button maskBtn;

    Sequence feedBackSeq;
    Sequence maskClickSeq;

    bool isPlayingFeedBackSeq;

    List<MiniGame80_1_Key> playedKeysList;

    public override void Init()
    {
        base.Init();
        InitKeys();
        // The played-key list is created after the keys are registered. Clicks only arrive later,
        // so it exists before OnKeyClick runs.
        playedKeysList = new List<MiniGame80_1_Key>();
    }

    private void InitKeys()
    {
        for (int i = 0; i < marimbaKeysList.Count; i++)
        {
            marimbaKeysList[i].Init(i, OnKeyClick);
        }
    }

    private void OnKeyClick(MiniGame80_1_Key key)
    {
        key.playClickEffect();
        // Drops the oldest key once four are held. Example: after 0,6,4,2 a click on key 5 leaves
        // 6,4,2,5.
        if (playedKeysList.Count >= maxAnswerLength)
        {
            playedKeysList.RemoveAt(0);
        }
        playedKeysList.Add(key);
        CheckAnswer();
    }

    private void CheckAnswer()
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach(var item in playedKeysList)
        {
            stringBuilder.Append(item.ID);
        }
        // Each id is appended as decimal text, so key ids 0 to 6 played in order 0,6,4,2 give
        // "0642". The list is not cleared on a match.
        if ("" + stringBuilder == answer1)
        {
            PlayFeedBackAnim("0066060");
        }
        if ("" + stringBuilder == answer2)
        {
            PlayFeedBackAnim("0006606");
        }
        if ("" + stringBuilder == answer3)
        {
            PlayFeedBackAnim("0600606");
        }
    }

    private void PlayFeedBackAnim(string keys)
    {
        isPlayingFeedBackSeq = true;
        mask.raycastTarget = true;
        // Killing the previous sequence skips its OnComplete, but the new one sets the mask again
        // and clears it when it finishes.
        feedBackSeq?.Kill();
        feedBackSeq = DOTween.Sequence();
        feedBackSeq.AppendInterval(1.3f);
        for (int i = 0; i < keys.Length; i++)
        {
            var index = i;
            feedBackSeq.AppendCallback(() =>
            {
                // Each character is read as one key index, so only single-digit indexes can be
                // played back.
                marimbaKeysList[System.Convert.ToInt32(keys[index].ToString())].playClickEffect();
            });
            // Keys are spaced 0.9 s apart, after a 1.3 s lead-in, with no wait after the last one.
            if (i != keys.Length - 1)
                feedBackSeq.AppendInterval(0.9f);
        }
        feedBackSeq.OnComplete(() =>
        {
            isPlayingFeedBackSeq = false;
            mask.raycastTarget = false;
        });
    }

    private void OnMaskClick()
    {
        maskClickSeq?.Kill();
        maskClickSeq = DOTween.Sequence();
        // Two dips to 0.85 alpha, each 0.35 s down and 0.35 s back, for 1.4 s in total.
        maskClickSeq.Append(keysCanvasGroup.DOFade(0.85f, 0.35f));
        maskClickSeq.Append(keysCanvasGroup.DOFade(1f, 0.35f));
        maskClickSeq.Append(keysCanvasGroup.DOFade(0.85f, 0.35f));
        maskClickSeq.Append(keysCanvasGroup.DOFade(1f, 0.35f));
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        maskBtn.onClick.AddListener(OnMaskClick);
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        maskBtn.onClick.RemoveAllListeners();
    }
}
